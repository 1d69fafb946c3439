/*
 * Tests SearchUtils.FilterByVisibility directly against the database behind the
 * "CodeStashEntities" connection. OneTimeSetUp stores the data once: a team joining a and b, a
 * category, and four snippets, each with one tag. Every test then calls Search, which always
 * searches as user a and returns the match count (Item1) and one page of snippets (Item2). The
 * expected counts follow from ownership: a's own 2 in Personal, plus b's for 3 in TeamOnly, plus
 * c's for 4 in SharedCommunity. NUnit uses one fixture instance for all tests, so the setup and
 * the tests see the same unique word and user ids.
 */
using System;
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Common.Enums;
using CodeStash.Utils;
using NUnit.Framework;

namespace CodeStash.WebTests
{
    /// <summary>
    /// SearchUtils.FilterByVisibility against the database: users a and b share a team, c does not.
    /// a owns a rated snippet and a CSS one, b and c one snippet each; every text and tag holds
    /// this run's unique word.
    /// </summary>
    [TestFixture]
    public class SearchUtilsTests
    {
        /// <summary>
        /// Format "N" gives 32 lowercase hex digits with no hyphens.
        /// </summary>
        private readonly string unique = Guid.NewGuid().ToString("N");
        /// <summary>
        /// New user ids on every run, so that snippets from earlier runs never count as a's, b's or
        /// c's.
        /// </summary>
        private readonly Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();

        [OneTimeSetUp]
        public void AddSnippets()
        {
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                // Both CreatedTeam rows share this id, which is what puts a and b in one team
                // while c stays out.
                var team = new Random().Next(100000, int.MaxValue);
                db.CreatedTeams.Add(new CreatedTeam(team, a));
                db.CreatedTeams.Add(new CreatedTeam(team, b));
                var category = new CodeCategory("Search " + unique);
                db.CodeCategories.Add(category);
                // Saving here gives the category its generated id, which every snippet below
                // needs.
                db.SaveChanges();
                // All four snippets get the same first Visibility row, so the scope under test
                // comes only from the search argument.
                var visibility = db.Visibilities.First();
                // Each snippet is saved before its tag is built because the tag needs the
                // generated CodeSnippetId; the last tag is saved by the SaveChanges after the
                // calls.
                Func<Guid, int, int, CodeSnippet> add = (user, language, rating) =>
                {
                    var snippet = new CodeSnippet("code " + unique, category.CodeCategoryId, "description", "title", null, language, user, visibility, 0, rating, 1);
                    db.CodeSnippets.Add(snippet);
                    db.SaveChanges();
                    db.CodeTags.Add(new CodeTag("tag" + unique, snippet.CodeSnippetId));
                    return snippet;
                };
                // Only this snippet is rated (5), and only a's second snippet uses language 7, the
                // one the CSS test expects.
                add(a, 3, 5);
                add(a, 7, 0);
                add(b, 3, 0);
                add(c, 3, 0);
                db.SaveChanges();
            }
        }

        [TestCase(CodeSnippetVisibility.Personal, 2)]
        [TestCase(CodeSnippetVisibility.TeamOnly, 3)]
        [TestCase(CodeSnippetVisibility.SharedCommunity, 4)]
        public void Each_scope_finds_by_text(CodeSnippetVisibility visibility, int expected)
        {
            // The search word is upper-cased while the stored hex is lowercase, so the text search
            // must match case-insensitively.
            Assert.AreEqual(expected, Search(SearchType.Text, unique.ToUpper(), visibility, false).Item1);
        }

        [TestCase(CodeSnippetVisibility.Personal, 2)]
        [TestCase(CodeSnippetVisibility.TeamOnly, 3)]
        [TestCase(CodeSnippetVisibility.SharedCommunity, 4)]
        public void Each_scope_finds_by_tag(CodeSnippetVisibility visibility, int expected)
        {
            // A tag search gets no search value; the tag to match comes in the tags array.
            Assert.AreEqual(expected, Search(SearchType.Tag, null, visibility, false, tags: new[] { "tag" + unique }).Item1);
        }

        [TestCase(CodeSnippetVisibility.Personal, 1)]
        [TestCase(CodeSnippetVisibility.TeamOnly, 1)]
        public void Each_scope_finds_by_language(CodeSnippetVisibility visibility, int expected)
        {
            var found = Search(SearchType.Language, "CSS", visibility, false);
            Assert.AreEqual(expected, found.Item1);
            // a alone owns the language-7 snippet, so both scopes find exactly that one.
            Assert.AreEqual(7, found.Item2.Single().LanguageId);
        }

        [TestCase(CodeSnippetVisibility.Personal)]
        [TestCase(CodeSnippetVisibility.TeamOnly)]
        [TestCase(CodeSnippetVisibility.SharedCommunity)]
        public void The_rating_filter_leaves_out_lower_ratings(CodeSnippetVisibility visibility)
        {
            // With the filter on at 3, only the snippet rated 5 survives in every scope (the
            // others are rated 0), and Single checks that there is exactly one.
            Assert.AreEqual(5, Search(SearchType.Text, unique, visibility, true, rating: 3).Item2.Single().Rating);
        }

        [Test]
        public void Paging_answers_the_total_and_one_page()
        {
            var found = Search(SearchType.Text, unique, CodeSnippetVisibility.SharedCommunity, false, pageNo: 2, pageSize: 3);
            // The total counts all 4 matches even though a page is asked for: page 2 of size 3
            // holds just the fourth (4 - 3 = 1).
            Assert.AreEqual(4, found.Item1);
            Assert.AreEqual(1, found.Item2.Count);
        }

        [Test]
        public void A_language_that_does_not_exist_finds_nothing()
        {
            Assert.AreEqual(0, Search(SearchType.Language, "no such language", CodeSnippetVisibility.SharedCommunity, false).Item1);
        }

        /// <summary>
        /// Searches as user a with a new context and new repositories on every call; a null tags
        /// argument becomes an empty array.
        /// </summary>
        private Tuple<int, System.Collections.Generic.List<CodeSnippet>> Search(SearchType searchType, string searchValue, CodeSnippetVisibility visibility,
                                                                               bool includeRating, int rating = 0, string[] tags = null, int pageNo = 1, int pageSize = 10)
        {
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                // The context is disposed on return, so the page in Item2 has to be a loaded list
                // and not a pending query.
                return SearchUtils.FilterByVisibility(db, new Repository<CreatedTeam>(), new Repository<CodeTag>(), new Repository<Language>(), new Repository<CodeSnippet>(),
                                                      searchType, searchValue, pageNo, pageSize, true, visibility, a, tags ?? new string[0], includeRating, rating);
            }
        }
    }
}
