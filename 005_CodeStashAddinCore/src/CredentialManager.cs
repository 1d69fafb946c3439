using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace CodeStash.Addin.Core
{
    /// <summary>
    /// Keeps the user's sign-in details for the site in the user's own isolated storage.
    /// </summary>
    public static class CredentialManager
    {
        private const string FileName = "CodeStashLoginDetails.xml";

        /// <summary>
        /// Refuses details without an e-mail address (ArgumentNullException), or without both a
        /// password and a token (ArgumentException).
        /// </summary>
        public static void Save(LoginDetails loginDetails)
        {
            if (string.IsNullOrWhiteSpace(loginDetails.EmailAddress))
                throw new ArgumentNullException("EmailAddress");

            if (!loginDetails.IsValid)
                throw new ArgumentException("You must specify the password or the token.");

            using (var storage = IsolatedStorageFile.GetUserStoreForAssembly())
            using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Create, storage))
            {
                new XmlSerializer(typeof(LoginDetails)).Serialize(stream, loginDetails);
            }
        }

        /// <summary>
        /// The saved details, or empty ones when nothing is saved.
        /// </summary>
        public static LoginDetails Load()
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!storage.FileExists(FileName))
                    return new LoginDetails();

                using (var stream = new IsolatedStorageFileStream(FileName, FileMode.Open, storage))
                {
                    return (LoginDetails)new XmlSerializer(typeof(LoginDetails)).Deserialize(stream);
                }
            }
        }
    }
}
