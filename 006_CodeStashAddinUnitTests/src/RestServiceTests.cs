/*
 * Calls the real site, so each test needs it running and reachable. The TestInitialize saves a
 * password login before every test. Tests that save other details replace it only until the next
 * test starts.
 */
using System;
using System.Linq;
using CodeStash.Addin.Core;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Addin.Core.Model;
using CodeStash.Common.Enums;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CodeStash.Addin_UnitTests
{
    /// <summary>
    /// RestService and RestModel against the running site, with credentials saved through
    /// CredentialManager as the options page saves them.
    /// </summary>
    [TestClass]
    public class RestServiceTests
    {
        [TestInitialize]
        public void SaveCredentials()
        {
            CredentialManager.Save(new LoginDetails { EmailAddress = "test.user@mail.example", Password = "YOUR_PASSWORD" });
        }

        [TestMethod]
        public void RetrieveLanguages_and_RetrieveGroups()
        {
            var service = new RestService();
            Assert.IsTrue(service.RetrieveLanguages().Languages.Any(x => x.Language == "C#"));
            Assert.IsNotNull(service.RetrieveGroups().Grouping);
        }

        [TestMethod]
        public void AddCodeSnippet_then_Search_finds_it_a_page_at_a_time()
        {
            // The "N" format gives 32 hex digits without dashes, so the search matches only this
            // run's snippets.
            var unique = Guid.NewGuid().ToString("N");
            var service = new RestService { PageSize = 2 };
            for (var i = 0; i < 3; i++)
            {
                var added = service.AddCodeSnippet("if (a &lt; b) {} // " + unique, "Addin", 3, "C#", "addin", "Added by the add-in", "Add-in " + unique,
                                                   null, "", CodeSnippetVisibility.Public);
                Assert.IsNull(added.ErrorMessage);
                // The code is sent HTML-encoded and the site stores it decoded, so "&lt;" comes
                // back as "<".
                Assert.AreEqual("if (a < b) {} // " + unique, added.CodeSnippet.ActualCode);
            }

            // With a page size of 2, the three matches fill pages 1 and 2, so page 2 holds 3 - 2 =
            // 1 snippet.
            var page = service.Search(unique, SearchType.Text, CodeSnippetVisibility.Personal, new string[0], 2, false, 0);
            Assert.AreEqual(3, page.TotalAmountOfSnippetsThatMatchedSearch);
            Assert.AreEqual(1, page.PagedMatchedSnippets.Count);
        }

        [TestMethod]
        public void A_saved_token_is_read_back_and_accepted_by_the_site()
        {
            // The token login replaces the password login saved before the test.
            CredentialManager.Save(new LoginDetails { EmailAddress = "test.user@mail.example", Token = "TEST_USER_TOKEN" });
            Assert.AreEqual("TEST_USER_TOKEN", CredentialManager.Load().Token);

            Assert.IsNull(new RestService().RetrieveLanguages().ErrorMessage);
        }

        [TestMethod]
        public void A_wrong_password_gets_the_sites_error()
        {
            CredentialManager.Save(new LoginDetails { EmailAddress = "test.user@mail.example", Password = "wrong" });

            // A rejected login comes back as an ErrorMessage with an empty language list, not as
            // an exception.
            var result = new RestService().RetrieveLanguages();
            Assert.IsNotNull(result.ErrorMessage);
            Assert.AreEqual(0, result.Languages.Count);
        }

        [TestMethod]
        public void RestModel_Start_fills_the_languages_and_Stop_ends_it()
        {
            // The RestService is registered in ServiceContainer before the model is created and
            // started.
            ServiceContainer.Instance.Add<IRestService>(new RestService());
            var model = new CodeStash.Addin.Core.Model.RestModel();

            model.Start();
            // Expects the language list to include LanguageId 3, the id used when adding the
            // snippets above.
            Assert.IsTrue(model.Languages.Any(x => x.LanguageId == 3));
            model.Stop();
        }
    }
}
