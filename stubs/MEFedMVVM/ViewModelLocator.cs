// Stand-in for MEFedMVVM's ViewModelLocator: resolves the view model exported under a name from
// the program and the libraries beside it, and makes it the view's DataContext.
using System;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Windows;

namespace MEFedMVVM.ViewModelLocator
{
    public static class ViewModelLocator
    {
        private static readonly Lazy<CompositionContainer> container = new Lazy<CompositionContainer>(
            () => new CompositionContainer(new AggregateCatalog(new AssemblyCatalog(Assembly.GetEntryAssembly()),
                                                                new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory))));

        public static void SetViewModel(FrameworkElement view, string viewModelName)
        {
            view.DataContext = container.Value.GetExportedValue<object>(viewModelName);
        }
    }
}
