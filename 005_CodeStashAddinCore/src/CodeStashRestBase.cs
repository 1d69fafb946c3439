/*
 * Turns each call into one form POST to the site. It reads the current sign-in details from
 * CredentialManager, passes each credential through Secure, and writes the request DTO as JSON
 * into the "input" field. The raw response bytes are returned for the caller to deserialize.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using CodeStash.Common.DTOS;
using CodeStash.Common.Encryption;
using CodeStash.Common.Enums;
using CodeStash.Common.Helpers;

namespace CodeStash.Addin.Core
{
    /// <summary>
    /// Posts to the site's REST API (ConfigurationSettings.CodeStashWebAddress + "Rest/name") the
    /// form field "input": the JSON of the request with the credentials that CredentialManager
    /// holds, encrypted when EncryptionHelper says so. Answers the site's JSON as it came.
    /// </summary>
    [Serializable]
    public abstract class CodeStashRestBase
    {
        /// <summary>
        /// Posts only the credentials to the named REST method.
        /// </summary>
        protected byte[] GetDataFromRestService(string restService)
        {
            // The details are read from disk on every call, so details saved through the options
            // page apply to the next request.
            var login = CredentialManager.Load();
            return Post(restService, new JSONCredentialInput(Secure(login.Token), Secure(login.EmailAddress), Secure(login.Password)));
        }

        /// <summary>
        /// Adds the snippet, whose text the add-in sends HTML-encoded.
        /// </summary>
        protected byte[] GetDataFromRestService(JSONCodeSnippet codeSnippet)
        {
            var login = CredentialManager.Load();
            return Post("AddSnippet", new JSONAddSnippetInput(Secure(login.Token), Secure(login.EmailAddress), Secure(login.Password), codeSnippet, true));
        }

        /// <summary>
        /// The parameters take pageSize before pageNumber, but JSONSearchInput is given pageNumber
        /// first.
        /// </summary>
        protected byte[] Search(string searchText, SearchType searchType, CodeSnippetVisibility visibility, string[] tags,
                                int pageSize, int pageNumber, bool includeRatings, int rating)
        {
            var login = CredentialManager.Load();
            return Post("Search", new JSONSearchInput(Secure(login.Token), Secure(login.EmailAddress), Secure(login.Password), searchType,
                                                      searchText, pageNumber, pageSize, visibility, tags, includeRatings, rating));
        }

        private static string Secure(string value)
        {
            // Null or empty values are sent unchanged, so an unused password or token is not
            // encrypted.
            return EncryptionHelper.EncryptionEnabled && !string.IsNullOrEmpty(value) ? EncryptionHelper.GetEncryptedValue(value) : value;
        }

        private static byte[] Post(string restService, object input)
        {
            using (var stream = new MemoryStream())
            using (var client = new WebClient())
            {
                // The input is serialized by its runtime type, so the fields of the actual DTO are
                // written.
                new DataContractJsonSerializer(input.GetType()).WriteObject(stream, input);
                var values = new NameValueCollection { { "input", Encoding.UTF8.GetString(stream.ToArray()) } };
                // UploadValues sends the field form-encoded with POST and returns the response
                // body.
                return client.UploadValues(ConfigurationSettings.CodeStashWebAddress + "Rest/" + restService, values);
            }
        }
    }
}
