using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    /// <summary>
    /// The caller's sign-in: the e-mail address with either the password or the token.
    /// </summary>
    [DataContract]
    public class JSONCredentialInput
    {
        public JSONCredentialInput(string token, string emailAddress, string password)
        {
            Token = token;
            EmailAddress = emailAddress;
            Password = password;
        }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
