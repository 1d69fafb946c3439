/*
 * Round-trip test for RijndaelSimple. Each case encrypts a string, then decrypts the result using
 * the same pass phrase, salt, hash name, iteration count, IV and key size held in the fields. A
 * case passes when the original text comes back unchanged.
 */
using System;
using CodeStash.Common.Encryption;
using NUnit.Framework;

namespace CodeStash.IntegrationTests
{
    [TestFixture]
    public class EncryptionTests
    {
        #region Fields

        /// <summary>
        /// Encrypt and Decrypt both read these same fields, and the round trip depends on that; a
        /// value changed for only one of the two calls would break it.
        /// </summary>
        string passPhrase = "Pas5pr@se";
        string saltValue = "s@1tValue";
        string hashAlgorithm = "SHA1";
        int passwordIterations = 2;
        string initVector = "@1B2c3D4e5F6g7H8"; // must be 16 bytes
        int keySize = 256;

        #endregion

        #region Public Methods

        /// <summary>
        /// When isGuid is true, the plainText argument is ignored and a new GUID string is
        /// encrypted instead, so that case tests different text on each run.
        /// </summary>
        [TestCase(true, "")]
        [TestCase(false, "Hello, World!")]
        [TestCase(false, "jane.doe@example.com")]
        public void EncryptDecrypt_PlainText_Test(bool isGuid, string plainText)
        {
            string text = isGuid ? Guid.NewGuid().ToString() : plainText;

            string encryptedText = RijndaelSimple.Encrypt(text,
                                                          passPhrase,
                                                          saltValue,
                                                          hashAlgorithm,
                                                          passwordIterations,
                                                          initVector,
                                                          keySize);

            string decryptedText = RijndaelSimple.Decrypt(encryptedText,
                                                          passPhrase,
                                                          saltValue,
                                                          hashAlgorithm,
                                                          passwordIterations,
                                                          initVector,
                                                          keySize);
            Assert.AreEqual(text, decryptedText);


        }

        #endregion

    }
}
