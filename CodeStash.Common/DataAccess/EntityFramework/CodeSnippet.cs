/*
 * The Entity Framework entity for one stored snippet, mapped to table CodeSnippet. Each
 * foreign-key id (category, group, language and visibility) sits beside its navigation property,
 * and CodeStashEntities ties each pair together. The snippet's tags hang off it through CodeTags.
 */
using System;
using System.Collections.Generic;

namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class CodeSnippet
    {
        public CodeSnippet()
        {
        }

        public CodeSnippet(string actualCode, int codeCategoryId, string description, string title, int? groupId, int languageId,
                           Guid aspNetMembershipUserId, Visibility visibility, int codeSnippetId, int rating, int totalRatings)
        {
            ActualCode = actualCode;
            CodeCategoryId = codeCategoryId;
            Description = description;
            Title = title;
            GroupId = groupId;
            LanguageId = languageId;
            AspNetMembershipUserId = aspNetMembershipUserId;
            // Sets the navigation and its key from one Visibility row so the two agree. A null
            // visibility throws here on visibility.Id.
            Visibility1 = visibility;
            Visibility = visibility.Id;
            CodeSnippetId = codeSnippetId;
            Rating = rating;
            TotalRatings = totalRatings;
        }

        public int CodeSnippetId { get; set; }
        public string ActualCode { get; set; }
        public int CodeCategoryId { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Nullable. Null leaves the snippet in no group, which makes the link to Grouping
        /// optional.
        /// </summary>
        public int? GroupId { get; set; }
        public int LanguageId { get; set; }
        public Guid AspNetMembershipUserId { get; set; }

        /// <summary>
        /// The Id of the snippet's Visibility row; Visibility1 is that row.
        /// </summary>
        public int Visibility { get; set; }

        /// <summary>
        /// The sum of every vote cast; TotalRatings is how many votes there were.
        /// </summary>
        public int Rating { get; set; }
        /// <summary>
        /// The average vote is Rating / TotalRatings. For example, votes of 4 and 5 give Rating 9
        /// and TotalRatings 2, an average of 4.5.
        /// </summary>
        public int TotalRatings { get; set; }

        public virtual CodeCategory CodeCategory { get; set; }
        public virtual Grouping Grouping { get; set; }
        public virtual Language Language { get; set; }
        public virtual Visibility Visibility1 { get; set; }
        public virtual ICollection<CodeTag> CodeTags { get; set; }
    }
}
