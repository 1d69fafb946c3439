/*
 * View model for saving a snippet, created anew for each MEF import. Construction pulls the
 * language list from the registered data cache and the group list from the REST service. It then
 * defaults to choosing an existing group with public visibility. The form fields are properties
 * that raise change notifications. The save command is gated by CanSaveSnippet, which needs a
 * language with a positive id, a title, a description, and a group name when a new group is being
 * added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using CodeStash.Addin.Core;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Common.Enums;
using CodeStash.Common.DTOS;

namespace Microsoft.CodeStash_Addin
{
    [ExportViewModel("SnippetViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SaveSnippetViewModel : ViewModelBase
    {

        #region Data

        /// <summary>
        /// Wraps the fetched groups; Groups reads its View, which exists only once RetrieveGroups
        /// has run in the constructor.
        /// </summary>
        private CollectionViewSource groups;
        /// <summary>
        /// Built lazily on the first read of SaveSnippetCommand and reused after that.
        /// </summary>
        private ICommand saveSnippetCommand;

        private List<JSONLanguage> _Languages;

        private bool _AddGroup;

        private bool _ChooseGroup;
        private string _Description;
        private JSONLanguage _Language;

        /// <summary>
        /// Holds the whole selected grouping object, not a numeric id.
        /// </summary>
        private JSONGrouping _GroupId;

        private string _Title;
        private CodeSnippetVisibility _Visibility;
        private string _Category;
        private string _NewGroup;
        private string _Tag;
        
        /// <summary>
        /// Set only by the importing constructor; it stays null when the parameterless constructor
        /// is used alone.
        /// </summary>
        public IUIVisualizerService uiVisualizer;
        
        #endregion

        #region Construction

        /// <summary>
        /// Runs before the importing constructor's body, so languages and groups are fetched before
        /// uiVisualizer is assigned. If the cache is missing, the resulting exception escapes
        /// construction.
        /// </summary>
        public SaveSnippetViewModel()
        {
            RetrieveLanguages();
            RetrieveGroups();

            // Assigned to the field directly, so no change notification is raised for this
            // default, unlike SnippetVisibility below, which goes through its setter.
            _ChooseGroup = true;

            SnippetVisibility = CodeSnippetVisibility.Public;
        }

        /// <summary>
        /// MEF uses this constructor, which chains to the parameterless one first.
        /// </summary>
        [ImportingConstructor]
        public SaveSnippetViewModel(IUIVisualizerService uiVisualizer)
            :this()
        {
            this.uiVisualizer = uiVisualizer;
        }

        #endregion

        #region Properties

        public ICommand SaveSnippetCommand
        {
            get
            {
                if (saveSnippetCommand == null)
                {
                    // CanSaveSnippet decides whether SaveSnippet may run; both receive the command
                    // parameter.
                    saveSnippetCommand = new SimpleCommand<object, object>(CanSaveSnippet, SaveSnippet);
                }
                return saveSnippetCommand;
            }
        }

        public List<JSONLanguage> Languages
        {
            get { return _Languages; }
            private set { _Languages = value; }
        }

        /// <summary>
        /// Returns the source's view rather than the list, so the view can track a current item and
        /// sort or filter without changing the underlying collection.
        /// </summary>
        public ICollectionView Groups
        {
            get
            {
                return groups.View;
            }
        }

        /// <summary>
        /// This setter and those below return early when the value is unchanged, so notifications
        /// fire only on real changes; strings compare by content.
        /// </summary>
        public CodeSnippetVisibility SnippetVisibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                if (_Visibility == value)
                    return;
                _Visibility = value;
                NotifyPropertyChanged("SnippetVisibility");
            }
        }

        public JSONLanguage SelectedLanguage
        {
            get
            {
                return _Language;
            }
            set
            {
                if (_Language == value)
                    return;
                _Language = value;
                NotifyPropertyChanged("SelectedLanguage");
            }
        }

        public JSONGrouping SelectedGroup
        {
            get
            {
                return _GroupId;
            }
            set
            {
                if (_GroupId == value)
                    return;
                _GroupId = value;
                NotifyPropertyChanged("SelectedGroup");
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (_Title == value)
                    return;
                _Title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public string Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                if (_Tag == value)
                    return;
                _Tag = value;
                NotifyPropertyChanged("Tag");
            }
        }

        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                if (_Category == value)
                    return;
                _Category = value;
                NotifyPropertyChanged("Category");
            }
        }

        public string NewGroup
        {
            get
            {
                return _NewGroup;
            }
            set
            {
                if (_NewGroup == value)
                    return;
                _NewGroup = value;
                NotifyPropertyChanged("NewGroup");
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description == value)
                    return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        public bool AddGroup
        {
            get
            {
                return _AddGroup;
            }
            set
            {
                if (_AddGroup == value)
                    return;
                _AddGroup = value;
                NotifyPropertyChanged("AddGroup");
            }
        }

        /// <summary>
        /// Only AddGroup affects CanSaveSnippet, and nothing here keeps AddGroup and ChooseGroup
        /// mutually exclusive.
        /// </summary>
        public bool ChooseGroup
        {
            get
            {
                return _ChooseGroup;
            }
            set
            {
                if (_ChooseGroup == value)
                    return;
                _ChooseGroup = value;
                NotifyPropertyChanged("ChooseGroup");
            }
        }

        #endregion

        /// <summary>
        /// A null result from the container is treated as an unregistered cache, and the exception
        /// thrown fails construction of the view model.
        /// </summary>
        void RetrieveLanguages()
        {
            IDataCache cache = ServiceContainer.Instance.Get<IDataCache>();
            if (cache == null)
                throw new ApplicationException("The cache service has not been registered.");

            Languages = cache.Languages;      
        }

        void RetrieveGroups()
        {
            IRestService service = ServiceContainer.Instance.Get<IRestService>();

            JSONGroupingResult result = service.RetrieveGroups();

            ObservableCollection<JSONGrouping> groupingList = null;

            // A null result falls back to an empty list, so Groups still has a view to show.
            if (result != null)
            {
                // Copies result.Grouping into an ObservableCollection, so later adds or removes
                // notify the bound view.
                groupingList = new ObservableCollection<JSONGrouping>(result.Grouping);
            }
            else {
                groupingList = new ObservableCollection<JSONGrouping>();
            }

            // A new CollectionViewSource replaces any earlier one, so Groups reflects the list
            // from the latest call.
            groups = new CollectionViewSource();
            groups.Source = groupingList; 
        }

        void SaveSnippet(object value)
        {
            IDocumentService docService = ServiceContainer.Instance.Get<IDocumentService>();

            // Reads the active document's selection as it is at the moment the command runs, not
            // when the dialog opened.
            string selectedText = docService.SelectedText;
        }

        /// <summary>
        /// Determines whether this instance [can save snippet] the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can save snippet] the specified value; otherwise, <c>false</c>.
        /// </returns>
        bool CanSaveSnippet(object value)
        {
           // A selected language whose LanguageId is 0 still fails here; ids must be at least 1.
           bool isValid = SelectedLanguage != null && SelectedLanguage.LanguageId > 0;
               
            // Whitespace-only text counts as missing; e.g. Title = "  " fails even though it is
            // not empty.
            isValid = isValid && !string.IsNullOrWhiteSpace(_Description) && !string.IsNullOrWhiteSpace(_Title);

            // A new group needs its name.
            isValid = isValid && !(AddGroup && string.IsNullOrWhiteSpace(NewGroup));
            return isValid;
        }
    }

}
