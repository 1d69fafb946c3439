using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Security.Principal;
using System.Text;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;

namespace CodeStash.Utils
{
    public static class CodeSnippetUtils
    {
        /// <summary>
        /// The most snippets one page shows.
        /// </summary>
        public const int MaxSnippetsToDisplay = 50;

        /// <summary>
        /// The highlighting style the user chose. This code stores no choice, so every user gets
        /// the site's default style (Content/Site.css).
        /// </summary>
        public static string GetUsersSavedHighlightingCSS(IIdentity identity)
        {
            return "highlight-default";
        }

        public static string ReadContentFromWebUrl(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// The first of the 'take' snippets that match, up to MaxSnippetsToDisplay; truncated says
        /// whether some were left out.
        /// </summary>
        public static List<CodeSnippet> TakeAsManySnippetsAsWeCan(ref bool truncated, IRepository<CodeSnippet> codeSnippetRepository, Expression<Func<CodeSnippet, bool>> predicate, int take)
        {
            truncated = take > MaxSnippetsToDisplay;
            return codeSnippetRepository.FindByExp(predicate).OrderBy(x => x.CodeSnippetId).Take(Math.Min(take, MaxSnippetsToDisplay)).ToList();
        }

        public static List<CodeSnippet> AddLanguageCategoryLookups(List<CodeSnippet> codeSnippets, IRepository<Language> languageRepository, IRepository<CodeCategory> categoryRepository)
        {
            foreach (var snippet in codeSnippets)
            {
                snippet.Language = languageRepository.FindBy(x => x.LanguageId == snippet.LanguageId).SingleOrDefault();
                snippet.CodeCategory = categoryRepository.FindBy(x => x.CodeCategoryId == snippet.CodeCategoryId).SingleOrDefault();
            }

            return codeSnippets;
        }
    }
}
