using System.ComponentModel.Composition;
using Cinch;
using Microsoft.VisualStudio.PlatformUI;

namespace Microsoft.CodeStash_Addin
{
    /// <summary>
    /// Interaction logic for AddSnippetView.xaml
    /// </summary>
    public partial class AddSnippetView : DialogWindow
    {
        /// <summary>
        /// Visual Studio DialogWindow, opened modally by the save-snippet menu command.
        /// </summary>
        public AddSnippetView()
        {
            InitializeComponent();
        }
    }
}
