/*
 * The edit form: the add form plus the Id of the snippet being edited.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;

namespace CodeStash.Models.Snippet
{
    public class EditSnippetViewModel : AddSnippetViewModel
    {
        public int CodeSnippetId { get; set; }

        /// <summary>
        /// Fills the form from the snippet, whose category and group are already looked up.
        /// </summary>
        public void PopulateFromExistingSnippet(CodeSnippet snippet, List<CodeTag> tags)
        {
            CodeSnippetId = snippet.CodeSnippetId;
            Title = snippet.Title;
            Description = snippet.Description;
            ActualCode = snippet.ActualCode;
            CodeCategoryId = snippet.CodeCategoryId;
            // Null when the snippet's CodeCategory navigation is not loaded, in which case the
            // required Category field starts empty.
            NewCodeCategoryName = snippet.CodeCategory != null ? snippet.CodeCategory.CodeCategoryName : null;
            GroupId = snippet.GroupId;
            // Null for a snippet without a group, or with one that is not loaded.
            NewGroupingName = snippet.Grouping != null ? snippet.Grouping.Description : null;
            LanguageId = snippet.LanguageId;
            Visibility = snippet.Visibility;
            // Tags ["linq","sql"] become "linq;sql"; an empty list gives "".
            Tags = string.Join(";", tags.Select(x => x.Description));
        }
    }
}
