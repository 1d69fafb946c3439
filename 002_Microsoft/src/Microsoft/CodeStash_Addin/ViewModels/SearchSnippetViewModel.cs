using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Data;
using System.Windows.Input;
using CodeStash.Addin.Core;
using CodeStash.Addin.Core.Interfaces;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using CodeStash.Common.Enums;

namespace Microsoft.CodeStash_Addin.ViewModels
{
    /// <summary>
    /// NonShared gives each resolution its own search text, paging and results.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("SearchSnippetViewModel")]
    public class SearchSnippetViewModel : ViewModelBase
    {
        #region Data

        SearchType _searchType;
        string _searchText;
        private CodeSnippetVisibility _SnippetVisibility;
        private string _Tags;
        private int _CurrentPageNumber;
        private int _TotalPages;

        private CollectionViewSource _searchResults;

        private SimpleCommand<object, object> searchCommand;
        public IUIVisualizerService uiVisualizer;
        #endregion

        #region Construction

        /// <summary>
        /// The only constructor. Unlike the save view model, nothing is loaded here.
        /// </summary>
        [ImportingConstructor]
        public SearchSnippetViewModel(IUIVisualizerService uiVisualizer)
        {
            this.uiVisualizer = uiVisualizer;
        }

        #endregion

        #region Properties

        public int TotalPages
        {
            get { return _TotalPages; }
            set
            {
                // Setting an equal value returns early, so no PropertyChanged is raised. The other
                // properties here follow the same pattern.
                if (_TotalPages == value)
                    return;
                _TotalPages = value;
                NotifyPropertyChanged("TotalPages");
            }
        }

        public int CurrentPageNumber
        {
            get { return _CurrentPageNumber; }
            set
            {
                if (_CurrentPageNumber == value)
                    return;
                _CurrentPageNumber = value;
                NotifyPropertyChanged("CurrentPageNumber");
            }
        }

        public string Tags
        {
            get
            {
                return _Tags;
            }
            set
            {
                if (_Tags == value)
                    return;
                _Tags = value;
                NotifyPropertyChanged("Tags");
            }
        }

        public CodeSnippetVisibility SnippetVisibility
        {
            get
            {
                return _SnippetVisibility;
            }
            set
            {
                if (_SnippetVisibility == value)
                    return;
                _SnippetVisibility = value;
                NotifyPropertyChanged("SnippetVisibility");
            }
        }

        public SearchType SearchType
        {
            get
            {
                return _searchType;
            }
            set
            {
                if (_searchType == value)
                    return;
                _searchType = value;
                NotifyPropertyChanged("SearchType");
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText == value)
                    return;
                _searchText = value;
                NotifyPropertyChanged("SearchText");
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                if (searchCommand == null)
                {
                    // Built once on first access. CanSearch decides whether the command is
                    // enabled.
                    searchCommand = new SimpleCommand<object, object>(CanSearch, Search);
                }
                return searchCommand;
            }
        }

        public ICollectionView SearchResults
        {
            get
            {
                return _searchResults.View;
            }
        }
        #endregion

        #region Methods

        void Search(object o)
        {
            IRestService service = ServiceContainer.Instance.Get<IRestService>();
        }
        
        /// <summary>
        /// Determines whether this instance can search the specified o.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns>
        ///   <c>true</c> if this instance can search the specified o; otherwise, <c>false</c>.
        /// </returns>
        bool CanSearch(object o)
        {
            // Whitespace-only text counts as empty, so searching stays disabled until real text is
            // entered.
            return !string.IsNullOrWhiteSpace(_searchText);
        }
        #endregion
    }
}
