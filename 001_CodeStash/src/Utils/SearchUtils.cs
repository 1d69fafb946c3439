/*
 * Searches code snippets by free text, tag or language, restricted by visibility (the caller's own
 * snippets, the whole community, or snippets owned by members of the caller's teams) and
 * optionally by a minimum rating. FilterByVisibility builds a visibility-and-rating predicate and
 * hands it to ApplyFilter, which dispatches on search type to a text query, DoFilterForTags or
 * DoFilterForLanguage. Each path returns a tuple of the total match count and either one page of
 * full snippets or an unpaged list of slimmed copies. Every repository is enrolled in the shared
 * unit of work right before it is queried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Common.DataAccess.UnitOfWork;
using CodeStash.Common.Enums;

namespace CodeStash.Utils
{
    public static class SearchUtils
    {
        /// <summary>
        /// Returns null when visibility or searchType matches none of the handled cases. Item1 is
        /// the count of all matches before paging and Item2 is the page or slimmed list, so a
        /// caller can compute page totals from Item1.
        /// </summary>
        public static Tuple<int, List<CodeSnippet>> FilterByVisibility(IUnitOfWork unitOfWork, IRepository<CreatedTeam> createdTeamRepository, IRepository<CodeTag> codeTagRepository, IRepository<Language> languageRepository, IRepository<CodeSnippet> codeSnippetRepository, SearchType searchType, string searchValue, int pageNo, int pageSize, bool takePagingIntoAccount, CodeSnippetVisibility visibility, Guid userId, string[] tags, bool includeRating, int rating)
        {
            // Lower-casing here pairs with the ToLower calls in the predicates so text matching
            // ignores case; for Text searches searchValue must be non-null, since string.Contains
            // throws on a null argument.
            searchValue = searchValue != null ? searchValue.ToLower() : null;
            // Built up front for every visibility, though only the TeamOnly predicates read it;
            // the lambdas below capture this list.
            var teamUserIds = GetListOfUserIdsInSameTeamAsCurrentUser(unitOfWork, createdTeamRepository, userId);

            Tuple<int, List<CodeSnippet>> returnValue = null;

            switch (visibility)
            {
                case CodeSnippetVisibility.Personal:
                    switch (searchType)
                    {
                        case SearchType.Text:
                            // With includeRating set, a snippet is kept only when its Rating is
                            // not below the requested rating, in addition to the text match and
                            // ownership test.
                            Func<CodeSnippet, bool> personalTextSearch = !includeRating ? (Func<CodeSnippet, bool>)(x => (x.Description.ToLower().Contains(searchValue) || x.Title.ToLower().Contains(searchValue) || x.ActualCode.ToLower().Contains(searchValue)) && x.AspNetMembershipUserId == userId) : (x => (x.Description.ToLower().Contains(searchValue) || x.Title.ToLower().Contains(searchValue) || x.ActualCode.ToLower().Contains(searchValue)) && x.AspNetMembershipUserId == userId && !(x.Rating < rating));
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, personalTextSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                        case SearchType.Tag:
                        case SearchType.Language:
                            // Tag and language matching happens later inside DoFilterForTags or
                            // DoFilterForLanguage, so this predicate only limits ownership and
                            // rating.
                            Func<CodeSnippet, bool> personalTagLangSearch = !includeRating ? (Func<CodeSnippet, bool>)(x => x.AspNetMembershipUserId == userId) : (x => x.AspNetMembershipUserId == userId && !(x.Rating < rating));
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, personalTagLangSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                    }
                    break;
                case CodeSnippetVisibility.SharedCommunity:
                    switch (searchType)
                    {
                        case SearchType.Text:
                            // The unrated branch's !(!a && !b) || c reduces to a || b || c, the
                            // same text test as the rated branch, just without the rating
                            // condition.
                            Func<CodeSnippet, bool> communityTextSearch = !includeRating ? (Func<CodeSnippet, bool>)(x => !(!x.Description.ToLower().Contains(searchValue) && !x.Title.ToLower().Contains(searchValue)) || x.ActualCode.ToLower().Contains(searchValue)) : (x => (x.Description.ToLower().Contains(searchValue) || x.Title.ToLower().Contains(searchValue) || x.ActualCode.ToLower().Contains(searchValue)) && !(x.Rating < rating));
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, communityTextSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                        case SearchType.Tag:
                        case SearchType.Language:
                            // A null predicate here means no extra filtering; both DoFilter
                            // helpers check for null and skip the Where call, whereas the Text
                            // path in ApplyFilter would pass it straight to FindBy.
                            Func<CodeSnippet, bool> communityTagLangSearch = !includeRating ? null : (Func<CodeSnippet, bool>)(x => x.Rating >= rating);
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, communityTagLangSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                    }
                    break;
                case CodeSnippetVisibility.TeamOnly:
                    switch (searchType)
                    {
                        case SearchType.Text:
                            // Ownership is satisfied when the snippet's owner is anywhere in
                            // teamUserIds, which also holds the caller whenever the caller belongs
                            // to at least one team.
                            Func<CodeSnippet, bool> teamOnlyTextSearch = !includeRating ? (Func<CodeSnippet, bool>)(x => (x.Description.ToLower().Contains(searchValue) || x.Title.ToLower().Contains(searchValue) || x.ActualCode.ToLower().Contains(searchValue)) && teamUserIds.Contains(x.AspNetMembershipUserId)) : (x => (x.Description.ToLower().Contains(searchValue) || x.Title.ToLower().Contains(searchValue) || x.ActualCode.ToLower().Contains(searchValue)) && teamUserIds.Contains(x.AspNetMembershipUserId) && !(x.Rating < rating));
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, teamOnlyTextSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                        case SearchType.Tag:
                        case SearchType.Language:
                            Func<CodeSnippet, bool> teamOnlyTagLangSearch = !includeRating ? (Func<CodeSnippet, bool>)(x => teamUserIds.Contains(x.AspNetMembershipUserId)) : (x => teamUserIds.Contains(x.AspNetMembershipUserId) && !(x.Rating < rating));
                            returnValue = ApplyFilter(unitOfWork, codeTagRepository, languageRepository, codeSnippetRepository, teamOnlyTagLangSearch, searchType, pageNo, pageSize, takePagingIntoAccount, userId, tags, searchValue);
                            break;
                    }
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the distinct user ids of everyone who shares at least one team with userId,
        /// including userId itself when it has any team record; an empty list when the user is in
        /// no team.
        /// </summary>
        private static List<Guid> GetListOfUserIdsInSameTeamAsCurrentUser(IUnitOfWork unitOfWork, IRepository<CreatedTeam> teamRepo, Guid userId)
        {
            teamRepo.EnrolInUnitOfWork(unitOfWork);
            var currentUserTeams = teamRepo.FindBy(x => x.AspMembershipUserId == userId);
            var teamUserIds = new List<Guid>();

            foreach (var userTeam in currentUserTeams)
            {
                // list of all user's in same team
                foreach (var x in teamRepo.FindBy(x => x.TeamId == userTeam.TeamId))
                {
                    // Users in several of the caller's teams would otherwise be added more than
                    // once.
                    if (!teamUserIds.Contains(x.AspMembershipUserId))
                        teamUserIds.Add(x.AspMembershipUserId);
                }
            }

            return teamUserIds;
        }

        private static Tuple<int, List<CodeSnippet>> ApplyFilter(IUnitOfWork unitOfWork, IRepository<CodeTag> codeTagRepository, IRepository<Language> languageRepository, IRepository<CodeSnippet> codeSnippetRepository, Func<CodeSnippet, bool> predicate, SearchType searchType, int pageNo, int pageSize, bool takePagingIntoAccount, Guid userId, string[] tags, string searchValue)
        {
            // Lower-casing again keeps language lookups case-insensitive even if ApplyFilter gains
            // other callers.
            searchValue = searchValue != null ? searchValue.ToLower() : null;
            Tuple<int, List<CodeSnippet>> returnValue = null;

            switch (searchType)
            {
                case SearchType.Text:
                    codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                    // The count and the page come from separate FindBy calls with the same
                    // predicate, so the total ignores paging.
                    var filteredTotal = codeSnippetRepository.FindBy(predicate).Count();
                    // Paging is 1-based: pageNo 3 with pageSize 10 skips 20 and takes 10; the
                    // paged branch returns full snippets while the unpaged branch returns only id,
                    // title and description.
                    var filteredValues = takePagingIntoAccount ? codeSnippetRepository.FindBy(predicate).Skip((pageNo - 1) * pageSize).Take(pageSize).ToList() : codeSnippetRepository.FindBy(predicate).Select(FetchSlimmedDownCodeSnippetForSearch).ToList();
                    returnValue = new Tuple<int, List<CodeSnippet>>(filteredTotal, filteredValues);
                    break;
                case SearchType.Tag:
                    returnValue = DoFilterForTags(unitOfWork, codeTagRepository, codeSnippetRepository, predicate, pageNo, pageSize, takePagingIntoAccount, tags);
                    break;
                case SearchType.Language:
                    returnValue = DoFilterForLanguage(unitOfWork, languageRepository, codeSnippetRepository, predicate, pageNo, pageSize, takePagingIntoAccount, searchValue);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Yields a zero count and an empty list when tags is empty.
        /// </summary>
        private static Tuple<int, List<CodeSnippet>> DoFilterForTags(IUnitOfWork unitOfWork, IRepository<CodeTag> codeTagRepository, IRepository<CodeSnippet> codeSnippetRepository, Func<CodeSnippet, bool> predicate, int pageNo, int pageSize, bool takePagingIntoAccount, string[] tags)
        {
            var filteredValues = new List<CodeSnippet>();
            var totalCount = 0;

            if (tags.Any())
            {
                // Ids accumulate across tags and are never cleared, so each pass queries snippets
                // matching any tag seen so far; the values left after the last tag are what is
                // returned, giving an OR over all tags.
                var codeSnippetsIds = new List<int>();
                foreach (var tag in tags)
                {
                    codeTagRepository.EnrolInUnitOfWork(unitOfWork);
                    // A tag matches by case-insensitive substring, so a tag such as "net" also
                    // matches tag descriptions that merely contain it.
                    var snippetIdsForTag = codeTagRepository.FindBy(x => x.Description.ToLower().Contains(tag.ToLower())).Select(x => x.MatchingSnippetId);

                    foreach (var snippetIdForTag in snippetIdsForTag)
                    {
                        // The same snippet id may be added more than once; Contains in the next
                        // query makes duplicates harmless.
                        codeSnippetsIds.Add(snippetIdForTag);
                    }

                    codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                    var firstQuery = codeSnippetRepository.FindBy(x => codeSnippetsIds.Contains(x.CodeSnippetId));

                    if (predicate == null)
                    {
                        totalCount = firstQuery.Count();
                        filteredValues = takePagingIntoAccount ? firstQuery.Skip((pageNo - 1) * pageSize).Take(pageSize).ToList() : firstQuery.Select(FetchSlimmedDownCodeSnippetForSearch).ToList();
                    }
                    else
                    {
                        totalCount = firstQuery.Where(predicate).Count();
                        filteredValues = takePagingIntoAccount ? firstQuery.Where(predicate).Skip((pageNo - 1) * pageSize).Take(pageSize).ToList() : firstQuery.Where(predicate).Select(FetchSlimmedDownCodeSnippetForSearch).ToList();
                    }
                }
            }

            return new Tuple<int, List<CodeSnippet>>(totalCount, filteredValues);
        }

        /// <summary>
        /// Builds a light copy holding only id, description and title for unpaged result lists,
        /// leaving out fields such as the code text.
        /// </summary>
        private static CodeSnippet FetchSlimmedDownCodeSnippetForSearch(CodeSnippet fullSnippet)
        {
            return new CodeSnippet { CodeSnippetId = fullSnippet.CodeSnippetId, Description = fullSnippet.Description, Title = fullSnippet.Title };
        }

        /// <summary>
        /// Yields a zero count and an empty list when searchValue is null or empty.
        /// </summary>
        private static Tuple<int, List<CodeSnippet>> DoFilterForLanguage(IUnitOfWork unitOfWork, IRepository<Language> languageRepository, IRepository<CodeSnippet> codeSnippetRepository, Func<CodeSnippet, bool> predicate, int pageNo, int pageSize, bool takePagingIntoAccount, string searchValue)
        {
            var filteredValues = new List<CodeSnippet>();
            var totalCount = 0;

            if (!string.IsNullOrEmpty(searchValue))
            {
                var codeSnippetsIds = new List<int>();
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                // Only the first language whose name contains the search text is used; with no
                // match, FirstOrDefault gives the default id value, and the snippet query runs
                // against that.
                var languageId = languageRepository.FindBy(x => x.Language1.ToLower().Contains(searchValue.ToLower())).Select(x => x.LanguageId).FirstOrDefault();
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                var firstQuery = codeSnippetRepository.FindBy(x => x.LanguageId == languageId);

                if (predicate == null)
                {
                    totalCount = firstQuery.Count();
                    filteredValues = takePagingIntoAccount ? firstQuery.Skip((pageNo - 1) * pageSize).Take(pageSize).ToList() : firstQuery.Select(FetchSlimmedDownCodeSnippetForSearch).ToList();
                }
                else
                {
                    // As in the tag path, the rating and visibility predicate is applied on top of
                    // the language filter, and the count is taken before paging.
                    totalCount = firstQuery.Where(predicate).Count();
                    filteredValues = takePagingIntoAccount ? firstQuery.Where(predicate).Skip((pageNo - 1) * pageSize).Take(pageSize).ToList() : firstQuery.Where(predicate).Select(FetchSlimmedDownCodeSnippetForSearch).ToList();
                }
            }

            return new Tuple<int, List<CodeSnippet>>(totalCount, filteredValues);
        }
    }
}
