using System.Linq;
using CodeStash.Addin.Core.Interfaces;
using EnvDTE;

namespace Microsoft.CodeStash_Addin.Core
{
    /// <summary>
    /// Exposes the editor selection to view models. It returns data only after SetDTE has been
    /// given a DTE.
    /// </summary>
    public class DocumentService : IDocumentService
    {
        /// <summary>
        /// The DTE object.
        /// </summary>
        private DTE provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentService"/> class.
        /// </summary>
        public DocumentService()
        {

        }

        /// <summary>
        /// Sets the DTE object from Visual Studio
        /// </summary>
        public void SetDTE<T>(T provider)
        {
            // An argument that is not a DTE leaves provider null. Every selection read then
            // returns empty.
            this.provider = provider as DTE;
        }

        /// <summary>
        /// Gets a value indicating whether [text selected].
        /// </summary>
        /// <value>
        /// <c>true</c> if [text selected]; otherwise, <c>false</c>.
        /// </value>
        public bool TextSelected
        {
            get
            {
                // A whitespace-only selection counts as nothing selected.
                return !string.IsNullOrWhiteSpace(SelectedText);
            }   
        }

        /// <summary>
        /// Gets the selected text.
        /// </summary>
        /// <value>
        /// The selected text.
        /// </value>
        public string SelectedText
        {
            get
            {
                TextSelection selection = GetSelectedText();
                // With no active document this returns an empty string, not null.
                if (selection == null)
                    return string.Empty;
                return selection.Text;
            }
        }

        private TextSelection GetSelectedText()
        {
            if (provider == null || provider.ActiveDocument == null)
                return null;

            return (TextSelection)provider.ActiveDocument.Selection;
        }
    }
}
