/*
 * Unit tests for CredentialManager and LoginDetails. They check that Save rejects a login with no
 * email address, and one with an email but neither password nor token. They check that the
 * password and token properties keep their set values. They also check that a saved login loads
 * back with the same email address. The load test calls Save itself first, so it does not depend
 * on test order.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CodeStash.Addin.Core;

namespace CodeStash.Addin_UnitTests
{
    /// <summary>
    ///This is a test class for CredentialManager and is intended
    ///to contain all CredentialManager Unit Tests
    ///</summary>
    [TestClass]
    public class CredentialManagerTests
    {
        /// <summary>
        /// An empty LoginDetails has a null email address. The test passes only if Save throws
        /// exactly ArgumentNullException, because ExpectedException matches the type exactly unless
        /// derived types are allowed.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentNullException))]
        public void Ensure_missing_OpenId_throws_null_exception_on_missing_email_address()
        {
            LoginDetails login = new LoginDetails();

            CredentialManager.Save(login);
        }

        /// <summary>
        /// The email is set, so any null-email check passes and the missing password and token must
        /// cause the rejection. An ArgumentNullException would fail this test even though it
        /// derives from ArgumentException.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentException))]
        public void Ensure_missing_OpenId_throws_exception_on_missing_password_and_openid()
        {
            LoginDetails login = new LoginDetails();
            login.EmailAddress = "Sam";

            CredentialManager.Save(login);
        }

        [TestMethod]
        public void Ensure_setting_password_and_email_address_is_ok()
        {
            LoginDetails login = new LoginDetails 
                                     {
                                         EmailAddress ="Sam",
                                         Password = "Bert"
                                     };

            Assert.AreEqual(login.Password, "Bert");
        }


        [TestMethod]
        public void Ensure_setting_OpenId_and_email_address_is_ok()
        {
            LoginDetails login = new LoginDetails
            {
                EmailAddress = "Sam",
                Token = "Bert"
            };

            Assert.AreEqual(login.Token, "Bert");
        }

        /// <summary>
        /// There is no assertion, so the test passes as long as Save throws nothing.
        /// </summary>
        [TestMethod]
        public void Save_valid_login_details()
        {
            LoginDetails login = new LoginDetails
            {
                EmailAddress = "test.user@mail.example",
                Password = "password"
            };

            CredentialManager.Save(login);
        }

        [TestMethod]
        public void Read_valid_login_details()
        {
            LoginDetails login = new LoginDetails
            {
                EmailAddress = "test.user@mail.example",
                Password = "password"
            };

            CredentialManager.Save(login);

            // Only the email address is compared after loading.
            LoginDetails actualLogin = CredentialManager.Load();


            Assert.AreEqual(actualLogin.EmailAddress, login.EmailAddress);
        }
    }
}
