/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
namespace Microsoft.CodeStash_Addin
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Microsoft.CodeStash_Addin.Core;
    using MEFedMVVM.ViewModelLocator;

    public partial class SnippetView : UserControl
    {
        public SnippetView()
        {
            this.InitializeComponent();
        }
    }
}
