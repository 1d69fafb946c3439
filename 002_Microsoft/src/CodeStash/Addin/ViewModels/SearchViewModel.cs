/*
 * Backs the snippet search view. The constructor loads the languages through IRestService, and the
 * view binds to the properties that hold the filters. SearchCommand and the page commands call
 * ShowPage, which sends the filters and a page number to IRestService.Search and swaps the result
 * list behind SearchResults. CurrentPageNumber and TotalPages are set only from a successful
 * answer, and they decide whether the Next and Previous commands are enabled. Each CanExecute
 * check of SearchCommand runs the validator again, so its errors stay current as the filters
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Addin.Exceptions;
using CodeStash.Addin.Resources;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;

namespace CodeStash.Addin.ViewModels
{
    /// <summary>
    /// With NonShared, MEF builds a new view model for each view that asks for SearchViewModel, so
    /// views do not share filters or results.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("SearchViewModel")]
    public class SearchViewModel : ViewModelBase
    {
        #region Data

        SearchType _searchType;
        string _searchText;
        private CodeSnippetVisibility _SnippetVisibility;
        private string _Tags;
        private int _CurrentPageNumber;
        private int _TotalPages;
        private JSONLanguage _SelectedLanguage;
        private bool _IncludeRating;
        private int _Rating;
        private JSONCodeSnippet _SelectedResult;

        /// <summary>
        /// ShowPage replaces its Source after every successful page, and the view binds to its View
        /// through SearchResults.
        /// </summary>
        private CollectionViewSource _searchResults;

        private SimpleCommand<object, object> searchCommand;
        public IUIVisualizerService uiVisualizer;
        readonly IRestService restService;
        readonly IStatusBarService statusBarService;
        readonly IMessageBoxService messageBoxService;
        #endregion

        #region Construction

        /// <summary>
        /// The only constructor. It loads the languages for the language filter.
        /// </summary>
        [ImportingConstructor]
        public SearchViewModel(IUIVisualizerService uiVisualizer, IRestService restService, IStatusBarService statusBarService, IMessageBoxService messageBoxService)
        {
            this.uiVisualizer = uiVisualizer;
            this.restService = restService;
            this.statusBarService = statusBarService;
            this.messageBoxService = messageBoxService;
            // Searches start with SharedCommunity visibility and on page 1 until the view changes
            // them.
            _SnippetVisibility = CodeSnippetVisibility.SharedCommunity;
            _CurrentPageNumber = 1;
            _searchResults = new CollectionViewSource { Source = new List<JSONCodeSnippet>() };
            Validator = new SearchViewModelValidator(this);
            // Any failure while reading the languages is rethrown as UnableToConnectException, so
            // the view model is not built without them. The finally block clears the status text
            // either way.
            try
            {
                statusBarService.SetText(Messages.GetLanguage);
                Languages = restService.RetrieveLanguages().Languages;
            }
            catch
            {
                throw new UnableToConnectException();
            }
            finally
            {
                statusBarService.Clear();
            }
            // Next is enabled only while a later page exists. After an empty search, TotalPages is
            // 0, so 1 < 0 is false and the command stays off.
            NextPageCommand = new SimpleCommand<object, object>(x => CurrentPageNumber < TotalPages, x => ShowPage(CurrentPageNumber + 1));
            // Previous is enabled from page 2 on.
            PreviousPageCommand = new SimpleCommand<object, object>(x => CurrentPageNumber > 1, x => ShowPage(CurrentPageNumber - 1));
            // Opens the dialog registered as SnippetPopup, with the selected snippet as its data.
            OpenSnippetCommand = new SimpleCommand<object, object>(x => SelectedResult != null, x => uiVisualizer.ShowDialog("SnippetPopup", SelectedResult));
            LanguageHyperlinkCommand = new SimpleCommand<object, object>(x => SelectedResult != null, SearchSelectedResultsLanguage);
        }

        #endregion

        #region Properties

        public SearchViewModelValidator Validator { get; private set; }
        public List<JSONLanguage> Languages { get; private set; }
        public ICommand NextPageCommand { get; private set; }
        public ICommand PreviousPageCommand { get; private set; }
        public ICommand OpenSnippetCommand { get; private set; }

        /// <summary>
        /// Fired by DataGridAttachProps when the language of a result is clicked: searches that
        /// language.
        /// </summary>
        public ICommand LanguageHyperlinkCommand { get; private set; }

        /// <summary>
        /// ShowPage reads this only for a Language search, where it sends the language's name as
        /// the search value.
        /// </summary>
        public JSONLanguage SelectedLanguage
        {
            get { return _SelectedLanguage; }
            set
            {
                // The equality checks in these setters skip the change notification when the value
                // is unchanged.
                if (_SelectedLanguage == value)
                    return;
                _SelectedLanguage = value;
                NotifyPropertyChanged("SelectedLanguage");
            }
        }

        public bool IncludeRating
        {
            get { return _IncludeRating; }
            set
            {
                if (_IncludeRating == value)
                    return;
                _IncludeRating = value;
                NotifyPropertyChanged("IncludeRating");
            }
        }

        /// <summary>
        /// With IncludeRating, only snippets rated at least this are found.
        /// </summary>
        public int Rating
        {
            get { return _Rating; }
            set
            {
                if (_Rating == value)
                    return;
                _Rating = value;
                NotifyPropertyChanged("Rating");
            }
        }

        public JSONCodeSnippet SelectedResult
        {
            get { return _SelectedResult; }
            set
            {
                if (_SelectedResult == value)
                    return;
                _SelectedResult = value;
                NotifyPropertyChanged("SelectedResult");
            }
        }

        public int TotalPages
        {
            get { return _TotalPages; }
            set
            {
                if (_TotalPages == value)
                    return;
                _TotalPages = value;
                NotifyPropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// Only ShowPage sets this, after the site answers without an error, so a failed page
        /// request leaves the old page number and results in place.
        /// </summary>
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

        public CodeSnippetVisibility SelectedVisibility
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
                NotifyPropertyChanged("SelectedVisibility");
            }
        }

        public SearchType SelectedSearchType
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
                NotifyPropertyChanged("SelectedSearchType");
            }
        }

        public string KeyWord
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
                NotifyPropertyChanged("KeyWord");
            }
        }

        /// <summary>
        /// The command is built once, on first read, so the view always binds the same instance.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (searchCommand == null)
                {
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

        /// <summary>
        /// A new search always starts from the first page.
        /// </summary>
        void Search(object o)
        {
            ShowPage(1);
        }

        /// <summary>
        /// Runs the search for one page of results: the key word, the selected language's name
        /// or the tags (separated by ';') by the search type.
        /// </summary>
        void ShowPage(int pageNumber)
        {
            try
            {
                statusBarService.SetText(Messages.Search);
                // For a tag search, the raw Tags string is sent as the search value and is also
                // split into the tags array.
                var searchValue = SelectedSearchType == SearchType.Language ? SelectedLanguage.Language : SelectedSearchType == SearchType.Tag ? Tags : KeyWord;
                // Empty entries are dropped, so "a;;b;" gives ["a", "b"].
                var tags = SelectedSearchType == SearchType.Tag ? Tags.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                var result = restService.Search(searchValue, SelectedSearchType, SelectedVisibility, tags, pageNumber, IncludeRating, Rating);
                // An error reported by the site is shown, and the method returns before the page
                // or the results change.
                if (!string.IsNullOrWhiteSpace(result.ErrorMessage))
                {
                    messageBoxService.ShowError(Messages.SearchFailed + result.ErrorMessage);
                    return;
                }
                CurrentPageNumber = pageNumber;
                // This is ceiling division. For example, 3 matches with a page size of 2 give (3 +
                // 2 - 1) / 2 = 2 pages, and 0 matches give 0 pages.
                TotalPages = (result.TotalAmountOfSnippetsThatMatchedSearch + restService.PageSize - 1) / restService.PageSize;
                // Replacing Source gives the CollectionViewSource a new View, so SearchResults is
                // announced as changed and the bindings read it again.
                _searchResults.Source = result.PagedMatchedSnippets;
                NotifyPropertyChanged("SearchResults");
            }
            catch (Exception e)
            {
                // Any exception, such as a failed request, is shown with the same SearchFailed
                // prefix as an error from the site.
                messageBoxService.ShowError(Messages.SearchFailed + e.Message);
            }
            finally
            {
                // This runs on every path, including the early return above.
                statusBarService.Clear();
            }
        }

        /// <summary>
        /// Switches to a language search for the clicked result's language, found by LanguageId in
        /// the list loaded by the constructor, then searches from page 1.
        /// </summary>
        void SearchSelectedResultsLanguage(object o)
        {
            SelectedSearchType = SearchType.Language;
            SelectedLanguage = Languages.FirstOrDefault(x => x.LanguageId == SelectedResult.LanguageId);
            Search(o);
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
            // The validator asks for the filter of the search type and a visibility.
            return Validator.Validate();
        }
        #endregion
    }
}
