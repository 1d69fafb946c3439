using System.Configuration;

namespace CodeStash.Common.Encryption
{
    /// <summary>
    /// The encryption that the site and its clients share for credentials sent to the REST API.
    /// It is on when the program's config file has the appSetting EncryptionEnabled=true.
    /// </summary>
    public static class EncryptionHelper
    {
        private const string PassPhrase = "C0deSt@shPhr@se";
        private const string SaltValue = "C0deSt@shS@lt";
        private const string HashAlgorithm = "SHA1";
        private const int PasswordIterations = 2;
        private const string InitVector = "@1B2c3D4e5F6g7H8";
        private const int KeySize = 256;

        public static bool EncryptionEnabled
        {
            get
            {
                bool enabled;
                return bool.TryParse(ConfigurationManager.AppSettings["EncryptionEnabled"], out enabled) && enabled;
            }
        }

        public static string GetEncryptedValue(string value)
        {
            return RijndaelSimple.Encrypt(value, PassPhrase, SaltValue, HashAlgorithm, PasswordIterations, InitVector, KeySize);
        }

        public static string GetDecryptedValue(string value)
        {
            return RijndaelSimple.Decrypt(value, PassPhrase, SaltValue, HashAlgorithm, PasswordIterations, InitVector, KeySize);
        }
    }
}
