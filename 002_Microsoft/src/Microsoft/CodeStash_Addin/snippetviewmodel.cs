/*
 * A view model for a snippet-entry form. On construction it pulls the languages and groups from
 * the REST service held in ServiceContainer and exposes them as a collection and a collection
 * view. The form fields are properties that raise change notifications only when the value really
 * changes. A lazily built save command is enabled only while CanSaveSnippet accepts the current
 * fields.
 */
namespace Microsoft.CodeStash_Addin
{
    using CodeStash.Addin.Core.Interfaces;
    using CodeStash.Common.DTOS;
    using Cinch;
    using MEFedMVVM.ViewModelLocator;
    using Microsoft.CodeStash_Addin.Core;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows;
    using CodeStash.Common.Enums;

    /// <summary>
    /// Exported under this name for the MEFedMVVM locator; NonShared makes MEF create a new
    /// instance for each import, so each form gets its own field values and freshly fetched lists.
    /// </summary>
    [ExportViewModel("SnippetViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SnippetViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in the constructor through RetrieveGroups, which is what lets the Groups getter read
        /// its View without a null check.
        /// </summary>
        private CollectionViewSource _Groups;

        private JSONLanguage _SelectedLanguage;
        private JSONGrouping _SelectedGroup;
        private string _Title;
        private string _Tag;
        private string _Category;
        private string _NewGroup;
        private string _Description;
        private bool _AddGroup;
        private bool _ChooseGroup;

        private CodeSnippetVisibility _SnippetVisibility;

        private ICommand _SaveSnippetCommand;

        /// <summary>
        /// Both lists are fetched synchronously before the constructor returns; ChooseGroup is set
        /// through its field, so it starts true without raising a change notification.
        /// </summary>
        [ImportingConstructor]
        public SnippetViewModel(IUIVisualizerService uiVisualizer)
        {
            RetrieveLanguages();
            RetrieveGroups();
            _ChooseGroup = true;
            SnippetVisibility = CodeSnippetVisibility.Public;
            this.uiVisualizer = uiVisualizer;
        }       

        public ICommand SaveSnippetCommand
        {
            get
            {
                // Built on first read and then cached; the command asks CanSaveSnippet for its
                // enabled state and runs SaveSnippet when executed.
                if (_SaveSnippetCommand == null)
                {
                    _SaveSnippetCommand = new SimpleCommand<object, object>(CanSaveSnippet, SaveSnippet);
                }
                return _SaveSnippetCommand;
            }
        }

        public IUIVisualizerService uiVisualizer;

        public ObservableCollection<JSONLanguage> Languages
        {
            get;
            private set;
        }

        public ICollectionView Groups
        {
            get
            {
                return _Groups.View;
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
                // Each setter in this class returns early on an equal value, so bindings see no
                // notification for assignments that change nothing.
                if (_SnippetVisibility == value) return;
                _SnippetVisibility = value;
                NotifyPropertyChanged("SnippetVisibility");
            }
        }

        public JSONLanguage SelectedLanguage
        {
            get
            {
                return _SelectedLanguage;
            }
            set
            {
                if (_SelectedLanguage == value) return;
                _SelectedLanguage = value;
                NotifyPropertyChanged("SelectedLanguage");
            }
        }

        public JSONGrouping SelectedGroup
        {
            get
            {
                return _SelectedGroup;
            }
            set
            {
                if (_SelectedGroup == value) return;
                _SelectedGroup = value;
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
                if (_Title == value) return;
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
                if (_Tag == value) return;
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
                if (_Category == value) return;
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
                if (_NewGroup == value) return;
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
                if (_Description == value) return;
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
                if (_AddGroup == value) return;
                _AddGroup = value;
                NotifyPropertyChanged("AddGroup");
            }
        }

        public bool ChooseGroup
        {
            get
            {
                return _ChooseGroup;
            }
            set
            {
                if (_ChooseGroup == value) return;
                _ChooseGroup = value;
                NotifyPropertyChanged("ChooseGroup");
            }
        }

        private void RetrieveLanguages()
        {
            // IRestService must already be registered in ServiceContainer, since Get yields null
            // for an unknown type and the call below needs an instance.
            IRestService restService = ServiceContainer.Instance.Get<IRestService>();
            JSONLanguagesResult languages = restService.RetrieveLanguages();
            // A null result falls back to an empty collection, so Languages is not left null for
            // bindings.
            if (languages != null)
            {
                Languages = new ObservableCollection<JSONLanguage>(languages.Languages);
            }
            else
            {
                Languages = new ObservableCollection<JSONLanguage>();
            }
        }

        private void RetrieveGroups()
        {
            IRestService restService = ServiceContainer.Instance.Get<IRestService>();
            JSONGroupingResult groupingResult= restService.RetrieveGroups();
            ObservableCollection<JSONGrouping> groupings = null;
            if (groupingResult != null)
            {
                // The service's groups are copied into an observable collection, and a null result
                // gives an empty one, so the view always has a source.
                groupings = new ObservableCollection<JSONGrouping>(groupingResult.Grouping);
            }
            else
            {
                groupings = new ObservableCollection<JSONGrouping>();
            }

            // The CollectionViewSource lets Groups hand bindings its default ICollectionView,
            // which tracks the current item and can be sorted or filtered without changing the
            // list.
            _Groups = new CollectionViewSource();
            _Groups.Source = groupings;
        }

        private void SaveSnippet(object value)
        {
        }

        private bool CanSaveSnippet(object value)
        {            
            // Saving needs a selected language with a positive id plus a non-blank title and
            // description; for example, a language with id 0 or a title of only spaces disables
            // the command.
            bool valid = _SelectedLanguage != null && _SelectedLanguage.LanguageId > 0;
            valid = valid && !string.IsNullOrWhiteSpace(_Description) && !string.IsNullOrWhiteSpace(_Title);
            // A new group name is required only when AddGroup is set: AddGroup false with NewGroup
            // empty passes, while AddGroup true with NewGroup of spaces fails.
            valid = valid && !(AddGroup && string.IsNullOrWhiteSpace(NewGroup));
            return valid;
        }
    }
}
