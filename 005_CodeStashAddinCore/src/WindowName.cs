/*
 * Names the two snippet windows, one for adding snippets and one for searching them.
 */
namespace CodeStash.Addin.Core
{
    public enum WindowName
    {
        AddSnippetWindow,
        SearchSnippetWindow,
    }
}
