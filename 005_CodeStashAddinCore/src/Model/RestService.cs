/*
 * Shared MEF implementation of IRestService built on the inherited CodeStashRestBase helpers. Each
 * call names a service or builds a request and hands it to GetDataFromRestService or to the base
 * Search. Utilities.GetValue then turns the raw reply into a typed result. PageSize is the only
 * state. It starts at 4 and is read on every search.
 */
using System;
using System.ComponentModel.Composition;

using CodeStash.Addin.Core.Interfaces;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;

namespace CodeStash.Addin.Core.Model
{
    [Export(typeof(IRestService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Serializable]
    public class RestService : CodeStashRestBase, IRestService
    {
        private int _pageSize;

        public RestService() : base()
        {
             // Pages hold 4 results until a caller sets PageSize.
             PageSize = 4;
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }

            set
            {
                _pageSize = value;
            }
        }

        public JSONLanguagesResult RetrieveLanguages()
        {
            return GetValue<JSONLanguagesResult>("GetAllLanguages");
        }

        public JSONGroupingResult RetrieveGroups()
        {
            return GetValue<JSONGroupingResult>("GetAllGroups");
        }

        public JSONPagesSearchResultCodeSnippet Search(
            string searchText,
            SearchType searchType,
            CodeSnippetVisibility visibility,
            string[] tags,
            int pageNumber,
            bool includeRatings,
            int rating)
        {
            // Calls the base Search overload that takes a page size, inserting PageSize before
            // pageNumber. For example, pageNumber 2 with the default size asks for page 2 with 4
            // results per page.
            return Utilities.GetValue<JSONPagesSearchResultCodeSnippet>(
                Search(searchText, searchType, visibility, tags, PageSize, pageNumber, includeRatings, rating));
        }

        public JSONCodeSnippetAddSingleResult AddCodeSnippet(string actualCode, 
            string categoryName, 
            int languageId, 
            string language, 
            string tags, 
            string description, 
            string title, 
            int? groupId, 
            string groupName,
            CodeSnippetVisibility visibility)
        {
            var postValues = new JSONCodeSnippet(actualCode, 0, categoryName,  
                languageId, language, tags, description, title, 
                groupId, groupName, visibility, 0, 0, 0);


            return Utilities.GetValue<JSONCodeSnippetAddSingleResult>(GetDataFromRestService(postValues));
        }

        /// <summary>
        /// Shortcut for calls that need only a service name.
        /// </summary>
        private T GetValue<T>(string restService) where T : class
        {
            return Utilities.GetValue<T>(GetDataFromRestService(restService));
        }
    }
}
