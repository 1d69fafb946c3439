namespace CodeStash.Addin.Resources
{
    /// <summary>
    /// The add-in's messages, read from Messages.resx.
    /// </summary>
    internal static class Messages
    {
        private static readonly global::System.Resources.ResourceManager resourceManager =
            new global::System.Resources.ResourceManager("CodeStash.Addin.Resources.Messages", typeof(Messages).Assembly);

        internal static string GetGroup
        {
            get { return resourceManager.GetString("GetGroup"); }
        }

        internal static string GetLanguage
        {
            get { return resourceManager.GetString("GetLanguage"); }
        }

        internal static string Ready
        {
            get { return resourceManager.GetString("Ready"); }
        }

        internal static string Save
        {
            get { return resourceManager.GetString("Save"); }
        }

        internal static string Search
        {
            get { return resourceManager.GetString("Search"); }
        }

        internal static string SearchFailed
        {
            get { return resourceManager.GetString("SearchFailed"); }
        }

        internal static string SnippetFailed
        {
            get { return resourceManager.GetString("SnippetFailed"); }
        }

        internal static string SnippetSaved
        {
            get { return resourceManager.GetString("SnippetSaved"); }
        }

        internal static string UnableToConnectMessage
        {
            get { return resourceManager.GetString("UnableToConnectMessage"); }
        }

        internal static string UndoContext
        {
            get { return resourceManager.GetString("UndoContext"); }
        }
    }
}
