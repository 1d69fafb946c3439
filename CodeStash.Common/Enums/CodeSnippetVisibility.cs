namespace CodeStash.Common.Enums
{
    /// <summary>
    /// A snippet's own visibility is Personal, TeamOnly or Public (the Visibility table's Ids);
    /// SharedCommunity is the search scope over everyone's snippets.
    /// </summary>
    public enum CodeSnippetVisibility
    {
        UNSPECIFIED = 0,
        Personal = 1,
        TeamOnly = 2,
        Public = 3,
        SharedCommunity = 4
    }
}
