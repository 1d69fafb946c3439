/*
 * An Entity Framework entity for one code category, mapped to table CodeCategory, with the
 * snippets whose CodeCategoryId points at it.
 */
using System.Collections.Generic;

namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class CodeCategory
    {
        public CodeCategory()
        {
        }

        public CodeCategory(string codeCategoryName)
        {
            CodeCategoryName = codeCategoryName;
        }

        public int CodeCategoryId { get; set; }
        public string CodeCategoryName { get; set; }
        public virtual ICollection<CodeSnippet> CodeSnippets { get; set; }
    }
}
