/*
 * Holds one page of matched snippets plus the count of all matches, which the page alone can't
 * give.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONPagesSearchResultCodeSnippet : JSONResultBase
    {
        [DataMember]
        public int TotalAmountOfSnippetsThatMatchedSearch { get; set; }

        [DataMember]
        public List<JSONCodeSnippet> PagedMatchedSnippets { get; set; }
    }
}
