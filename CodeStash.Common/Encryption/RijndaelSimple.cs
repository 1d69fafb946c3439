/*
 * Encrypt and Decrypt follow mirror paths. Both build the same cipher from the pass phrase, salt,
 * hash name, iteration count and init vector, so a value decrypts only with exactly the arguments
 * it was encrypted with. Encrypt turns UTF-8 text into Base64, and Decrypt reverses it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CodeStash.Common.Encryption
{
    /// <summary>
    /// Symmetric Rijndael (AES, CBC) encryption of strings; the key is derived from the pass
    /// phrase and salt with the named hash, and the cipher text travels as Base64.
    /// </summary>
    public static class RijndaelSimple
    {
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm,
                                     int passwordIterations, string initVector, int keySize)
        {
            using (var cipher = CreateCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            using (var stream = new MemoryStream())
            {
                // The CryptoStream must be disposed before ToArray is called. Disposing it writes
                // the final padded block, and without that block the result can't be decrypted.
                using (var crypto = new CryptoStream(stream, cipher.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var plainBytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(plainBytes, 0, plainBytes.Length);
                }
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm,
                                     int passwordIterations, string initVector, int keySize)
        {
            using (var cipher = CreateCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize))
            using (var stream = new MemoryStream(Convert.FromBase64String(cipherText)))
            using (var crypto = new CryptoStream(stream, cipher.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(crypto, Encoding.UTF8))
            {
                // A wrong key or init vector, or damaged cipher text, typically surfaces here as a
                // CryptographicException about padding. Input that isn't Base64 has already failed
                // above with a FormatException.
                return reader.ReadToEnd();
            }
        }

        private static RijndaelManaged CreateCipher(string passPhrase, string saltValue, string hashAlgorithm,
                                                    int passwordIterations, string initVector, int keySize)
        {
            // keySize is in bits, so 256 asks for 256 / 8 = 32 key bytes. The init vector's ASCII
            // bytes must number 16, Rijndael's default block size, or setting IV throws.
            var password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations);
            return new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Key = password.GetBytes(keySize / 8),
                IV = Encoding.ASCII.GetBytes(initVector)
            };
        }
    }
}
