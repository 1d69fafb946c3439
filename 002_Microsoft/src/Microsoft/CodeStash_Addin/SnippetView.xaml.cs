/*
 * Code-behind for the snippet view; its metadata maps the key "SnippetView" to this type.
 */
using System.ComponentModel.Composition;
using Cinch;


namespace Microsoft.CodeStash_Addin
{
    [ViewnameToViewLookupKeyMetadata("SnippetView", typeof(SaveSnippetView))]
    public partial class SaveSnippetView
    {
        public SaveSnippetView()
        {
            InitializeComponent();
        }

    }
}
