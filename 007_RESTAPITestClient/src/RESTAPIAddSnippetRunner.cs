/*
 * Posts five snippet-creation requests to the local AddSnippet endpoint and prints each outcome.
 * Each case method builds a JSONCodeSnippet from the same C# text and fixed descriptions, changing
 * only the category arguments, the tag string or the group string, and hands it to
 * AddSnippetToWebSite. That method wraps the snippet with the base class credentials, serializes
 * it into the shared form collection under "input", posts it through the shared WebClient and
 * deserializes the reply. GUID suffixes keep the generated category, group and tag names distinct
 * on every run.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;


namespace RESTAPI_Test_Client
{
    internal class RESTAPIAddSnippetRunner : RESTAPIRunnerBase
    {

        /// <summary>
        /// Runs the cases one after another in this order; since nothing catches exceptions, a
        /// WebException or a deserialization failure in one case stops every later case.
        /// </summary>
        internal override void RunSpecificRunnerAPILogic()
        {
            AddSnippet_ExistingCategory_NoGrouping_WithoutAnyTags();
            AddSnippet_NewCategory_NoGrouping_WithoutAnyTags();
            AddSnippet_ExistingCategory_WithGrouping_WithoutAnyTags();
            AddSnippet_ExistingCategory_NoGrouping_WithSingleTag();
            AddSnippet_ExistingCategory_NoGrouping_WithSeveralTags();

        }
        /// <summary>
        /// Baseline case: the second and third arguments are 1 and "C#", the tag and group strings
        /// are empty, and the visibility is Personal; each other case changes one of these.
        /// </summary>
        private void AddSnippet_ExistingCategory_NoGrouping_WithoutAnyTags()
        {
            JSONCodeSnippet snippetToAdd = new JSONCodeSnippet(GetCSharpSnippet(),
                                                               1,
                                                               "C#",
                                                               3,
                                                               "C#",
                                                               "",
                                                               "A test codeSnippet using existing Category",
                                                               "A test codeSnippet using existing Category",
                                                               null,
                                                               "",
                                                               CodeSnippetVisibility.Personal, 
                                                               0, 
                                                               0, 
                                                               0);

            AddSnippetToWebSite(snippetToAdd, "AddSnippet_ExistingCategory_NoGrouping_WithoutAnyTags");
        }
        /// <summary>
        /// Differs from the baseline only by passing 0 with a new "Category_" plus GUID name in
        /// place of 1 and "C#", so the name never repeats between runs.
        /// </summary>
        private void AddSnippet_NewCategory_NoGrouping_WithoutAnyTags()
        {
            JSONCodeSnippet snippetToAdd = new JSONCodeSnippet(GetCSharpSnippet(),
                                                               0,
                                                               "Category_" + Guid.NewGuid().ToString(),
                                                               3,
                                                               "C#",
                                                               "",
                                                               "A test codeSnippet using existing Category",
                                                               "A test codeSnippet using existing Category",
                                                               null,
                                                               "",
                                                               CodeSnippetVisibility.Personal, 
                                                               0, 
                                                               0, 
                                                               0);

            AddSnippetToWebSite(snippetToAdd, "AddSnippet_NewCategory_NoGrouping_WithoutAnyTags");
        }

        /// <summary>
        /// Same as the baseline except the tenth argument, which carries a "group_" plus GUID name
        /// instead of an empty string.
        /// </summary>
        private void AddSnippet_ExistingCategory_WithGrouping_WithoutAnyTags()
        {
            JSONCodeSnippet snippetToAdd = new JSONCodeSnippet(GetCSharpSnippet(),
                                                               1,
                                                               "C#",
                                                               3,
                                                               "C#",
                                                               "",
                                                               "A test codeSnippet using existing Category",
                                                               "A test codeSnippet using existing Category",
                                                               null,
                                                               "group_" + Guid.NewGuid().ToString(),
                                                               CodeSnippetVisibility.Personal, 
                                                               0, 
                                                               0, 
                                                               0);

            AddSnippetToWebSite(snippetToAdd, "AddSnippet_ExistingCategory_WithGrouping_WithoutAnyTags");
        }
        /// <summary>
        /// Same as the baseline except the sixth argument, which carries one "Tag_" plus GUID value
        /// instead of an empty string.
        /// </summary>
        private void AddSnippet_ExistingCategory_NoGrouping_WithSingleTag()
        {
            JSONCodeSnippet snippetToAdd = new JSONCodeSnippet(GetCSharpSnippet(),
                                                               1,
                                                               "C#",
                                                               3,
                                                               "C#",
                                                               "Tag_" + Guid.NewGuid().ToString(),
                                                               "A test codeSnippet using existing Category",
                                                               "A test codeSnippet using existing Category",
                                                               null,
                                                               "",
                                                               CodeSnippetVisibility.Personal, 
                                                               0, 
                                                               0, 
                                                               0);

            AddSnippetToWebSite(snippetToAdd, "AddSnippet_ExistingCategory_NoGrouping_WithSingleTag");
        }
        /// <summary>
        /// Two tags travel in the one sixth argument, joined by a semicolon, for example
        /// "Tag_&lt;guid1&gt;;Tag_&lt;guid2&gt;"; no collection of tags is passed.
        /// </summary>
        private void AddSnippet_ExistingCategory_NoGrouping_WithSeveralTags()
        {
            JSONCodeSnippet snippetToAdd = new JSONCodeSnippet(GetCSharpSnippet(),
                                                               1,
                                                               "C#",
                                                               3,
                                                               "C#",
                                                               "Tag_" + Guid.NewGuid().ToString() + ";" + "Tag_" + Guid.NewGuid().ToString(),
                                                               "A test codeSnippet using existing Category",
                                                               "A test codeSnippet using existing Category",
                                                               null,
                                                               "",
                                                               CodeSnippetVisibility.Personal, 
                                                               0, 
                                                               0, 
                                                               0);

            AddSnippetToWebSite(snippetToAdd, "AddSnippet_ExistingCategory_NoGrouping_WithSeveralTags");
        }
        /// <summary>
        /// Shared request path for every case; methodName is used only to label the success line.
        /// </summary>
        private void AddSnippetToWebSite(JSONCodeSnippet snippetToAdd, string methodName)
        {
            // values is a static field shared with the other runners, so it is replaced before
            // each request; NameValueCollection.Add appends, and reusing it would leave an earlier
            // "input" value under the same key.
            values = new NameValueCollection();
            // The first argument is an empty string and the last is false; the credentials come
            // from the base constructor, already encrypted when encryption is enabled.
            JSONAddSnippetInput jsonAddSnippetInput = new JSONAddSnippetInput("", emailForWebsite, passwordForWebsite, snippetToAdd, false);

            Utilities.AddValue(values, "input", jsonAddSnippetInput);
            // UploadValues sends the collection as a form-encoded POST and returns the raw
            // response body, which is then read as JSON.
            byte[] results = client.UploadValues("http://localhost:8300/Rest/AddSnippet", values);

            JSONCodeSnippetAddSingleResult JSONCodeSnippetAddSingleResult = Utilities.GetValue<JSONCodeSnippetAddSingleResult>(results);

            // A non-null CodeSnippet is taken as success; otherwise only the server's ErrorMessage
            // is printed, without the method name.
            if (JSONCodeSnippetAddSingleResult.CodeSnippet != null)
            {
                Console.WriteLine(string.Format("{0} : Snippet Sucessfully Added With Id : {1}", methodName, JSONCodeSnippetAddSingleResult.CodeSnippet.CodeSnippetId));
            }
            else
            {
                Console.WriteLine(JSONCodeSnippetAddSingleResult.ErrorMessage);
            }

        }
        /// <summary>
        /// Builds a five-line C# fragment, each line ending with Environment.NewLine via
        /// AppendLine, and returns a new string on each call so every case sends the same text.
        /// </summary>
        private string GetCSharpSnippet()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("foreach(string s in GetAllStrings())");
            sb.AppendLine("{");
            sb.AppendLine("    //This should print to console");
            sb.AppendLine("    Console.WriteLine(s);");
            sb.AppendLine("}");

            return sb.ToString();
        }
    }
}
