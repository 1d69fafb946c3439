/*
 * Drives the dialog that saves the editor's selected text as a snippet through a REST service.
 * Construction loads the language list and the group list from the service, showing progress on
 * the status bar. Any failure during loading becomes UnableToConnectException, so the view model
 * cannot be built without a connection. Most bound setters store the value, raise PropertyChanged
 * and rerun the validator, caching its verdict in isValid, which the save command reads to decide
 * whether it can run. Saving HTML-encodes the text fields, picks an existing or new group, calls
 * the service and closes the dialog only when no error message comes back.
 */
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Addin.Exceptions;
using CodeStash.Addin.Resources;
using CodeStash.Common.DTOS;
using CodeStash.Common.Enums;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using Microsoft.VisualStudio.PlatformUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows.Data;
using System.Windows.Input;
namespace CodeStash.Addin.ViewModels
{
    /// <summary>
    /// NonShared gives each import a fresh instance, so every opened dialog starts with default
    /// fields and freshly loaded lists; the export name registers it with the MEFedMVVM view model
    /// locator.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("AddSnippetViewModel")]
    public class AddSnippetViewModel : ViewModelBase
    {
        private CollectionViewSource groups;
        /// <summary>
        /// Starts empty rather than null, and it is the group name sent unless an existing group is
        /// chosen.
        /// </summary>
        private string newgroup = string.Empty;
        private bool addGroup;
        /// <summary>
        /// True by default, so the dialog opens in existing-group mode.
        /// </summary>
        private bool chooseGroup = true;
        private string description;
        private string title;
        private string category;
        private string tag;
        private JSONLanguage language;
        private JSONGrouping groupId;
        /// <summary>
        /// Snippets are public unless the user changes the visibility.
        /// </summary>
        private CodeSnippetVisibility codeSnippetVisibility = CodeSnippetVisibility.Public;
        readonly IViewAwareStatus viewAwareStatusService;
        readonly IMessageBoxService messageBoxService;
        readonly IUIVisualizerService uiVisualizer;
        readonly IDocumentService documentService;
        readonly IRestService restService;
        readonly IStatusBarService statusBarService;
        /// <summary>
        /// Each argument object is built once per type from a property expression and reused on
        /// every notification for that property.
        /// </summary>
        private static readonly PropertyChangedEventArgs snippetVisibilityArgs =
                ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.SnippetVisibility);
        private static readonly PropertyChangedEventArgs selectedLanguageArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.SelectedLanguage);
        private static readonly PropertyChangedEventArgs selectedGroupArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.SelectedGroup);
        private static readonly PropertyChangedEventArgs titleArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.Title);
        private static readonly PropertyChangedEventArgs tagArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.Tag);
        private static readonly PropertyChangedEventArgs categoryArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.Category);
        private static readonly PropertyChangedEventArgs newGroupArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.NewGroup);
        private static readonly PropertyChangedEventArgs descriptionArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.Description);
        private static readonly PropertyChangedEventArgs addGroupArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.AddGroup);
        private static readonly PropertyChangedEventArgs chooseGroupArgs =
            ObservableHelper.CreateArgs<AddSnippetViewModel>(x => x.ChooseGroup);
        /// <summary>
        /// Cached result of the last Validator.Validate call. Only validating setters refresh it,
        /// so it stays false, and the save command stays disabled, until one of them runs.
        /// </summary>
        bool isValid = false;
        [ImportingConstructor]
        public AddSnippetViewModel(
                   IViewAwareStatus viewAwareStatusService,
                   IMessageBoxService messageBoxService,
                   IUIVisualizerService uiVisualizer,
                   IDocumentService documentService,
                   IRestService restService,
                   IStatusBarService statusBarService)
        {
            this.viewAwareStatusService = viewAwareStatusService;
            this.messageBoxService = messageBoxService;
            this.uiVisualizer = uiVisualizer;
            this.documentService = documentService;
            this.restService = restService;
            this.statusBarService = statusBarService;
            // Both loads run before the validator exists. They only assign Languages and the
            // groups field, and neither of these revalidates, so no setter reaches a null
            // Validator.
            RetrieveLanguages();
            RetrieveGroups();
            // The can-execute lambda reads the cached flag instead of validating, so the command's
            // enabled state follows whatever the setters last computed.
            SaveSnippetCommand = new SimpleCommand<object, object>(x => isValid, ExecuteSaveSnippet);
            Validator = new AddSnippetViewModelValidator(this);
            // Runs after both loads, whose finally blocks clear the status bar, so the ready
            // message is what remains shown.
            statusBarService.SetText(Messages.Ready);
        }
        void RetrieveLanguages()
        {
            try
            {
                statusBarService.SetText(Messages.GetLanguage);
                JSONLanguagesResult json = restService.RetrieveLanguages();
                Languages = json.Languages;
            }
            catch
            {
                // Any failure, including a null result making json.Languages throw, is replaced by
                // UnableToConnectException, which propagates out of the constructor; the finally
                // still clears the status text.
                throw new UnableToConnectException();
            }
            finally
            {
                statusBarService.Clear();
            }
        }
        void RetrieveGroups()
        {
            try
            {
                statusBarService.SetText(Messages.GetGroup);
                JSONGroupingResult json = restService.RetrieveGroups();
                System.Collections.ObjectModel.ObservableCollection<JSONGrouping> collection;
                // A null result or a null list yields an empty collection, so the Groups view
                // exists and the list simply shows nothing.
                if (json != null && json.Grouping != null)
                {
                    collection = new System.Collections.ObjectModel.ObservableCollection<JSONGrouping>(json.Grouping);
                }
                else
                {
                    collection = new System.Collections.ObjectModel.ObservableCollection<JSONGrouping>();
                }
                // Groups reads View from this source, so it depends on this method having run in
                // the constructor.
                groups = new CollectionViewSource();
                groups.Source = collection;
            }
            catch
            {
                throw new UnableToConnectException();
            }
            finally
            {
                statusBarService.Clear();
            }
        }
        public ICommand SaveSnippetCommand { get; private set; }
        public AddSnippetViewModelValidator Validator { get; private set; }
        public List<JSONLanguage> Languages { get; private set; }
        public ICollectionView Groups
        {
            get
            {
                return groups.View;
            }
        }
        public CodeSnippetVisibility SnippetVisibility
        {
            get { return codeSnippetVisibility; }
            set
            {
                // Equal values return early with no notification; unlike most setters here, this
                // one does not revalidate.
                if (codeSnippetVisibility == value) return;
                codeSnippetVisibility = value;
                NotifyPropertyChanged(snippetVisibilityArgs);
            }
        }
        public JSONLanguage SelectedLanguage
        {
            get { return language; }
            set
            {
                if (this.language == value) return;
                language = value;
                NotifyPropertyChanged(selectedLanguageArgs);
                // Revalidating after the notification keeps isValid in step with the new value,
                // and the command's enabled state is read from it.
                isValid = Validator.Validate();
            }
        }
        public JSONGrouping SelectedGroup
        {
            get { return groupId; }
            set
            {
                if (groupId == value) return;
                groupId = value;
                NotifyPropertyChanged(selectedGroupArgs);
                isValid = Validator.Validate();
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                if (title == value) return;
                title = value;
                NotifyPropertyChanged(titleArgs);
                isValid = Validator.Validate();
            }
        }
        public string Tag
        {
            get { return tag; }
            set
            {
                // Tag changes do not rerun validation, so they leave isValid and the save
                // command's state unchanged.
                if (tag == value) return;
                tag = value;
                NotifyPropertyChanged(tagArgs);
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                if (category == value) return;
                category = value;
                NotifyPropertyChanged(categoryArgs);
                isValid = Validator.Validate();
            }
        }
        public string NewGroup
        {
            get
            {
                return newgroup;
            }
            set
            {
                if (newgroup == value) return;
                newgroup = value;
                NotifyPropertyChanged(newGroupArgs);
                isValid = Validator.Validate();
            }
        }
        public string Description
        {
            get { return description; }
            set
            {
                if (description == value) return;
                description = value;
                NotifyPropertyChanged(descriptionArgs);
                isValid = Validator.Validate();
            }
        }
        public bool AddGroup
        {
            get { return addGroup; }
            set
            {
                if (addGroup == value) return;
                addGroup = value;
                NotifyPropertyChanged(addGroupArgs);
                isValid = Validator.Validate();
            }
        }
        public bool ChooseGroup
        {
            get { return chooseGroup; }
            set
            {
                // Like Tag, toggling this does not revalidate; at save time it decides whether
                // SelectedGroup or NewGroup is sent.
                if (chooseGroup == value) return;
                chooseGroup = value;
                NotifyPropertyChanged(chooseGroupArgs);
            }
        }
        void ExecuteSaveSnippet(object parameter)
        {
            try
            {
                statusBarService.SetText(Messages.Save);
                int? groupId = null;
                // For example, with ChooseGroup false and NewGroup "Utils", the call receives a
                // null id and "Utils".
                String group = Encode(NewGroup);
                // With "An existing group" chosen, the selected group's id and description are
                // sent. Otherwise the id stays null and the typed name is used.
                if (ChooseGroup && SelectedGroup != null)
                {
                    groupId = SelectedGroup.GroupId;
                    group = Encode(SelectedGroup.Description);
                }
                // The language id and name are passed unencoded, while the free-text fields are
                // HTML-encoded. SelectedLanguage must be set, or dereferencing it throws into the
                // catch below.
                JSONCodeSnippetAddSingleResult json = restService.AddCodeSnippet(
                    Encode(documentService.SelectedText),
                    Encode(Category),
                    SelectedLanguage.LanguageId,
                    SelectedLanguage.Language,
                    Encode(Tag),
                    Encode(Description),
                    Encode(Title),
                    groupId,
                    group,
                    SnippetVisibility);
                // A service-reported error keeps the dialog open so the user can edit and retry;
                // only a null, empty or whitespace message counts as success.
                if (!string.IsNullOrWhiteSpace(json.ErrorMessage))
                {
                    messageBoxService.ShowError(json.ErrorMessage);
                    return;
                }
                ((DialogWindow)viewAwareStatusService.View).Close();
                statusBarService.SetText(Messages.Ready);
                messageBoxService.ShowInformation(Messages.SnippetSaved);
            }
            catch
            {
                // Any exception from encoding, the REST call or closing the view ends here with a
                // generic message, and the status bar keeps the save text.
                messageBoxService.ShowError(Messages.SnippetFailed);
            }
        }
        /// <summary>
        /// Applied to every user-supplied string before it goes to the service, so markup
        /// characters arrive as HTML entities.
        /// </summary>
        string Encode(string text)
        {
            // For example, "a<b" becomes "a&lt;b".
            return WebUtility.HtmlEncode(text);
        }
    }
}
