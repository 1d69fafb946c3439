/*
 * Validates search filters for a SearchViewModel. Only the filter that matches the chosen search
 * type is checked, and a visibility must always be chosen.
 */
using Cinch;
using CodeStash.Addin.Core;
using CodeStash.Addin.ViewModels;
using CodeStash.Addin.Validation.Rules;
using CodeStash.Common.Enums;

namespace CodeStash.Addin
{
    public class SearchViewModelValidator : Validator
    {
        private SearchViewModel vm;
        public SearchViewModelValidator(SearchViewModel vm)
        {
            this.vm = vm;
            // This message is reported for the whole entity when any field fails.
            base.EntityError = "SearchViewModel has errors";
        }

        private void ValidateKeyWord()
        {
            if (string.IsNullOrEmpty(vm.KeyWord)) ValidationFailure("KeyWord", "You need to select a KeyWord filter");
        }

        private void ValidateLanguage()
        {
            if (vm.SelectedLanguage == null) ValidationFailure("SelectedLanguage", "You need to select a Language filter");
        }

        private void ValidateTags()
        {
            if (string.IsNullOrEmpty(vm.Tags)) ValidationFailure("Tags", "You need to select a Tags filter");
        }

        /// <summary>
        /// For example, a Language search with no language selected and visibility UNSPECIFIED
        /// records two failures, and the keyword and tags are not checked at all.
        /// </summary>
        protected override void ValidateOverride()
        {
            if (vm.SelectedSearchType == SearchType.Text) ValidateKeyWord();
            if (vm.SelectedSearchType == SearchType.Language) ValidateLanguage();
            if (vm.SelectedSearchType == SearchType.Tag) ValidateTags();
            if (vm.SelectedVisibility == CodeSnippetVisibility.UNSPECIFIED) ValidationFailure("SelectedVisibility", "You need to select a Visibility filter");

        }
    }
}
