// Stand-ins for Cinch's UI services, exported for MEF: message boxes, the windows shown by name,
// and the view that a view model serves.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using MEFedMVVM.ViewModelLocator;

namespace Cinch
{
    public interface IMessageBoxService
    {
        void ShowError(string message);
        void ShowInformation(string message);
    }

    public interface IUIVisualizerService
    {
        void Register(string key, Type windowType);
        bool? ShowDialog(string key, object dataContext);
    }

    public interface IViewAwareStatus : IContextAware
    {
        object View { get; }
    }

    [Export(typeof(IMessageBoxService))]
    public class MessageBoxService : IMessageBoxService
    {
        public void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void ShowInformation(string message)
        {
            MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    [Export(typeof(IUIVisualizerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UIVisualizerService : IUIVisualizerService
    {
        private readonly Dictionary<string, Type> windows = new Dictionary<string, Type>();

        public void Register(string key, Type windowType)
        {
            windows[key] = windowType;
        }

        public bool? ShowDialog(string key, object dataContext)
        {
            var window = (Window)Activator.CreateInstance(windows[key]);
            window.DataContext = dataContext;
            return window.ShowDialog();
        }
    }

    [Export(typeof(IViewAwareStatus))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewAwareStatus : IViewAwareStatus
    {
        public object View { get; private set; }

        public void InjectContext(object view)
        {
            // Only stores the view, whereas Cinch's ViewAwareStatus also watches it and raises
            // ViewLoaded and ViewUnloaded.
            View = view;
        }
    }
}
