/*
 * Checks the AddSnippetViewModel's fields each time the Validator base runs Validate. Each broken
 * rule records one message, keyed by the property the view binds to.
 */
using CodeStash.Addin.Validation.Rules;
using CodeStash.Addin.ViewModels;

namespace CodeStash.Addin
{
    /// <summary>
    /// A snippet needs a title, a description, a category and a language; a new group needs its
    /// name.
    /// </summary>
    public class AddSnippetViewModelValidator : Validator
    {
        private AddSnippetViewModel vm;
        public AddSnippetViewModelValidator(AddSnippetViewModel vm)
        {
            this.vm = vm;
            // GetErrors returns this for the whole view model while any property has an error.
            base.EntityError = "AddSnippetViewModel has errors";
        }

        protected override void ValidateOverride()
        {
            if (string.IsNullOrWhiteSpace(vm.Title)) ValidationFailure("Title", "You need to enter a Title");
            if (string.IsNullOrWhiteSpace(vm.Description)) ValidationFailure("Description", "You need to enter a Description");
            if (string.IsNullOrWhiteSpace(vm.Category)) ValidationFailure("Category", "You need to enter a Category");
            // A language with a LanguageId of 0 or below counts as none chosen.
            if (vm.SelectedLanguage == null || vm.SelectedLanguage.LanguageId <= 0) ValidationFailure("SelectedLanguage", "You need to select a Language");
            // The group name is needed only while AddGroup is set.
            if (vm.AddGroup && string.IsNullOrWhiteSpace(vm.NewGroup)) ValidationFailure("NewGroup", "You need to enter the new Group's name");
        }
    }
}
