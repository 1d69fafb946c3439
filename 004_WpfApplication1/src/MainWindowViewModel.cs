/*
 * Main window view model, exported under the name the window requests, with a UI visualizer
 * service injected through its constructor.
 */
using System.ComponentModel.Composition;
using Cinch;
using MEFedMVVM.ViewModelLocator;

namespace WpfApplication1
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for each import instead of sharing one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("MainWindowViewModel")]
    public class MainWindowViewModel : ViewModelBase
    {
        public IUIVisualizerService uiVisualizer;

        /// <summary>
        /// Initializes a new instance of the MainWindowViewModel class.
        /// </summary>
        [ImportingConstructor]
        public MainWindowViewModel(
            IUIVisualizerService uiVisualizer)
        {
            this.uiVisualizer = uiVisualizer;
        }
    }
}
