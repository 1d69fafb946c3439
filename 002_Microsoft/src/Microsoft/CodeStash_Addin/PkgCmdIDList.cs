namespace Microsoft.CodeStash_Addin
{
    /// <summary>
    /// Helper class that encapsulates all CommandIDs uses by this package.
    /// </summary>
    static class PkgCmdIDList
    {
        /// <summary>
        /// These IDs pair with the command set GUID and must match the command table.
        /// </summary>
        public const uint cmdidCodeStash = 0x100;
        public const uint cmdidCodeStashInsertSnippet = 0x101;
    };
}
