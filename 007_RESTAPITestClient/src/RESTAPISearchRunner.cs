/*
 * Runs three searches against the local Search endpoint, by tag, by text and by language, each
 * asking for page 1 with 10 results of SharedCommunity snippets. The three methods only fix the
 * search type, search value and tag array, and DoSearch builds a JSONSearchInput with the base
 * class credentials, posts it through the shared client and prints the total match count alongside
 * the size of the returned page.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;

namespace RESTAPI_Test_Client
{
    internal class RESTAPISearchRunner : RESTAPIRunnerBase
    {

        internal override void RunSpecificRunnerAPILogic()
        {
            SearchByTag();
            SearchByKeyWord();
            SearchByLanguage();
        }

        /// <summary>
        /// Searches by tag with one tag, "SomeTag", on the first page of ten SharedCommunity
        /// results.
        /// </summary>
        private void SearchByTag()
        {
            SearchType searchType = SearchType.Tag;
            string search = "Unused_By_This_Search_But_Can_NOT_Be_Empty";
            int pageNo = 1;
            int pageSize = 10;
            CodeSnippetVisibility visibility = CodeSnippetVisibility.SharedCommunity;
            string[] tags = { "SomeTag" };

            DoSearch(searchType, search, pageNo, pageSize, visibility, tags, "SearchByTag");
        }
        private void SearchByKeyWord()
        {
            SearchType searchType = SearchType.Text;
            string search = "test";
            int pageNo = 1;
            int pageSize = 10;
            CodeSnippetVisibility visibility = CodeSnippetVisibility.SharedCommunity;
            // For text and language searches the tag array still has one element, an empty string,
            // rather than being empty.
            string[] tags = { "" };

            DoSearch(searchType, search, pageNo, pageSize, visibility, tags, "SearchByKeyWord");
        }
        private void SearchByLanguage()
        {
            SearchType searchType = SearchType.Language;
            // The language is given as lowercase "c#", while the add-snippet cases use "C#".
            string search = "c#";
            int pageNo = 1;
            int pageSize = 10;
            CodeSnippetVisibility visibility = CodeSnippetVisibility.SharedCommunity;
            string[] tags = { "" };

            DoSearch(searchType, search, pageNo, pageSize, visibility, tags, "SearchByLanguage");
        }

        /// <summary>
        /// methodName only labels the success line; every other parameter is passed straight into
        /// JSONSearchInput.
        /// </summary>
        private void DoSearch(SearchType searchType, 
                              string searchValue,
                              int pageNo,
                              int pageSize,
                              CodeSnippetVisibility visibility,
                              string[] tags, 
                              string methodName)
        {

            values = new NameValueCollection();
            // The empty first argument and the trailing false and 0 are the same in all three
            // searches.
            JSONSearchInput searchInput = new JSONSearchInput("",
                                                              emailForWebsite,
                                                              passwordForWebsite,
                                                              searchType,
                                                              searchValue,
                                                              pageNo,
                                                              pageSize,
                                                              visibility,
                                                              tags,
                                                              false,
                                                              0);
             
            Utilities.AddValue(values, "input", searchInput);
            byte[] results = client.UploadValues("http://localhost:8300/Rest/Search", values);

            JSONPagesSearchResultCodeSnippet jsonPagesSearchResultCodeSnippet = Utilities.GetValue<JSONPagesSearchResultCodeSnippet>(results);

            // Success hinges on PagedMatchedSnippets being non-null, not on its count, so a search
            // that returns an empty page still prints the success line with a paged count of 0.
            if (jsonPagesSearchResultCodeSnippet.PagedMatchedSnippets != null)
            {
                Console.WriteLine(string.Format("{0} : Successfully searched and found total snippets of {1}, and paged results of {2}",
                                                methodName,
                                                jsonPagesSearchResultCodeSnippet.TotalAmountOfSnippetsThatMatchedSearch,
                                                jsonPagesSearchResultCodeSnippet.PagedMatchedSnippets.Count()));
            }
            else
            {
                Console.WriteLine(jsonPagesSearchResultCodeSnippet.ErrorMessage);
            }

        }
    }


}
