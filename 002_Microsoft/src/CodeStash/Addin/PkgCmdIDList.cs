/*
 * Numeric command IDs for saving snippets, inserting snippets and opening the website.
 */
namespace CodeStash.Addin
{
    internal static class PkgCmdIDList
    {
        public const int SaveSnippetId = 0x0100;
        public const int InsertSnippetId = 0x0101;
        public const int GotoWebsiteId = 0x0102;
    };
}
