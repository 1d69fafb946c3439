/*
 * Answers an add with one snippet, or with the base's ErrorMessage when the add fails.
 */
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONCodeSnippetAddSingleResult : JSONResultBase
    {
        [DataMember]
        public JSONCodeSnippet CodeSnippet { get; set; }
    }
}
