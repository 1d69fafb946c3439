/*
 * Holds one shared MEF container, built lazily as a singleton, that resolves services and view
 * models from the Cinch, MEFedMVVM, view-model and core-service assemblies. Configure must run
 * before Resolve or GetExportForView, because the container and provider stay null until then. The
 * package constructor calls Configure first.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using CodeStash.Addin.ViewModels;
using CodeStash.Addin.Core;

namespace CodeStash.Addin.MEF
{
  public class MEFPartsResolver
  {
    private CompositionContainer container;
    private AddinExportProvider provider;

    private MEFPartsResolver()
    {
  
    }
    private static readonly Lazy<MEFPartsResolver> instance = new Lazy<MEFPartsResolver>(() => new MEFPartsResolver());
    public static MEFPartsResolver Instance
    {
      get
      {
        return instance.Value;
      }
    }

    public T Resolve<T>()
    {
      // GetExport throws when there is no matching export, or more than one.
      return container.GetExport<T>().Value;
    }

    /// <summary>
    /// Points the provider's injection context at the given view, then fetches the export
    /// registered under contractName.
    /// </summary>
    public object GetExportForView(object view, string contractName)
    {
      //set the injection context in the provider again to the view
      provider.SetContextToInject(view);

      //get the viewmodel type to fetch
      Type vmType = view.GetType();
      //viewmodel export is identified by the contract name
      var viewModel = container.GetExport<object>(contractName);
      return viewModel.Value;

    }

    public void Configure()
    {

      var catalog = new AggregateCatalog();

      // Cinch
      catalog.Catalogs.Add(new AssemblyCatalog(typeof(Cinch.ViewModelBase).Assembly));

      // MEFedMVVM
      catalog.Catalogs.Add(new AssemblyCatalog(typeof(MEFedMVVM.ViewModelLocator.ExportViewModel).Assembly));

     


      // ViewModels  
      catalog.Catalogs.Add(new AssemblyCatalog(typeof(AddSnippetViewModel).Assembly));

      // Core services
        catalog.Catalogs.Add(new AssemblyCatalog(typeof(LanguageService).Assembly));

        provider = new AddinExportProvider(catalog);
        container = new CompositionContainer(provider);
        // The provider gets the container as its source so that imports can be satisfied from the
        // container it feeds.
        provider.SourceProvider = container;    
    }
  }
}
