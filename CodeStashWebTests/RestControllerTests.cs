/*
 * Exercises the site's REST API over HTTP against the running site, as a REST client would. Post
 * serializes each input DTO to JSON and sends it as the form field "input" to Site + "Rest/" +
 * service. It then reads the reply back as the expected result DTO. The tests sign in either with
 * the Email/Password pair or with a token and an empty password. AddSnippet first stores a snippet
 * whose texts carry a fresh Guid, so that later searches and group lists can pick out this run's
 * data.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;
using NUnit.Framework;

namespace CodeStash.WebTests
{
    /// <summary>
    /// The REST API, through HTTP against the running site, posted as its clients post it.
    /// </summary>
    [TestFixture]
    public class RestControllerTests
    {
        /// <summary>
        /// Used by every request here; the site must know a user with this e-mail and password.
        /// </summary>
        private const string Email = "test.user@mail.example";
        private const string Password = "YOUR_PASSWORD";

        [Test]
        public void GetAllLanguages_lists_the_languages()
        {
            var result = Post<JSONLanguagesResult>("GetAllLanguages", new JSONCredentialInput("", Email, Password));
            Assert.IsNull(result.ErrorMessage);
            // Language id 3 is the same id that AddSnippet sends together with the name "C#".
            Assert.IsTrue(result.Languages.Any(x => x.LanguageId == 3 && x.Language == "C#"));
        }

        [Test]
        public void A_wrong_password_is_refused()
        {
            var result = Post<JSONLanguagesResult>("GetAllLanguages", new JSONCredentialInput("", Email, "wrong"));
            Assert.IsNotNull(result.ErrorMessage);
            // A refused sign-in still answers a full result: ErrorMessage is set and Languages is
            // an empty list, not null.
            Assert.IsEmpty(result.Languages);
        }

        [Test]
        public void GetAllGroups_signs_in_with_the_token_too()
        {
            var unique = Guid.NewGuid().ToString();
            // The group name holds a fresh Guid, so the Any check below can only match the group
            // this call created.
            AddSnippet(unique, "group " + unique);

            // The first argument is a token and the password is empty, so the service has to
            // accept the token as the credential.
            var result = Post<JSONGroupingResult>("GetAllGroups", new JSONCredentialInput("TEST_USER_TOKEN", Email, ""));
            Assert.IsNull(result.ErrorMessage);
            Assert.IsTrue(result.Grouping.Any(x => x.Description == "group " + unique));
            // The right e-mail with a token that belongs to another user must be refused.
            Assert.IsNotNull(Post<JSONGroupingResult>("GetAllGroups", new JSONCredentialInput("OTHER_USER_TOKEN", Email, "")).ErrorMessage);
        }

        [Test]
        public void AddSnippet_stores_it_and_Search_finds_it()
        {
            var unique = Guid.NewGuid().ToString();
            // A null group name; GetAllGroups_signs_in_with_the_token_too is the caller that
            // passes one.
            var added = AddSnippet(unique, null);
            Assert.IsNull(added.ErrorMessage);
            Assert.Greater(added.CodeSnippet.CodeSnippetId, 0);
            // AddSnippet sends "x&lt;y;" but the answer holds "x<y;", so the stored code comes
            // back HTML-decoded.
            Assert.AreEqual("x<y;" + unique, added.CodeSnippet.ActualCode);
            // Tags go in and come back as one ';'-separated string, e.g. "a<guid>;b<guid>".
            Assert.AreEqual("a" + unique + ";b" + unique, added.CodeSnippet.Tags);

            // Searches the decoded text among the user's own snippets: page 1 of size 10, with no
            // tags and no rating filter.
            var found = Post<JSONPagesSearchResultCodeSnippet>("Search", new JSONSearchInput("", Email, Password, SearchType.Text, "x<y;" + unique, 1, 10,
                                                                                             CodeSnippetVisibility.Personal, new string[0], false, 0));
            // Only this test's snippet contains the Guid, so exactly one match is expected.
            Assert.AreEqual(1, found.TotalAmountOfSnippetsThatMatchedSearch);
            Assert.AreEqual(added.CodeSnippet.CodeSnippetId, found.PagedMatchedSnippets.Single().CodeSnippetId);
            // The search result names the language ("C#"), while the snippet was added with
            // language id 3.
            Assert.AreEqual("C#", found.PagedMatchedSnippets.Single().Language);
        }

        [Test]
        public void AddSnippet_without_a_title_answers_an_error()
        {
            var snippet = new JSONCodeSnippet("code", 0, "C#", 3, "C#", "", "description", "", null, "", CodeSnippetVisibility.Public, 0, 0, 0);
            var result = Post<JSONCodeSnippetAddSingleResult>("AddSnippet", new JSONAddSnippetInput("", Email, Password, snippet, false));
            Assert.IsNotNull(result.ErrorMessage);
            // When the add fails, the answer carries the error and no snippet.
            Assert.IsNull(result.CodeSnippet);
        }

        [Test]
        public void Search_for_a_language_that_does_not_exist_finds_nothing()
        {
            var result = Post<JSONPagesSearchResultCodeSnippet>("Search", new JSONSearchInput("", Email, Password, SearchType.Language, "no such language", 1, 10,
                                                                                              CodeSnippetVisibility.SharedCommunity, new string[0], false, 0));
            // An unknown language is not an error; the search answers an empty page.
            Assert.IsNull(result.ErrorMessage);
            Assert.IsEmpty(result.PagedMatchedSnippets);
        }

        /// <summary>
        /// Adds a public C# snippet whose code, tags and two text fields all contain unique; the
        /// answer is returned unchecked for callers to assert on.
        /// </summary>
        private static JSONCodeSnippetAddSingleResult AddSnippet(string unique, string groupName)
        {
            // HTML-encoded, as the add-in sends it.
            var snippet = new JSONCodeSnippet("x&lt;y;" + unique, 0, "C#", 3, "C#", "a" + unique + ";b" + unique, "REST " + unique, "REST " + unique,
                                              null, groupName, CodeSnippetVisibility.Public, 0, 0, 0);
            return Post<JSONCodeSnippetAddSingleResult>("AddSnippet", new JSONAddSnippetInput("", Email, Password, snippet, true));
        }

        private static T Post<T>(string service, object input)
        {
            using (var stream = new MemoryStream())
            using (var client = new WebClient())
            {
                // The serializer is built for the runtime type because input is typed as object,
                // and a serializer for object would not know the DTO's members.
                new DataContractJsonSerializer(input.GetType()).WriteObject(stream, input);
                // UploadValues URL-encodes the JSON into a form post; a non-success HTTP status
                // throws WebException instead of returning.
                var answer = client.UploadValues(SiteClient.Site + "Rest/" + service, new NameValueCollection { { "input", Encoding.UTF8.GetString(stream.ToArray()) } });
                // The raw reply bytes must be JSON in the shape of T, or ReadObject throws.
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(answer));
            }
        }
    }
}
