/*
 * Carries a sign-in plus one snippet to add. The base JSONCredentialInput holds the token, e-mail
 * address and password, and this type adds the snippet and whether its text arrives HTML-encoded.
 */
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONAddSnippetInput : JSONCredentialInput
    {
        /// <summary>
        /// isHtmlEncoded tells the site that the snippet's text fields arrive HTML-encoded.
        /// </summary>
        public JSONAddSnippetInput(string token, string emailAddress, string password, JSONCodeSnippet codeSnippet, bool isHtmlEncoded)
            : base(token, emailAddress, password)
        {
            CodeSnippet = codeSnippet;
            IsHtmlEncoded = isHtmlEncoded;
        }

        [DataMember]
        public JSONCodeSnippet CodeSnippet { get; set; }

        [DataMember]
        public bool IsHtmlEncoded { get; set; }
    }
}
