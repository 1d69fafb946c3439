// Stand-in for MEFedMVVM's ExportViewModel: exports a view model under its name.
using System;
using System.ComponentModel.Composition;

namespace MEFedMVVM.ViewModelLocator
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportViewModel : ExportAttribute
    {
        public ExportViewModel(string name)
            : base(name, typeof(object))
        {
        }
    }
}
