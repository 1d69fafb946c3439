using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using MEFedMVVM.ViewModelLocator;

namespace CodeStash.Addin.MEF
{
    /// <summary>
    /// Exports the catalog's parts, and hands the view being composed for to every part that is
    /// context-aware (such as the service that tells a view model its view).
    /// </summary>
    public class AddinExportProvider : CatalogExportProvider
    {
        private object contextToInject;

        public AddinExportProvider(ComposablePartCatalog catalog)
            : base(catalog)
        {
        }

        public void SetContextToInject(object context)
        {
            contextToInject = context;
        }

        protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            foreach (var export in base.GetExportsCore(definition, atomicComposition))
            {
                var context = contextToInject;
                yield return new Export(export.Definition, () =>
                {
                    var value = export.Value;
                    var contextAware = value as IContextAware;
                    if (contextAware != null && context != null)
                        contextAware.InjectContext(context);
                    return value;
                });
            }
        }
    }
}
