/*
 * Says what a search's SearchValue is matched against: text, a tag or a language.
 */
namespace CodeStash.Common.Enums
{
    public enum SearchType
    {
        Text,
        Tag,
        Language
    }
}
