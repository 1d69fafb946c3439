/*
 * Serves JSON over POST. Each action passes its raw "input" form field and a lambda to Answer.
 * Answer deserializes the input, validates the caller's credentials through the membership
 * service, runs the lambda to fill a typed result, and serializes that result back. Any exception
 * along the way is logged and returned as ErrorMessage. The constructor enrols the repositories in
 * the request's shared unit of work, so that AddSnippet's adds are saved by unitOfWork.Commit and
 * later queries run against the same context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Common.DataAccess.UnitOfWork;
using CodeStash.Common.DTOS;
using CodeStash.Common.Encryption;
using CodeStash.Common.Enums;
using CodeStash.Services;
using CodeStash.Utils;

namespace CodeStash.Controllers
{
    /// <summary>
    /// The REST API of the add-in and the REST client: each action takes the JSON of its input in
    /// the form field "input", signs the caller in with the credentials it holds, and answers JSON
    /// that carries ErrorMessage instead of data when the sign-in, the input or the work fails.
    /// Request validation is off for every action: the JSON may hold code, or a password, with '<' in it.
    /// </summary>
    [ValidateInput(false)]
    public class RestController : Controller
    {
        private readonly ILoggerService loggerService;
        private readonly IMembershipService membershipService;
        private readonly IRepository<Language> languageRepository;
        private readonly IRepository<Visibility> visibilityRepository;
        private readonly IRepository<CodeCategory> categoryRepository;
        private readonly IRepository<Grouping> groupingRepository;
        private readonly IRepository<CodeSnippet> codeSnippetRepository;
        private readonly IRepository<CodeTag> codeTagRepository;
        /// <summary>
        /// Used only by Search, which hands it to SearchUtils.FilterByVisibility along with the
        /// unit of work.
        /// </summary>
        private readonly IRepository<CreatedTeam> createdTeamRepository;
        /// <summary>
        /// The same CodeStashEntities the factory stored for this request. The factory disposes it
        /// on release, so nothing here keeps it past the request.
        /// </summary>
        private readonly IUnitOfWork unitOfWork;

        public RestController(ILoggerService loggerService,
                              IMembershipService membershipService,
                              IRepository<Language> languageRepository,
                              IRepository<Visibility> visibilityRepository,
                              IRepository<CodeCategory> categoryRepository,
                              IRepository<Grouping> groupingRepository,
                              IRepository<CodeSnippet> codeSnippetRepository,
                              IRepository<CodeTag> codeTagRepository,
                              IRepository<CreatedTeam> createdTeamRepository,
                              IUnitOfWork unitOfWork)
        {
            this.loggerService = loggerService;
            this.membershipService = membershipService;
            this.languageRepository = languageRepository;
            this.visibilityRepository = visibilityRepository;
            this.categoryRepository = categoryRepository;
            this.groupingRepository = groupingRepository;
            this.codeSnippetRepository = codeSnippetRepository;
            this.codeTagRepository = codeTagRepository;
            this.createdTeamRepository = createdTeamRepository;
            this.unitOfWork = unitOfWork;
            // Enrolling ties each repository to the shared unit of work, so one Commit covers adds
            // made through any of them.
            languageRepository.EnrolInUnitOfWork(unitOfWork);
            visibilityRepository.EnrolInUnitOfWork(unitOfWork);
            categoryRepository.EnrolInUnitOfWork(unitOfWork);
            groupingRepository.EnrolInUnitOfWork(unitOfWork);
            codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
            codeTagRepository.EnrolInUnitOfWork(unitOfWork);
        }

        [HttpPost]
        public ActionResult GetAllLanguages(string input)
        {
            // The input carries only credentials; the result lists every language as its Id and
            // its Language1 name.
            return Answer<JSONCredentialInput, JSONLanguagesResult>(input, (credentials, user, result) =>
                result.Languages = languageRepository.FindAll().Select(x => new JSONLanguage(x.LanguageId, x.Language1)).ToList());
        }

        [HttpPost]
        public ActionResult GetAllGroups(string input)
        {
            // Same shape as GetAllLanguages, listing every grouping by GroupId and Description.
            return Answer<JSONCredentialInput, JSONGroupingResult>(input, (credentials, user, result) =>
                result.Grouping = groupingRepository.FindAll().Select(x => new JSONGrouping(x.GroupId, x.Description)).ToList());
        }

        [HttpPost]
        public ActionResult AddSnippet(string input)
        {
            // Resolves or creates the category and group, then commits. It then adds the snippet
            // and commits, then adds the tags and commits. Each later step needs database Ids that
            // only exist after the commit before it.
            return Answer<JSONAddSnippetInput, JSONCodeSnippetAddSingleResult>(input, (addInput, user, result) =>
            {
                var json = addInput.CodeSnippet;
                // When the client sent HTML-encoded text, entities are decoded, so "&lt;T&gt;"
                // becomes "<T>"; null passes through unchanged.
                Func<string, string> text = x => addInput.IsHtmlEncoded && x != null ? HttpUtility.HtmlDecode(x) : x;
                // The blank check runs on the raw values, before decoding. The exception reaches
                // the client as ErrorMessage by way of Answer's catch.
                if (string.IsNullOrWhiteSpace(json.Title) || string.IsNullOrWhiteSpace(json.CategoryName) || string.IsNullOrWhiteSpace(json.ActualCode))
                {
                    throw new ArgumentException("A snippet needs a title, a category and its code");
                }

                var categoryName = text(json.CategoryName).Trim();
                // Both sides are trimmed, so " Sorting " and "Sorting" find the same row. When
                // nothing matches, a new category is added under the trimmed name.
                var category = categoryRepository.FindBy(x => x.CodeCategoryName.Trim() == categoryName).FirstOrDefault();
                if (category == null)
                {
                    category = new CodeCategory(categoryName);
                    categoryRepository.Add(category);
                }

                // A GroupId that finds no row is treated like an absent one. A non-blank GroupName
                // then adds a new Grouping. With neither present, the snippet has no group.
                var grouping = json.GroupId.HasValue ? groupingRepository.FindBy(x => x.GroupId == json.GroupId.Value).FirstOrDefault() : null;
                if (grouping == null && !string.IsNullOrWhiteSpace(json.GroupName))
                {
                    grouping = new Grouping(text(json.GroupName).Trim());
                    groupingRepository.Add(grouping);
                }

                // First throws when the LanguageId or Visibility Id has no row, and the client
                // then receives that message.
                var language = languageRepository.FindBy(x => x.LanguageId == json.LanguageId).First();
                var visibility = visibilityRepository.FindBy(x => x.Id == (int)json.Visibility).First();
                // This commit gives a newly added category or group its database Id, which the
                // snippet constructor reads on the next line.
                unitOfWork.Commit();

                // The owner is the signed-in user's ProviderUserKey, parsed as a Guid.
                var snippet = new CodeSnippet(text(json.ActualCode), category.CodeCategoryId, text(json.Description), text(json.Title),
                                              grouping != null ? grouping.GroupId : (int?)null, language.LanguageId,
                                              Guid.Parse(user.ProviderUserKey.ToString()), visibility, 0, 0, 0);
                codeSnippetRepository.Add(snippet);
                // After this commit, snippet.CodeSnippetId holds the new row's Id, which each tag
                // needs.
                unitOfWork.Commit();

                if (!string.IsNullOrEmpty(json.Tags))
                {
                    // Tags are split on ';', so "linq;sql" adds two CodeTags. ToJson joins them
                    // back with the same separator.
                    foreach (var tag in text(json.Tags).Split(';'))
                    {
                        codeTagRepository.Add(new CodeTag(tag, snippet.CodeSnippetId));
                    }
                    unitOfWork.Commit();
                }

                loggerService.Info(string.Format("Rest : AddSnippet added snippet {0} for {1}", snippet.CodeSnippetId, user.UserName));
                // ToJson re-reads the language, category, group and tags, so the client gets names
                // as well as Ids.
                result.CodeSnippet = ToJson(snippet);
            });
        }

        [HttpPost]
        public ActionResult Search(string input)
        {
            return Answer<JSONSearchInput, JSONPagesSearchResultCodeSnippet>(input, (search, user, result) =>
            {
                // Tags defaults to an empty array when the client sent none. The result is a pair:
                // the total match count, and the snippets of the requested page.
                var found = SearchUtils.FilterByVisibility(unitOfWork, createdTeamRepository, codeTagRepository, languageRepository, codeSnippetRepository,
                                                           search.SearchType, search.SearchValue, search.PageNo, search.PageSize, true,
                                                           search.Visibility, Guid.Parse(user.ProviderUserKey.ToString()), search.Tags ?? new string[0],
                                                           search.IncludeRating, search.Rating);
                // A null result is taken to mean the requested visibility could not be searched,
                // and it is reported as an error.
                if (found == null)
                {
                    throw new ArgumentException(string.Format("Cannot search with visibility {0}", search.Visibility));
                }

                result.TotalAmountOfSnippetsThatMatchedSearch = found.Item1;
                // Each snippet on the page is converted by ToJson, which costs a few lookups per
                // snippet.
                result.PagedMatchedSnippets = found.Item2.Select(ToJson).ToList();
            });
        }

        /// <summary>
        /// Reads the input, signs its caller in and lets work fill the result; a failure of any of
        /// them becomes the result's ErrorMessage.
        /// </summary>
        private ActionResult Answer<TInput, TResult>(string input, Action<TInput, MembershipUser, TResult> work)
            where TInput : JSONCredentialInput
            where TResult : JSONResultBase, new()
        {
            // The result is created before the try block, so a failed credential check can still
            // set ErrorMessage on it.
            var result = new TResult();
            try
            {
                var credentials = Read<TInput>(input);
                var user = SignIn(credentials);
                // Invalid credentials skip the work entirely and return only the message. This is
                // not an exception, so nothing is logged.
                if (user == null)
                {
                    result.ErrorMessage = "The e-mail address, password or token is not valid";
                }
                else
                {
                    work(credentials, user, result);
                }
            }
            catch (Exception e)
            {
                // Only the input type's name identifies the action in the log, for example
                // "JSONSearchInput".
                loggerService.Error(string.Format("Rest : {0} failed. Message :{1}, StackTrace: {2}", typeof(TInput).Name, e.Message, e.StackTrace));
                // The result is replaced rather than amended, so data that work filled in before
                // throwing is not sent with the error.
                result = new TResult { ErrorMessage = e.Message };
            }

            // DataContractJsonSerializer writes UTF-8 bytes. These are decoded to a string and
            // returned with the application/json content type.
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(TResult)).WriteObject(stream, result);
                return Content(Encoding.UTF8.GetString(stream.ToArray()), "application/json", Encoding.UTF8);
            }
        }

        private static T Read<T>(string input)
        {
            // A null or empty field throws here, and Answer turns that into ErrorMessage.
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentException("The form field 'input' is missing");
            }

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                // Malformed JSON, or JSON that does not fit T, throws from ReadObject and is
                // likewise caught by Answer.
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }

        private MembershipUser SignIn(JSONCredentialInput credentials)
        {
            // An empty Token means the caller signs in with a password; otherwise the token is
            // checked and Password is ignored. Both paths decrypt the e-mail address first.
            var email = Decrypt(credentials.EmailAddress);
            return string.IsNullOrEmpty(credentials.Token)
                ? membershipService.ValidateUserByEmail(email, Decrypt(credentials.Password))
                : membershipService.ValidateUserByToken(email, Decrypt(credentials.Token));
        }

        /// <summary>
        /// Clients encrypt the credentials when EncryptionEnabled is on, as the site's config says.
        /// </summary>
        private static string Decrypt(string value)
        {
            // Null or empty values are returned unchanged, and nothing is decrypted while
            // EncryptionEnabled is off.
            return EncryptionHelper.EncryptionEnabled && !string.IsNullOrEmpty(value) ? EncryptionHelper.GetDecryptedValue(value) : value;
        }

        private JSONCodeSnippet ToJson(CodeSnippet snippet)
        {
            // Single throws unless exactly one row matches, so a snippet whose language, category
            // or group row is missing makes the whole call fail.
            var language = languageRepository.FindByExp(x => x.LanguageId == snippet.LanguageId).Single();
            var category = categoryRepository.FindByExp(x => x.CodeCategoryId == snippet.CodeCategoryId).Single();
            var grouping = snippet.GroupId.HasValue ? groupingRepository.FindByExp(x => x.GroupId == snippet.GroupId.Value).Single() : null;
            var tags = codeTagRepository.FindByExp(x => x.MatchingSnippetId == snippet.CodeSnippetId).Select(x => x.Description);
            // The stored visibility int is cast to CodeSnippetVisibility. The tags go out as one
            // ';'-joined string, empty when the snippet has none.
            return new JSONCodeSnippet(snippet.ActualCode, snippet.CodeCategoryId, category.CodeCategoryName, snippet.LanguageId, language.Language1,
                                       string.Join(";", tags), snippet.Description, snippet.Title, snippet.GroupId,
                                       grouping != null ? grouping.Description : null, (CodeSnippetVisibility)snippet.Visibility,
                                       snippet.CodeSnippetId, snippet.Rating, snippet.TotalRatings);
        }
    }
}
