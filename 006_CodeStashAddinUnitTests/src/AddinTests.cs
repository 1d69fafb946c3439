/*
 * Checks the add-in's parts that run without Visual Studio. The tests cover the brace folding used
 * by the snippet popup, the options page's save rules and the credentials it writes, and whether
 * the command table file matches the package's GUIDs and command IDs. The options page test writes
 * LoginDetails.xml in the user's application data folder through CredentialManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using CodeStash.Addin;
using CodeStash.Addin.Core;
using CodeStash.Addin.Helpers;
using CodeStash.Addin.PropertyPage;
using ICSharpCode.AvalonEdit.Document;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CodeStash.Addin_UnitTests
{
    /// <summary>
    /// The add-in's parts that run outside Visual Studio: the options page (Windows Forms, under
    /// Xvfb here) and the folding of the snippet popup.
    /// </summary>
    [TestClass]
    public class AddinTests
    {
        [TestMethod]
        public void Braces_fold_only_when_they_span_lines()
        {
            // The code has three brace pairs: the class's, which spans lines; M's, which stays on
            // one line; and N's, which spans two lines.
            const string code = "class A\n{\n    void M() { }\n    void N()\n    {\n    }\n}\n";

            var foldings = new BraceFoldingStrategy().CreateNewFoldings(new TextDocument(code)).ToList();

            // Only the class and N fold. The first folding starts at offset 8, the class's opening
            // brace after "class A\n", and ends just past the last brace.
            Assert.AreEqual(2, foldings.Count);
            Assert.AreEqual(code.IndexOf('{'), foldings[0].StartOffset);
            Assert.AreEqual(code.LastIndexOf('}') + 1, foldings[0].EndOffset);
            Assert.AreEqual(code.IndexOf("{\n    }"), foldings[1].StartOffset);
        }

        [TestMethod]
        public void The_options_page_saves_the_email_with_the_token_or_the_password()
        {
            // The new view shows the details saved here when it is constructed.
            CredentialManager.Save(new LoginDetails { EmailAddress = "old@mail.example", Password = "old" });
            var view = new CodeStashSettingsView();
            Assert.AreEqual("old@mail.example", Find<TextBox>(view, "txtEmail").Text);

            Find<TextBox>(view, "txtEmail").Text = "";
            Assert.IsFalse(Find<Button>(view, "btnSave").Enabled, "an e-mail is required");

            Find<TextBox>(view, "txtEmail").Text = "test.user@mail.example";
            Find<RadioButton>(view, "rdoToken").Checked = true;
            Find<TextBox>(view, "txtToken").Text = "";
            Assert.IsFalse(Find<Button>(view, "btnSave").Enabled, "the token is required when it is chosen");

            Find<TextBox>(view, "txtToken").Text = "TEST_USER_TOKEN";
            Assert.IsTrue(Find<Button>(view, "btnSave").Enabled);
            Find<Button>(view, "btnSave").PerformClick();

            var saved = CredentialManager.Load();
            Assert.AreEqual("test.user@mail.example", saved.EmailAddress);
            Assert.AreEqual("TEST_USER_TOKEN", saved.Token);
            // With the token chosen, the page saves an empty password.
            Assert.AreEqual("", saved.Password);
        }

        [TestMethod]
        public void The_command_table_names_the_package_and_the_commands_it_adds()
        {
            // The .vsct file is found four directories above the test's output folder.
            var vsct = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../002_Microsoft/src/CodeStash/Addin/CodeStash_Addin.vsct"));
            // Single throws unless exactly one element has that name, so duplicate symbols also
            // fail the test.
            Func<string, XElement> symbol = name => vsct.Descendants().Single(x => (string)x.Attribute("name") == name);
            // Reads a static field by reflection from a type in the add-in's assembly.
            Func<string, string, object> constant = (type, field) => typeof(CodeStash_AddinPackage).Assembly.GetType("CodeStash.Addin." + type).GetField(field).GetValue(null);

            Assert.AreEqual(typeof(CodeStash_AddinPackage).GUID, Guid.Parse((string)symbol("guidCodeStash_AddinPkg").Attribute("value")));
            Assert.AreEqual(constant("Constants.GuidList", "guidCodeStash_AddinCmdSet"), Guid.Parse((string)symbol("guidCodeStash_AddinCmdSet").Attribute("value")));
            foreach (var id in new[] { "SaveSnippetId", "InsertSnippetId", "GotoWebsiteId" })
            {
                // The table writes IDs as hexadecimal strings, so they are parsed with base 16
                // before comparing them with the constants.
                Assert.AreEqual(constant("PkgCmdIDList", id), Convert.ToInt32((string)symbol(id).Attribute("value"), 16), id);
                // Each command must be placed by exactly one Button.
                Assert.AreEqual(1, vsct.Descendants().Count(x => x.Name.LocalName == "Button" && (string)x.Attribute("id") == id), id);
            }
        }

        /// <summary>
        /// Also searches the view's nested controls. Single needs exactly one match by name, and
        /// the cast needs the right control type.
        /// </summary>
        private static T Find<T>(Control view, string name) where T : Control
        {
            return (T)view.Controls.Find(name, true).Single();
        }
    }
}
