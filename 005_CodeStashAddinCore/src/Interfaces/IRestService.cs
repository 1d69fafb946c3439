/*
 * Contract for a REST client that fetches groups and languages, adds a code snippet, and runs
 * paged searches.
 */
using System.ComponentModel.Composition;

using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;

namespace CodeStash.Addin.Core.Interfaces
{
    public interface IRestService
    {
        /// <summary>
        /// Number of results per page; RestService passes this value into every Search request.
        /// </summary>
        int PageSize { get; set; }
        JSONGroupingResult RetrieveGroups();
        JSONLanguagesResult RetrieveLanguages();
        JSONCodeSnippetAddSingleResult AddCodeSnippet(string actualCode, string categoryName, int languageId, 
            string language, string tags, string description, string title, int? groupId, string groupName, 
            CodeSnippetVisibility visibility);
        /// <summary>
        /// pageNumber picks which page of PageSize-sized results comes back.
        /// </summary>
        JSONPagesSearchResultCodeSnippet Search(string searchText,
            SearchType searchType, CodeSnippetVisibility visibility, string[] tags, int pageNumber, bool includeRatings, int rating);
        
    }
}
