using CodeStash.Addin.MEF;
using Microsoft.VisualStudio.PlatformUI;

namespace CodeStash.Addin.Views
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
            // Binds this dialog to the view model registered as "AddSnippetViewModel".
            AddinViewModelLocator.SetViewModelName(this, "AddSnippetViewModel");
        }
    }
}
