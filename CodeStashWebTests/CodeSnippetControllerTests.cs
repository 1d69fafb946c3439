/*
 * Drives the site's CodeSnippet pages over HTTP as two signed-in users and checks the returned
 * HTML or JSON by plain text matching. SetUp gives each test fresh clients and a new unique
 * suffix. Tests append that suffix to the titles, categories, groups and tags they create, so
 * repeated runs against the same database don't see each other's data. The fixture has no
 * teardown, so created data stays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using NUnit.Framework;

namespace CodeStash.WebTests
{
    /// <summary>
    /// The web site's jobs, through HTTP against the running site.
    /// </summary>
    [TestFixture]
    public class CodeSnippetControllerTests
    {
        /// <summary>
        /// Two separate sign-ins let ownership rules be checked: me creates the snippets and other
        /// tries to change them.
        /// </summary>
        private SiteClient me;
        private SiteClient other;
        /// <summary>
        /// 32 hex digits with no dashes ("N" format), new for each test.
        /// </summary>
        private string unique;

        [SetUp]
        public void SetUp()
        {
            me = SiteClient.TestUser();
            other = SiteClient.OtherUser();
            unique = Guid.NewGuid().ToString("N");
        }

        [Test]
        public void Pages_need_a_signed_in_user()
        {
            // A bare HttpClient carries no sign-in, so the site must answer 401 instead of the
            // page.
            var answer = new System.Net.Http.HttpClient().GetAsync(SiteClient.Site + "CodeSnippet/Index").Result;
            Assert.AreEqual(401, (int)answer.StatusCode);
        }

        [Test]
        public void Add_shows_the_snippet_with_its_category_group_and_tags()
        {
            // Two tags go in as one ';'-joined string, and the page is expected to show both.
            var id = me.AddSnippet("Add " + unique, "Cat" + unique, "Group" + unique, "t1" + unique + ";t2" + unique);
            // AddSnippet returns the new snippet's id, which is positive when saved. The next test
            // reads 0 as a refusal.
            Assert.Greater(id, 0);

            var page = me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id);
            StringAssert.Contains("Add " + unique, page);
            StringAssert.Contains("Cat" + unique, page);
            StringAssert.Contains("group: Group" + unique, page);
            StringAssert.Contains("t1" + unique, page);
            StringAssert.Contains("t2" + unique, page);
        }

        [Test]
        public void Add_without_a_title_is_refused()
        {
            Assert.AreEqual(0, me.AddSnippet("", "Cat" + unique, "", ""));
            // Only the text after the first class="content" marker is searched, so the category
            // name appearing elsewhere on the page doesn't count. Without the marker, [1] is out
            // of range and the test errors.
            StringAssert.DoesNotContain("Cat" + unique, me.Get("CodeSnippet/DisplaySnippetsForCategory?category=Cat" + unique).Split(new[] { "class=\"content\"" }, StringSplitOptions.None)[1]);
        }

        [Test]
        public void An_existing_category_and_group_are_reused_by_name()
        {
            var first = me.AddSnippet("One " + unique, "Cat" + unique, "Group" + unique, "");
            var second = me.AddSnippet("Two " + unique, "Cat" + unique, "Group" + unique, "");

            var groupPage = me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + first);
            // Both snippets went into one group by name, so the first snippet's page also lists
            // the second.
            StringAssert.Contains("Two " + unique, groupPage);
            var categories = me.Post("CodeSnippet/TryFindCategory", new Dictionary<string, string> { { "categoryName", "Cat" + unique } });
            // Counts "CodeCategoryId" in the JSON. Splitting on it gives one more piece than there
            // are matches, so one match gives 2 pieces, and 2 - 1 = 1 means a single category by
            // that name.
            Assert.AreEqual(1, categories.Split(new[] { "CodeCategoryId" }, StringSplitOptions.None).Length - 1);
            Assert.Greater(second, first);
        }

        [Test]
        public void Edit_replaces_the_tags_of_your_own_snippet()
        {
            var id = me.AddSnippet("Edit " + unique, "Cat" + unique, "", "old" + unique);
            // The edit form shows the old tag as a field value.
            StringAssert.Contains("value=\"old" + unique + "\"", me.Get("CodeSnippet/Edit?codeSnippetId=" + id));

            var answer = me.Post("CodeSnippet/Edit", EditForm(id, "Edited " + unique, "new" + unique), "CodeSnippet/Edit?codeSnippetId=" + id);
            StringAssert.Contains("was saved", answer);

            var page = me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id);
            StringAssert.Contains("Edited " + unique, page);
            StringAssert.Contains("tags: new" + unique, page);
            StringAssert.DoesNotContain("old" + unique, page);

            // Posting empty Tags removes every tag, so the page loses its "tags:" line.
            me.Post("CodeSnippet/Edit", EditForm(id, "Edited " + unique, ""), "CodeSnippet/Edit?codeSnippetId=" + id);
            StringAssert.DoesNotContain("tags:", me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id));
        }

        [Test]
        public void Only_the_owner_edits_and_deletes()
        {
            var id = me.AddSnippet("Mine " + unique, "Cat" + unique, "", "");
            // The other user's view of this snippet has no Edit link for it.
            StringAssert.DoesNotContain("codeSnippetId=" + id + "\">Edit", other.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id));

            var answer = other.Post("CodeSnippet/Edit", EditForm(id, "Taken " + unique, ""), "CodeSnippet/Edit?codeSnippetId=" + id);
            StringAssert.Contains("could not be saved", answer);
            // The other user's delete is sent without checking the answer. The following assert
            // shows the snippet survived.
            other.Post("CodeSnippet/DeleteSnippetAndShowRemaining", DeleteForm(id, 0, false));

            StringAssert.Contains("Mine " + unique, me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id));
        }

        [Test]
        public void Browse_a_category_shows_its_snippets()
        {
            me.AddSnippet("Browse one " + unique, "Cat" + unique, "", "");
            other.AddSnippet("Browse two " + unique, "Cat" + unique, "", "");

            var page = me.Get("CodeSnippet/DisplaySnippetsForCategory?category=Cat" + unique);
            StringAssert.Contains("Browse one " + unique, page);
            StringAssert.Contains("Browse two " + unique, page);
        }

        [Test]
        public void Delete_a_snippet_in_no_group()
        {
            var id = me.AddSnippet("Lone " + unique, "Cat" + unique, "", "tag" + unique);

            // groupId 0 stands for no group. The action answers "true" once it has deleted.
            Assert.AreEqual("true", me.Post("CodeSnippet/DeleteSnippetAndShowRemaining", DeleteForm(id, 0, false)));
            StringAssert.Contains("no snippets", me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id));
        }

        [Test]
        public void Delete_one_or_all_of_yours_in_a_group_leaves_the_others_in_it()
        {
            var first = me.AddSnippet("G one " + unique, "Cat" + unique, "Group" + unique, "");
            var second = me.AddSnippet("G two " + unique, "Cat" + unique, "Group" + unique, "");
            other.AddSnippet("G three " + unique, "Cat" + unique, "Group" + unique, "");
            // Reads the group's id from the hidden field name="groupId" on the page. If the field
            // is missing, int.Parse gets "" and throws.
            var groupId = int.Parse(System.Text.RegularExpressions.Regex.Match(me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + first), "name=\"groupId\" value=\"([0-9]+)\"").Groups[1].Value);

            // Deletes only the second snippet. The group stays and is still shown on the first
            // snippet's page.
            me.Post("CodeSnippet/DeleteSnippetAndShowRemaining", DeleteForm(second, groupId, false));
            StringAssert.Contains("group: Group" + unique, me.Get("CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + first));
            // With deleteAllInGroup set, the rest of me's snippets in the group go, but the other
            // user's "G three" and the group itself remain.
            me.Post("CodeSnippet/DeleteSnippetAndShowRemaining", DeleteForm(first, groupId, true));

            var page = me.Get("CodeSnippet/DisplaySnippetsForCategory?category=Cat" + unique);
            StringAssert.DoesNotContain("G one", page);
            StringAssert.DoesNotContain("G two", page);
            StringAssert.Contains("G three " + unique, page);
            StringAssert.Contains("group: Group" + unique, page);
        }

        [Test]
        public void Find_categories_and_groups_as_you_type()
        {
            me.AddSnippet("Find " + unique, "Cat" + unique, "Group" + unique, "");

            // The match ignores case and accepts part of a name: "Cat"+unique is found from unique
            // in capitals, and "Group"+unique from "group"+unique.
            StringAssert.Contains("\"Success\":true", me.Post("CodeSnippet/TryFindCategory", new Dictionary<string, string> { { "categoryName", unique.ToUpper() } }));
            StringAssert.Contains("\"Success\":true", me.Post("CodeSnippet/TryFindGrouping", new Dictionary<string, string> { { "groupName", "group" + unique } }));
            StringAssert.Contains("\"Success\":false", me.Post("CodeSnippet/TryFindGrouping", new Dictionary<string, string> { { "groupName", "none" + unique } }));
        }

        [Test]
        public void A_snippet_is_rated_once()
        {
            var id = me.AddSnippet("Rate " + unique, "Cat" + unique, "", "");
            var form = new Dictionary<string, string> { { "codeSnippetId", id.ToString() }, { "rating", "4" } };
            var page = "CodeSnippet/DisplaySnippetsForAddAndEdit?codeSnippetId=" + id;

            // Posted without the page argument, the vote is not taken: the answer has no Success,
            // and the later vote still counts as the first.
            StringAssert.DoesNotContain("Success", me.Post("CodeSnippet/SetRating", form));
            // A rating of 40 lies outside 1 to 5, so it is refused and not counted.
            StringAssert.Contains("from 1 to 5", me.Post("CodeSnippet/SetRating", new Dictionary<string, string> { { "codeSnippetId", id.ToString() }, { "rating", "40" } }, page));
            // One vote of 4 gives a sum of 4 over 1 vote, an average of 4.
            StringAssert.Contains("\"TotalRatings\":1,\"AverageRating\":4", me.Post("CodeSnippet/SetRating", form, page));
            // A second vote by the same user is refused.
            StringAssert.Contains("already voted", me.Post("CodeSnippet/SetRating", form, page));
        }

        [Test]
        public void Open_code_from_a_web_address()
        {
            // This machine's own public address stands for a web site; its loopback one is refused.
            var address = NetworkInterface.GetAllNetworkInterfaces().SelectMany(x => x.GetIPProperties().UnicastAddresses).Select(x => x.Address)
                                          .First(x => x.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(x));
            // A small listener on port 8301 of the non-loopback address answers the site's fetch
            // with a known line of code.
            var web = new HttpListener();
            web.Prefixes.Add("http://" + address + ":8301/");
            web.Start();
            // BeginGetContext serves a single request, which is all the test sends.
            web.BeginGetContext(result =>
            {
                var context = web.EndGetContext(result);
                var code = Encoding.UTF8.GetBytes("int fromWeb = 1;");
                context.Response.OutputStream.Write(code, 0, code.Length);
                context.Response.Close();
            }, null);

            // The site fetches the address itself and should return the served code in its page.
            var answer = me.Post("CodeSnippet/OpenFromWeb", new Dictionary<string, string> { { "FileName", "http://" + address + ":8301/code.cs" }, { "LanguageId", "3" } }, "CodeSnippet/OpenFromWeb");
            web.Stop();
            StringAssert.Contains("int fromWeb = 1;", answer);

            // The site's own address is expected to be refused with this message.
            answer = me.Post("CodeSnippet/OpenFromWeb", new Dictionary<string, string> { { "FileName", SiteClient.Site + "Content/Site.css" }, { "LanguageId", "7" } }, "CodeSnippet/OpenFromWeb");
            StringAssert.Contains("No code could be read", answer);
        }

        [Test]
        public void Ajax_only_actions_refuse_a_plain_post()
        {
            // ajax: false sends the form as a plain post, which the action must not answer with
            // its JSON.
            StringAssert.DoesNotContain("Success", me.Post("CodeSnippet/TryFindCategory", new Dictionary<string, string> { { "categoryName", "C" } }, ajax: false));
        }

        [Test]
        public void The_tag_cloud_counts_each_tag()
        {
            me.AddSnippet("Cloud one " + unique, "Cat" + unique, "", "cloud" + unique);
            other.AddSnippet("Cloud two " + unique, "Cat" + unique, "", "cloud" + unique);

            // The tag's span carries its count as its title: one tag on two users' snippets gives
            // "2".
            StringAssert.Contains("title=\"2\">cloud" + unique + "</span>", me.Get("CodeSnippet/Index"));
        }

        /// <summary>
        /// Fills every field of the edit form. Visibility 3 is Public in CodeSnippetVisibility, and
        /// an empty tags string clears the tags.
        /// </summary>
        private static Dictionary<string, string> EditForm(int id, string title, string tags)
        {
            return new Dictionary<string, string>
            {
                { "CodeSnippetId", id.ToString() }, { "Title", title }, { "Description", "edited" }, { "NewCodeCategoryName", "Edited" },
                { "LanguageId", "3" }, { "Tags", tags }, { "Visibility", "3" }, { "ActualCode", "int j = 1;" }
            };
        }

        /// <summary>
        /// Builds the form for DeleteSnippetAndShowRemaining. groupId 0 means no group, and the
        /// bool is sent as "True" or "False".
        /// </summary>
        private static Dictionary<string, string> DeleteForm(int id, int groupId, bool deleteAllInGroup)
        {
            return new Dictionary<string, string>
            {
                { "displayMode", "Browse" }, { "snippetId", id.ToString() }, { "groupId", groupId.ToString() }, { "deleteAllInGroup", deleteAllInGroup.ToString() }
            };
        }
    }
}
