/*
 * Carries a sign-in plus a search: what to match (SearchType and SearchValue), which page of
 * results, the visibility scope, tags and an optional rating filter. The constructor hands the
 * credentials to JSONCredentialInput and copies the rest one to one.
 */
using System.Runtime.Serialization;
using CodeStash.Common.Enums;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONSearchInput : JSONCredentialInput
    {
        public JSONSearchInput(string token, string emailAddress, string password, SearchType searchType, string searchValue,
                               int pageNo, int pageSize, CodeSnippetVisibility visibility, string[] tags, bool includeRating, int rating)
            : base(token, emailAddress, password)
        {
            SearchType = searchType;
            SearchValue = searchValue;
            PageNo = pageNo;
            PageSize = pageSize;
            Visibility = visibility;
            // An array with one tag per item, unlike the ';'-joined string in
            // JSONCodeSnippet.Tags.
            Tags = tags;
            IncludeRating = includeRating;
            Rating = rating;
        }

        [DataMember]
        public SearchType SearchType { get; set; }

        [DataMember]
        public string SearchValue { get; set; }

        [DataMember]
        public int PageNo { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// May be SharedCommunity, the scope that searches everyone's snippets.
        /// </summary>
        [DataMember]
        public CodeSnippetVisibility Visibility { get; set; }

        [DataMember]
        public string[] Tags { get; set; }

        [DataMember]
        public bool IncludeRating { get; set; }

        [DataMember]
        public int Rating { get; set; }
    }
}
