/*
 * Carries one code snippet over the REST API, both when a client sends one in JSONAddSnippetInput
 * and when the site returns one in add or search results. Each id travels beside its display name
 * (category, language and group), so a reader needs no extra lookups. The constructor copies its
 * fourteen arguments one to one.
 */
using System.Runtime.Serialization;
using CodeStash.Common.Enums;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONCodeSnippet
    {
        public JSONCodeSnippet(string actualCode, int codeCategoryId, string categoryName, int languageId, string language,
                               string tags, string description, string title, int? groupId, string groupName,
                               CodeSnippetVisibility visibility, int codeSnippetId, int rating, int totalRatings)
        {
            ActualCode = actualCode;
            CodeCategoryId = codeCategoryId;
            CategoryName = categoryName;
            LanguageId = languageId;
            Language = language;
            Tags = tags;
            Description = description;
            Title = title;
            // This is an int?, so a snippet can carry no group at all, matching the nullable
            // GroupId on the entity.
            GroupId = groupId;
            GroupName = groupName;
            // Set to Personal, TeamOnly or Public for a snippet's own visibility. SharedCommunity
            // is only a search scope.
            Visibility = visibility;
            CodeSnippetId = codeSnippetId;
            // Copied as given. On the entity, Rating is the sum of all votes and TotalRatings is
            // the number of votes.
            Rating = rating;
            TotalRatings = totalRatings;
        }

        [DataMember]
        public string ActualCode { get; set; }

        [DataMember]
        public int CodeCategoryId { get; set; }

        [DataMember]
        public string CategoryName { get; set; }

        [DataMember]
        public int LanguageId { get; set; }

        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Several tags are separated by ';'.
        /// </summary>
        [DataMember]
        public string Tags { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int? GroupId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public CodeSnippetVisibility Visibility { get; set; }

        [DataMember]
        public int CodeSnippetId { get; set; }

        [DataMember]
        public int Rating { get; set; }

        [DataMember]
        public int TotalRatings { get; set; }
    }
}
