/*
 * Search view code-behind: it loads its XAML, then registers the view-model name SearchViewModel
 * with AddinViewModelLocator.
 */
using CodeStash.Addin.MEF;
using Microsoft.VisualStudio.PlatformUI;

namespace CodeStash.Addin.Views
{
    public partial class SearchView
    {
        public SearchView()
        {
            InitializeComponent();
            AddinViewModelLocator.SetViewModelName(this, "SearchViewModel");
        }
    }
}
