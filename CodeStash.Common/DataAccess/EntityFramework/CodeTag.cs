/*
 * One tag on one snippet, mapped to table CodeTag. MatchingSnippetId points at the snippet, so a
 * snippet with two tags has two rows.
 */
namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class CodeTag
    {
        public CodeTag()
        {
        }

        public CodeTag(string description, int matchingSnippetId)
        {
            Description = description;
            MatchingSnippetId = matchingSnippetId;
        }

        public int CodeTagId { get; set; }
        public string Description { get; set; }
        public int MatchingSnippetId { get; set; }
    }
}
