/*
 * Main window that names its view model, then loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

using Cinch;
using MEFedMVVM.ViewModelLocator;

namespace WpfApplication1
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Must match the ExportViewModel name on MainWindowViewModel.
            ViewModelLocator.SetViewModel(this, "MainWindowViewModel");
            this.InitializeComponent();
        }
    }
}
