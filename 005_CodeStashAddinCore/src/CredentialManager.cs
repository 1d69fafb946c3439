using System;
using System.IO;
using System.Xml.Serialization;

namespace CodeStash.Addin.Core
{
    /// <summary>
    /// Keeps the user's sign-in details for the site in the user's own application data folder.
    /// </summary>
    public static class CredentialManager
    {
        private static readonly string FileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CodeStash", "LoginDetails.xml");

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

            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            using (var stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(LoginDetails)).Serialize(stream, loginDetails);
            }
        }

        /// <summary>
        /// The saved details, or empty ones when nothing is saved.
        /// </summary>
        public static LoginDetails Load()
        {
            if (!File.Exists(FileName))
                return new LoginDetails();

            using (var stream = File.OpenRead(FileName))
            {
                return (LoginDetails)new XmlSerializer(typeof(LoginDetails)).Deserialize(stream);
            }
        }
    }
}
