/*
 * How a snippet list page is shown.
 */
namespace CodeStash.Models.Snippet
{
    public enum DisplayMode
    {
        Browse,
        NoSnippetsInCategory
    }
}
