/*
 * The add-snippet form, with data-annotation validation on its required fields. The dropdown lists
 * are filled for display only.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CodeStash.Common.DataAccess.EntityFramework;

namespace CodeStash.Models.Snippet
{
    public class AddSnippetViewModel : ISnippetViewModel
    {
        [Required]
        public string Title { get; set; }

        [Required]
        public string Description { get; set; }

        /// <summary>
        /// Required even when an existing category is picked, because the category is chosen by
        /// name.
        /// </summary>
        [Required]
        [DisplayName("Category")]
        public string NewCodeCategoryName { get; set; }

        public int CodeCategoryId { get; set; }

        [DisplayName("Group")]
        public string NewGroupingName { get; set; }

        /// <summary>
        /// Null means no group was picked.
        /// </summary>
        public int? GroupId { get; set; }

        [DisplayName("Language")]
        public int LanguageId { get; set; }

        public string Tags { get; set; }

        /// <summary>
        /// The Id of a Visibility row.
        /// </summary>
        public int Visibility { get; set; }

        [Required]
        [DisplayName("Code")]
        public string ActualCode { get; set; }

        public List<Language> LanguageList { get; set; }

        public List<Visibility> VisibilityList { get; set; }
    }
}
