/*
 * Holds sign-in credentials: an email address plus either a password or a token. Validate and
 * IsValid apply the same two rules. Validate throws on the first rule that fails, while IsValid
 * just returns false, so callers can choose between an exception and a flag.
 */
using System;


namespace CodeStash.Addin.Core
{
    [Serializable]
    public class LoginDetails
    {
        private string _emailAddress;
        private string _password;
        private string _token;

        public LoginDetails()
        { }

        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                _emailAddress = value;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                _token = value;
            }
        }

        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(EmailAddress))
                throw new ArgumentNullException("EmailAddress");

            // Either credential is enough on its own. The exception is thrown only when the token
            // and the password are both null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(Token) && string.IsNullOrWhiteSpace(Password))
                throw new ApplicationException("You must specify the password or open id.");
        }

        public bool IsValid
        {
            get
            {
                if (string.IsNullOrWhiteSpace(EmailAddress) ||
                    (string.IsNullOrWhiteSpace(Token) && string.IsNullOrWhiteSpace(Password)))
                {
                    return false;
                }

                return true;
            }
        }
    }
}
