/*
 * Holds the identifiers that tie the package, its command set, a snippet view and the settings
 * page to the shell. Each identifier is kept as a string constant for use in attribute arguments.
 */
using System;

namespace CodeStash.Addin.Constants
{
    static class GuidList
    {
        public const string guidCodeStash_AddinPkgString = "857c13ce-c509-4244-9216-59b112462c5f";
        public const string guidCodeStash_AddinCmdSetString = "4f6378f6-4249-474b-bd22-d5ecf4996156";
        public const string guidCodeStash_ViewSnippetString = "F6E453D1-0B1E-40ED-8B09-0E612FD0FE1E";
        public const string PropertyPageGuid = "D6B8D576-8A4F-402A-8D20-B1FD98322EEC";        
        /// <summary>
        /// Parsed from the same text as the string constant above, for runtime calls such as
        /// building a CommandID.
        /// </summary>
        public static readonly Guid guidCodeStash_AddinCmdSet = new Guid("4f6378f6-4249-474b-bd22-d5ecf4996156");
        public static readonly Guid guidCodeStash_ViewSnippet = new Guid("F6E453D1-0B1E-40ED-8B09-0E612FD0FE1E");
        /// <summary>
        /// The command set of the package's menu commands (Save, Search, Go to web site).
        /// </summary>
        public static readonly Guid CodeStashGrouping = guidCodeStash_AddinCmdSet;
    };
}
