using System.Windows;

namespace CodeStash.Addin.MEF
{
    public static class AddinViewModelLocator
    {
        /// <summary>
        /// Makes the view model exported under viewModelName the view's DataContext.
        /// </summary>
        public static void SetViewModelName(FrameworkElement view, string viewModelName)
        {
            view.DataContext = MEFPartsResolver.Instance.GetExportForView(view, viewModelName);
        }
    }
}
