using System.Collections.Generic;
using CodeStash.Common.DataAccess.EntityFramework;

namespace CodeStash.Models.Snippet
{
    /// <summary>
    /// What the add and the edit forms post: a category by name (new or existing), an optional
    /// group by name, tags separated by ';' and the Id of a Visibility row.
    /// </summary>
    public interface ISnippetViewModel
    {
        string Title { get; set; }
        string Description { get; set; }
        string NewCodeCategoryName { get; set; }
        int CodeCategoryId { get; set; }
        string NewGroupingName { get; set; }
        int? GroupId { get; set; }
        int LanguageId { get; set; }
        string Tags { get; set; }
        int Visibility { get; set; }
        string ActualCode { get; set; }
        List<Language> LanguageList { get; set; }
        List<Visibility> VisibilityList { get; set; }
    }
}
