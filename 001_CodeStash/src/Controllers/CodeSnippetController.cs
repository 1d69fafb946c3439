/*
 * Serves the snippet pages of an ASP.NET MVC site. It loads code from a web address, adds and
 * edits snippets with their category, grouping and tags, and browses snippets by group or by
 * category. It also deletes snippets, looks up categories and groupings by partial name, and
 * records star ratings. The actions work through repositories that share one injected unit of
 * work: each action enrols the repositories it needs, queries or changes them, and calls Commit to
 * persist changes. Add and Edit both go through AddOrUpdateSnippet, and the browse actions build a
 * per-snippet ownership lookup before wrapping snippets for the shared DisplaySnippets view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using CodeStash.Common.DataAccess.EntityFramework;
using System.Web.Security;
using System.Text;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Filters;
using CodeStash.Models;
using CodeStash.Models.Snippet;
using CodeStash.Utils;
using System.Web;
using CodeStash.Common.DataAccess.UnitOfWork;
using CodeStash.Services;
using CodeStash.Common.Enums;

namespace CodeStash.Controllers
{
    public partial class CodeSnippetController : BaseTagCloudEnabledController
    {
        /// <summary>
        /// loggerService records each request and failure; membershipService turns the logged-in
        /// user's name into a provider user key, which is compared with a snippet's
        /// AspNetMembershipUserId to decide ownership.
        /// </summary>
        private readonly ILoggerService loggerService;
        private readonly IMembershipService membershipService;

        /// <summary>
        /// These repositories are all tied to the single unitOfWork below: an action calls
        /// EnrolInUnitOfWork on each one it uses before querying, and a later unitOfWork.Commit
        /// persists the adds, removes and edits made through any of them together.
        /// </summary>
        IRepository<Language> languageRepository;
        IRepository<Visibility> visibilityRepository;
        IRepository<CodeCategory> categoryRepository;
        IRepository<Grouping> groupingRepository;
        IRepository<CodeSnippet> codeSnippetRepository;
        IRepository<CodeTag> codeTagRepository;
        IRepository<CreatedTeam> createdTeamRepository;
        IUnitOfWork unitOfWork;

        public CodeSnippetController(ILoggerService loggerService,
                                     IMembershipService membershipService,
                                     ITagCloudService tagCloudService,
                                     IRepository<Language> languageRepository,
                                     IRepository<Visibility> visibilityRepository,
                                     IRepository<CodeCategory> categoryRepository,
                                     IRepository<Grouping> groupingRepository,
                                     IRepository<CodeSnippet> codeSnippetRepository,
                                     IRepository<CodeTag> codeTagRepository,
                                     IUnitOfWork unitOfWork) : base(tagCloudService)
        {
            this.loggerService = loggerService;
            this.membershipService = membershipService;
            this.languageRepository = languageRepository;
            this.visibilityRepository = visibilityRepository;
            this.categoryRepository = categoryRepository;
            this.groupingRepository = groupingRepository;
            this.codeSnippetRepository = codeSnippetRepository;
            this.codeTagRepository = codeTagRepository;
            this.unitOfWork = unitOfWork;
        }

        /////////// OPEN CODE FROM WEB STUFF //////////////////////////////

        [HttpGet]
        [RenderTagCloud]
        [Authorize]
        public ActionResult OpenFromWeb()
        {
            // Builds an empty model holding the user's saved highlighting stylesheet and the
            // language list, so the form can offer a language before any code is fetched.
            loggerService.Info("Codesnippet : OpenFromWeb GET");

            var vm = new OpenFromWebViewModel();
            vm.HighlightingCSS = CodeSnippetUtils.GetUsersSavedHighlightingCSS(this.User.Identity);
            AddLanguagesToOpenFromWebVm(vm);

            return View(vm);
        }

        /// <summary>
        /// Ajax-only POST that fetches the text at vm.FileName and returns it in the
        /// OpenFromWebPartial partial view; the anti-forgery salt must match the one used when the
        /// form's token was rendered.
        /// </summary>
        [ValidateAntiForgeryToken(Salt = "OpenFromWeb")]
        [Authorize]
        [RenderTagCloud]
        [HttpPost]
        [AjaxOnly]
        public ActionResult OpenFromWeb(OpenFromWebViewModel vm)
        {
            try
            {
                loggerService.Info(string.Format("Codesnippet : OpenFromWeb POST called with FileName {0}, Language {1} ", vm.FileName, vm.LanguageId));

                // A fresh model is returned rather than the posted one, so only the fetched code,
                // the chosen language and the lookup data go back to the client.
                var returnVm = new OpenFromWebViewModel();
                returnVm.HighlightingCSS = CodeSnippetUtils.GetUsersSavedHighlightingCSS(this.User.Identity);
                var actualCode = CodeSnippetUtils.ReadContentFromWebUrl(vm.FileName);
                returnVm.ActualCode = actualCode;
                AddLanguagesToOpenFromWebVm(returnVm);
                returnVm.LanguageId = vm.LanguageId;
                // CodeHasBeenParsed is true only when binding succeeded and the fetched text holds
                // something besides whitespace; a response of only blank lines gives false.
                returnVm.CodeHasBeenParsed = ModelState.IsValid && !string.IsNullOrWhiteSpace(returnVm.ActualCode);

                return PartialView("OpenFromWebPartial", returnVm);
            }
            catch (Exception e)
            {
                loggerService.Error(string.Format("Codesnippet : OpenFromWeb POST Exception has occurred\r\n\r\n{0}\r\n\r\n{1}", e.Message, e.StackTrace));
                // Any exception falls back to the same partial with the language list but no code,
                // no chosen language and CodeHasBeenParsed false, so the client still gets a
                // renderable response.
                var returnVm = new OpenFromWebViewModel();
                returnVm.HighlightingCSS = CodeSnippetUtils.GetUsersSavedHighlightingCSS(this.User.Identity);
                AddLanguagesToOpenFromWebVm(returnVm);
                returnVm.CodeHasBeenParsed = false;
                return PartialView("OpenFromWebPartial", returnVm);
            }
        }        


        /////////// ADD STUFF ///////////////////////////////////

        [Authorize]
        [HttpGet]
        [RenderTagCloud]
        public ActionResult Index()
        {
            loggerService.Info("Codesnippet : AddSnippet GET");

            var vm = new AddSnippetViewModel();
            RefreshAddModelStaticData(vm);
            // Preselects the visibility whose description equals the name of
            // CodeSnippetVisibility.Public; exactly one such row must exist, because none makes
            // .Id throw on null and several make SingleOrDefault throw.
            vm.Visibility = vm.VisibilityList.Where(x => x.VisibilityDescription == CodeSnippetVisibility.Public.ToString()).SingleOrDefault().Id;

            return View(vm);
        }

        /// <summary>
        /// Ajax POST that stores a new snippet; ValidateInput(false) turns off request validation
        /// for this action so ActualCode may hold markup-like text such as "&lt;T&gt;" without the
        /// request being rejected.
        /// </summary>
        [HttpPost]
        [Authorize]
        [AjaxOnly]
        [ValidateInput(false)]
        [ValidateAntiForgeryToken(Salt = "Add")]
        public ActionResult Add(AddSnippetViewModel vm)
        {
            // Builds a one-line summary of the posted values for the logs; ActualCode is cut to
            // its first 50 characters, so a 2,000 character snippet logs only its opening.
            var modelStateString = new StringBuilder();
            modelStateString.Append(string.Format("Title :{0}, ", vm.Title));
            modelStateString.Append(string.Format("Description :{0}, ", vm.Description));
            modelStateString.Append(string.Format("NewCodeCategoryName :{0}, ", vm.NewCodeCategoryName));
            modelStateString.Append(string.Format("CodeCategoryId :{0}, ", vm.CodeCategoryId));
            modelStateString.Append(string.Format("NewGroupingName :{0}, ", vm.NewGroupingName));
            modelStateString.Append(string.Format("GroupId :{0}, ", vm.GroupId));
            modelStateString.Append(string.Format("LanguageId :{0}, ", vm.LanguageId));
            modelStateString.Append(string.Format("Tags :{0}, ", vm.Tags));
            modelStateString.Append(string.Format("Visibility :{0}, ", vm.Visibility));
            modelStateString.Append(string.Format("ActualCode :{0}, ", vm.ActualCode != null ? new string(vm.ActualCode.Take(50).ToArray()) : ""));

            try
            {
                // On valid input AddOrUpdateSnippet with isEdit false creates the snippet and its
                // tags, and the new id goes into ViewData for the partial to use.
                if (ModelState.IsValid)
                {
                    loggerService.Info(string.Format("Codesnippet : Attempting to add snippet, where AddSnippetViewModel was constructed as follows:\r\n{0}", modelStateString.ToString()));

                    var codeSnippet = AddOrUpdateSnippet(vm, false);

                    ViewData["successfulAdd"] = true;
                    ViewData["addedSnippetId"] = codeSnippet.CodeSnippetId;
                    // The language and visibility lists are reloaded onto the posted model so the
                    // re-rendered dropdowns have their options.
                    RefreshAddModelStaticData(vm);
                    return PartialView("AddSnippetPartial", vm);
                }
                else
                {
                    // Joins every key in ModelState, one per line, for the error log; keys "Title"
                    // and "Tags" give "Title\r\nTags".
                    var errorKeys = ModelState.Keys.Aggregate((x, y) => string.Format("{0}\r\n{1}", x, y));

                    loggerService.Error(string.Format("Codesnippet : The AddSnippetViewModel model was invalid, where AddSnippetViewModel was constructed as follows:\r\n{0}\r\nError keys were\r\n{1}", modelStateString.ToString(), errorKeys));
                    ViewData["successfulAdd"] = false;
                    ViewData["addedSnippetId"] = 0;
                    RefreshAddModelStaticData(vm);
                    return PartialView("AddSnippetPartial", vm);
                }
            }
            catch (Exception e)
            {
                // Exceptions from AddOrUpdateSnippet, such as a posted language or visibility id
                // with no row, end here; successfulAdd is false and addedSnippetId is not set in
                // this path.
                loggerService.Error(string.Format("Codesnippet : Add POST, An error occurred. Message :{0}, StackTrace: {1}", e.Message, e.StackTrace));
                RefreshAddModelStaticData(vm);
                ViewData["successfulAdd"] = false;
                return PartialView("AddSnippetPartial", vm);
            }
        }


        /////////// EDIT STUFF ///////////////////////////////////

        [HttpGet]
        [Authorize]
        [RenderTagCloud]
        public ActionResult Edit(int codeSnippetId)
        {
            loggerService.Info(string.Format("Codesnippet : Edit called for Snippet Id : {0}", codeSnippetId));
            var vm = new EditSnippetViewModel();

            // All lookups for the form share the one unit of work, and Dispose is called on it
            // when the using block ends.
            using (unitOfWork)
            {
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                codeTagRepository.EnrolInUnitOfWork(unitOfWork);
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                groupingRepository.EnrolInUnitOfWork(unitOfWork);
                categoryRepository.EnrolInUnitOfWork(unitOfWork);

                // SingleOrDefault gives null for an unknown id and would throw if two rows shared
                // the id.
                var snippet = codeSnippetRepository.FindBy(x => x.CodeSnippetId == codeSnippetId).SingleOrDefault();

                RefreshAddModelStaticData(vm);
                // Public is set as a default here, before PopulateFromExistingSnippet copies in
                // the stored snippet's values.
                vm.Visibility = vm.VisibilityList.Where(x => x.VisibilityDescription == CodeSnippetVisibility.Public.ToString()).SingleOrDefault().Id;

                if (snippet != null)
                {
                    loggerService.Info("Codesnippet : Located snippet for editing");
                    // The snippet is put in a one-item list because
                    // AddLanguageCategoryAndGroupingLookups works on lists; it fills Language,
                    // CodeCategory and, when GroupId is positive, Grouping.
                    var snippetList = new List<CodeSnippet>();
                    snippetList.Add(snippet);
                    snippetList = AddLanguageCategoryAndGroupingLookups(snippetList, languageRepository, groupingRepository, categoryRepository);

                    // Tags are read separately by MatchingSnippetId, since each tag is a row
                    // pointing at a snippet id.
                    var tags = codeTagRepository.FindBy(x => x.MatchingSnippetId == snippet.CodeSnippetId).ToList();

                    vm.PopulateFromExistingSnippet(snippetList.First(), tags);
                }
                else
                {
                    // With no snippet found, the view still renders, holding only the lookup lists
                    // and the Public default.
                    loggerService.Error(string.Format("Codesnippet : Could not locate Snippet Id : {0}", codeSnippetId));
                }
            }

            return View("EditSnippet", vm);
        }

        /// <summary>
        /// Mirrors Add, but calls AddOrUpdateSnippet with isEdit true and reports through
        /// successfulEdit and editedSnippetId.
        /// </summary>
        [Authorize]
        [ValidateAntiForgeryToken(Salt = "Edit")]
        [HttpPost]
        [ValidateInput(false)]
        [AjaxOnly]
        public ActionResult Edit(EditSnippetViewModel vm)
        {
            var modelStateString = new StringBuilder();
            modelStateString.Append(string.Format("Title :{0}, ", vm.Title));
            modelStateString.Append(string.Format("Description :{0}, ", vm.Description));
            modelStateString.Append(string.Format("NewCodeCategoryName :{0}, ", vm.NewCodeCategoryName));
            modelStateString.Append(string.Format("CodeCategoryId :{0}, ", vm.CodeCategoryId));
            modelStateString.Append(string.Format("NewGroupingName :{0}, ", vm.NewGroupingName));
            modelStateString.Append(string.Format("GroupId :{0}, ", vm.GroupId));
            modelStateString.Append(string.Format("LanguageId :{0}, ", vm.LanguageId));
            modelStateString.Append(string.Format("Tags :{0}, ", vm.Tags));
            modelStateString.Append(string.Format("Visibility :{0}, ", vm.Visibility));
            modelStateString.Append(string.Format("ActualCode :{0}, ", vm.ActualCode != null ? new string(vm.ActualCode.Take(50).ToArray()) : ""));

            try
            {
                if (ModelState.IsValid)
                {
                    loggerService.Info(string.Format("Codesnippet : Attempting to Edit snippet, where EditSnippetViewModel was constructed as follows:\r\n{0}", modelStateString.ToString()));

                    // If the snippet is not owned by the logged-in user, AddOrUpdateSnippet
                    // returns null and reading CodeSnippetId throws; the catch below then reports
                    // successfulEdit false.
                    var codeSnippet = AddOrUpdateSnippet(vm, true);

                    ViewData["successfulEdit"] = true;
                    ViewData["editedSnippetId"] = codeSnippet.CodeSnippetId;
                    RefreshAddModelStaticData(vm);
                    return PartialView("EditSnippetPartial", vm);
                }
                else
                {
                    var errorKeys = ModelState.Keys.Aggregate((x, y) => string.Format("{0}\r\n{1}", x, y));
                    loggerService.Error(string.Format("Codesnippet : The EditSnippetViewModel model was invalid, where EditSnippetViewModel was constructed as follows:\r\n{0}\r\nError keys were\r\n{1}", modelStateString.ToString(), errorKeys));
                    ViewData["successfulEdit"] = false;
                    ViewData["editedSnippetId"] = 0;
                    RefreshAddModelStaticData(vm);
                    return PartialView("EditSnippetPartial", vm);
                }
            }
            catch (Exception e)
            {
                loggerService.Error(string.Format("Codesnippet : Edit POST, An error occurred. Message :{0}, StackTrace: {1}", e.Message, e.StackTrace));
                RefreshAddModelStaticData(vm);
                ViewData["successfulEdit"] = false;
                return PartialView("EditSnippetPartial", vm);
            }
        }


        /////////// BROWSE SNIPPET STUFF ///////////////////////////////////

        [RenderTagCloud]
        [Authorize]
        [HttpGet]
        public ActionResult DisplaySnippetsForAddAndEdit(int codeSnippetId, bool wasAddOrEdit = true)
        {
            // Shows the requested snippet followed by the other snippets of its group, if it has
            // one.
            loggerService.Info(string.Format("Codesnippet : DisplaySnippetsForAddAndEdit called with CodeSnippetId = {0}, wasAddOrEdit={1}", codeSnippetId, wasAddOrEdit));

            var codeSnippets = new List<CodeSnippet>();
            var snippetPublicOrMineLookup = new Dictionary<int, bool>();

            var truncated = false;

            using (unitOfWork)
            {
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                groupingRepository.EnrolInUnitOfWork(unitOfWork);
                categoryRepository.EnrolInUnitOfWork(unitOfWork);

                var requestedSnippet = codeSnippetRepository.FindBy(x => x.CodeSnippetId == codeSnippetId).SingleOrDefault();

                if (requestedSnippet != null)
                {
                    codeSnippets.Add(requestedSnippet);
                    // Only a positive GroupId marks the snippet as grouped; null or 0 shows the
                    // snippet alone.
                    if (requestedSnippet.GroupId != null && requestedSnippet.GroupId > 0)
                    {
                        var correspondingGrouping = groupingRepository.FindBy(x => x.GroupId == requestedSnippet.GroupId).FirstOrDefault();
                        loggerService.Info(string.Format("Codesnippet : Snippet '{0}' is in group '{1}', so obtaining grouped snippets", codeSnippetId, correspondingGrouping.Description));
                        // take is the number of other snippets in the same group and is the limit
                        // passed to TakeAsManySnippetsAsWeCan, which receives truncated by ref and
                        // can set it; for a group of five snippets, take is 4.
                        var take = codeSnippetRepository.FindByExp(x => x.GroupId.HasValue && x.GroupId.Value == requestedSnippet.GroupId && x.CodeSnippetId != requestedSnippet.CodeSnippetId).ToList().Count();
                        var moreFromSameGroup = CodeSnippetUtils.TakeAsManySnippetsAsWeCan(ref truncated, codeSnippetRepository, x => x.GroupId.HasValue && x.GroupId == requestedSnippet.GroupId && x.CodeSnippetId != requestedSnippet.CodeSnippetId, take);
                        codeSnippets.AddRange(moreFromSameGroup);
                        // Every listed snippet, the requested one included, gets the same Grouping
                        // object, so the language and category lookup below does not fetch
                        // groupings.
                        foreach (var c in codeSnippets)
                        {
                            c.Grouping = correspondingGrouping;
                        }
                    }

                    codeSnippets = CodeSnippetUtils.AddLanguageCategoryLookups(codeSnippets, languageRepository, categoryRepository);
                }
                else
                {
                    loggerService.Error(string.Format("Codesnippet : Could not obtain snippet for snippetId : {0}", codeSnippetId));
                }

                // Maps each snippet id to whether the logged-in user owns it; when no snippet was
                // found the list is empty and so is the map.
                snippetPublicOrMineLookup = ObtainAccessRightsForSnippets(codeSnippets, membershipService, this.User);
            }

            var highlightingCSSName = CodeSnippetUtils.GetUsersSavedHighlightingCSS(this.User.Identity);
            var displaySnippetToReturn = CreateWrappers(codeSnippets, truncated, snippetPublicOrMineLookup, highlightingCSSName);

            // WasAddOrEdit tells the shared DisplaySnippets view whether it was reached after
            // saving; it defaults to true through the optional parameter.
            ViewData["WasAddOrEdit"] = wasAddOrEdit;

            return View("DisplaySnippets", displaySnippetToReturn);
        }

        #region Browse For Category

        [HttpGet]
        [Authorize]
        [RenderTagCloud]
        public ActionResult DisplaySnippetsForCategory(string category)
        {
            var codeSnippets = new List<CodeSnippet>();
            var truncated = false;

            using (unitOfWork)
            {
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                groupingRepository.EnrolInUnitOfWork(unitOfWork);
                categoryRepository.EnrolInUnitOfWork(unitOfWork);

                // The category is matched by exact name, unlike the substring search in
                // TryFindCategory; an unknown name leaves codeSnippets empty, which CreateWrappers
                // turns into NoSnippetsInCategory.
                var requestedCategory = categoryRepository.FindBy(x => x.CodeCategoryName == category).FirstOrDefault();
                if (requestedCategory != null)
                {
                    loggerService.Info(string.Format("Codesnippet : Attempting to display snippet for category '{0}'", requestedCategory.CodeCategoryName));
                    // take counts every snippet in the category and is passed as the limit, with
                    // truncated by ref so the helper can report it.
                    var take = codeSnippetRepository.FindByExp(x => x.CodeCategoryId == requestedCategory.CodeCategoryId).Count();
                    var temp = CodeSnippetUtils.TakeAsManySnippetsAsWeCan(ref truncated, codeSnippetRepository, x => x.CodeCategoryId == requestedCategory.CodeCategoryId, take);
                    codeSnippets = temp.ToList();
                    codeSnippets = AddLanguageCategoryAndGroupingLookups(codeSnippets, languageRepository, groupingRepository, categoryRepository);
                }
                else
                {
                    loggerService.Error(string.Format("Codesnippet : Could not obtain category for category '{0}'", category));
                }
            }

            var snippetPublicOrMineLookup = ObtainAccessRightsForSnippets(codeSnippets, membershipService, this.User);

            var highlightingCSSName = CodeSnippetUtils.GetUsersSavedHighlightingCSS(this.User.Identity);
            var displaySnippetToReturn = CreateWrappers(codeSnippets, truncated, snippetPublicOrMineLookup, highlightingCSSName);

            ViewData["WasAddOrEdit"] = false;

            return View("DisplaySnippets", displaySnippetToReturn);
        }

        #endregion

        #region Delete

        [HttpPost]
        [AjaxOnly]
        [Authorize]
        public JsonResult DeleteSnippetAndShowRemaining(DisplayMode displayMode, int snippetId, int groupId, bool deleteAllInGroup)
        {
            loggerService.Info(string.Format("Codesnippet : DeleteSnippetAndShowRemaining was called with displayMode={0},snippetId={1},groupId={2},deleteAllInGroup={3}", displayMode, snippetId, groupId, deleteAllInGroup));

            using (unitOfWork)
            {
                codeTagRepository.EnrolInUnitOfWork(unitOfWork);
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);

                groupingRepository.EnrolInUnitOfWork(unitOfWork);
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                categoryRepository.EnrolInUnitOfWork(unitOfWork);

                // The caller's provider user key is parsed as a Guid, and every snippet delete
                // query below filters on it, so only the caller's own snippets are removed.
                var user = membershipService.GetUserByUserName(this.User.Identity.Name);
                var userId = Guid.Parse(user.ProviderUserKey.ToString());

                // A group delete needs both deleteAllInGroup and a positive groupId; otherwise
                // only snippetId is considered.
                if (deleteAllInGroup && groupId > 0)
                {
                    var allSnippetsInGroup = codeSnippetRepository.FindBy(x => x.GroupId == groupId && x.AspNetMembershipUserId == userId).ToList();
                    foreach (var c in allSnippetsInGroup)
                    {
                        DeleteSingleSnippetAndAllTags(c.CodeSnippetId, codeTagRepository, codeSnippetRepository);
                    }
                    var group = groupingRepository.FindByExp(x => x.GroupId == groupId).FirstOrDefault();
                    // The grouping row is removed only when no other user's snippet still points
                    // at it; if user A deletes all in a group that also holds one of user B's
                    // snippets, A's snippets go but the grouping stays.
                    if (group != null && !codeSnippetRepository.FindByExp(x => x.GroupId == groupId && x.AspNetMembershipUserId != userId).Any())
                        groupingRepository.Remove(group);
                    loggerService.Info(string.Format("Codesnippet : Deleting all snippets in groupId: {0}, that belong to current user", groupId));
                }
                else
                {
                    // A snippet owned by someone else gives null here and nothing is removed,
                    // though the log line below still runs.
                    var snippetToDelete = codeSnippetRepository.FindBy(x => x.CodeSnippetId == snippetId && x.AspNetMembershipUserId == userId).FirstOrDefault();
                    if (snippetToDelete != null)
                    {
                        DeleteSingleSnippetAndAllTags(snippetId, codeTagRepository, codeSnippetRepository);
                        var group = groupingRepository.FindByExp(x => x.GroupId == groupId).FirstOrDefault();
                        // The grouping named by groupId is removed when no snippet besides the
                        // deleted one remains in it, whoever owns the rest.
                        if (group != null && !codeSnippetRepository.FindByExp(x => x.GroupId == groupId && x.CodeSnippetId != snippetId).Any())
                            groupingRepository.Remove(group);
                    }
                    loggerService.Info(string.Format("Codesnippet : Deleting snippetId : {0}", snippetId));
                }
                // One Commit applies all tag, snippet and grouping removals together.
                unitOfWork.Commit();
            }

            // Returns true on every path that reaches here, whether or not anything was deleted.
            return Json(true);
        }

        #endregion

        #region TryFind

        [HttpPost]
        [AjaxOnly]
        [Authorize]
        public ActionResult TryFindCategory(string categoryName)
        {
            var matchingCategories = new List<CodeCategory>();

            using (unitOfWork)
            {
                categoryRepository.EnrolInUnitOfWork(unitOfWork);

                // Both sides are lower-cased, so "lin" matches "LINQ", and an empty search string
                // matches every category.
                matchingCategories = categoryRepository.FindBy(x => x.CodeCategoryName.ToLower().Contains(categoryName.ToLower())).ToList();
                if (matchingCategories.Any())
                {
                    loggerService.Info(string.Format("Codesnippet : TryFindCategory found match for category '{0}'", categoryName));

                    // ValidateCategoryModel carries either the match list with true or a message
                    // with false, so the flag tells which kind of first value the JSON holds.
                    return Json(new ValidateCategoryModel<List<CodeCategory>, bool>(matchingCategories, true));
                }
                else
                {
                    loggerService.Error(string.Format("Codesnippet : TryFindCategory found no matches for category '{0}'", categoryName));

                    return Json(new ValidateCategoryModel<string, bool>("Couldn't find any categories matching your entered category, please retry or type a new one", false));
                }
            }
        }

        [HttpPost]
        [AjaxOnly]
        [Authorize]
        public ActionResult TryFindGrouping(string groupName)
        {
            var matchingGroupings = new List<Grouping>();

            using (unitOfWork)
            {
                groupingRepository.EnrolInUnitOfWork(unitOfWork);

                // Same case-insensitive substring rule as TryFindCategory, applied to
                // Grouping.Description.
                matchingGroupings = groupingRepository.FindBy(x => x.Description.ToLower().Contains(groupName.ToLower())).ToList();
                if (matchingGroupings.Count > 0)
                {
                    loggerService.Info(string.Format("Codesnippet : TryFindGrouping found match for group '{0}'", groupName));

                    return Json(new ValidateCategoryModel<List<Grouping>, bool>(matchingGroupings, true));
                }
                else
                {
                    loggerService.Error(string.Format("Codesnippet : TryFindGrouping found no matches for group '{0}'", groupName));

                    return Json(new ValidateCategoryModel<string, bool>("Couldn't find any groupings matching your entered group, please retry or type a new one", false));
                }
            }
        }

        #endregion

        #region Voting System - Rating Model

        [AcceptVerbs(HttpVerbs.Post)]
        [Authorize]
        [ValidateAntiForgeryToken(Salt = "Rating")]
        public JsonResult SetRating(int codeSnippetId, int rating)
        {
            try
            {
                // Ratings outside 1 to 5 are refused before the cookie is checked, so an invalid
                // rating is not recorded as a vote.
                if (rating < 1 || rating > 5)
                {
                    return Json(new JsonRatingResponse { Success = false, Message = "A rating runs from 1 to 5" });
                }
                // CanUserVote both checks for an earlier vote and records this one in the response
                // cookie.
                if (!CanUserVote(codeSnippetId, rating))
                {
                    return Json(new JsonRatingResponse { Success = false, Message = "Sorry, you already voted for this snippet" });
                }
                var result = IncrementSnippetRating(codeSnippetId, rating);

                if (result != null)
                {
                    return Json(new JsonRatingResponse { Success = true, Message = "Your Vote was cast successfully", Result = result });
                }

                return Json(new JsonRatingResponse { Success = false, Message = "There was a problem adding your rating" });
            }
            catch (Exception e)
            {
                // An unknown snippet id makes First throw inside IncrementSnippetRating; that and
                // any other exception come back as the message with Success false.
                return Json(new JsonRatingResponse { Success = false, Message = e.Message });
            }
        }

        /// <summary>
        /// Votes are tracked per browser in a cookie named "Votes" whose subkeys are snippet ids.
        /// If the id already has a subkey the vote is refused; otherwise the subkey is set to the
        /// rating and the cookie is added to the response, so voting 4 on snippet 7 stores
        /// Votes["7"] = "4".
        /// </summary>
        private bool CanUserVote(int codeSnippetId, double rating)
        {
            var cookie = Request.Cookies["Votes"];

            if (cookie != null)
            {
                if (cookie[codeSnippetId.ToString()] != null)
                {
                    return false;
                }
            }

            cookie = cookie ?? new HttpCookie("Votes");
            cookie[codeSnippetId.ToString()] = rating.ToString();
            Response.Cookies.Add(cookie);
            return true;
        }

        /// <summary>
        /// Rating holds the running sum of votes and TotalRatings their count; the average is
        /// computed after Commit with double division, so a sum of 17 over 4 votes gives 4.25
        /// rather than the integer 4.
        /// </summary>
        private SnippetRatingModel IncrementSnippetRating(int codeSnippetId, int rating)
        {
            SnippetRatingModel returnModel = null;
            using (unitOfWork)
            {
                codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);

                var existing = codeSnippetRepository.FindBy(x => x.CodeSnippetId == codeSnippetId).First();
                existing.Rating += rating;
                existing.TotalRatings += 1;

                unitOfWork.Commit();

                returnModel = new SnippetRatingModel(existing.CodeSnippetId, existing.Rating, existing.TotalRatings, Convert.ToDouble(existing.Rating) / Convert.ToDouble(existing.TotalRatings));
            }

            return returnModel;
        }

        #endregion

        /// <summary>
        /// Pairs each snippet with its ownership flag, so the lookup must hold an entry for every
        /// snippet id or the indexer throws KeyNotFoundException. Browse mode is chosen when at
        /// least one wrapper exists, NoSnippetsInCategory when the list is empty.
        /// </summary>
        private static DisplaySnippetsViewModel CreateWrappers(List<CodeSnippet> allSnippetsInCategory, bool truncated, Dictionary<int, bool> snippetPublicOrMineLookup, string highlightingCSSName)
        {
            var codeSnippetWrappers = new List<CodeSnippetWrapperViewModel>();
            foreach (var snippet in allSnippetsInCategory)
            {
                codeSnippetWrappers.Add(new CodeSnippetWrapperViewModel(snippetPublicOrMineLookup[snippet.CodeSnippetId], snippet));
            }

            var displayMode = codeSnippetWrappers.Count() > 0 ? DisplayMode.Browse : DisplayMode.NoSnippetsInCategory;

            var toReturn = new DisplaySnippetsViewModel(codeSnippetWrappers, displayMode, truncated, highlightingCSSName);

            return toReturn;
        }

        /// <summary>
        /// For each snippet, runs separate queries for its Language and CodeCategory and, when
        /// GroupId is positive, its Grouping; the same list is filled in place and returned.
        /// </summary>
        private static List<CodeSnippet> AddLanguageCategoryAndGroupingLookups(List<CodeSnippet> codeSnippets, IRepository<Language> languageRepository, IRepository<Grouping> groupingRepository, IRepository<CodeCategory> categoryRepository)
        {
            foreach (var snippet in codeSnippets)
            {
                snippet.Language = languageRepository.FindBy(x => x.LanguageId == snippet.LanguageId).SingleOrDefault();
                snippet.CodeCategory = categoryRepository.FindBy(x => x.CodeCategoryId == snippet.CodeCategoryId).SingleOrDefault();
                if (snippet.GroupId != null && snippet.GroupId > 0)
                {
                    snippet.Grouping = groupingRepository.FindBy(x => x.GroupId == snippet.GroupId).SingleOrDefault();
                }
            }

            return codeSnippets;
        }

        /// <summary>
        /// Removes every tag pointing at the snippet and then the snippet itself without
        /// committing, so the caller's Commit applies them; First throws if the id is unknown, and
        /// the callers pass ids they have just found.
        /// </summary>
        private void DeleteSingleSnippetAndAllTags(int codeSnippetId, IRepository<CodeTag> codeTagRepository, IRepository<CodeSnippet> codeSnippetRepository)
        {
            var tags = codeTagRepository.FindBy(x => x.MatchingSnippetId == codeSnippetId).ToList();
            foreach (var t in tags)
            {
                codeTagRepository.Remove(t);
            }
            codeSnippetRepository.Remove(codeSnippetRepository.FindBy(x => x.CodeSnippetId == codeSnippetId).First());
        }

        /// <summary>
        /// Loads every snippet in groupId and sets one shared Grouping on each; that grouping is
        /// null when no grouping row has the id.
        /// </summary>
        private static List<CodeSnippet> GetAllSnippetsInGroup(IRepository<Grouping> groupingRepository, IRepository<CodeSnippet> codeSnippetRepository, int groupId)
        {
            var correspondingGrouping = groupingRepository.FindBy(x => x.GroupId == groupId).FirstOrDefault();
            var snippetsInGroup = codeSnippetRepository.FindBy(x => x.GroupId == groupId).ToList();
            foreach (var c in snippetsInGroup)
            {
                c.Grouping = correspondingGrouping;
            }

            return snippetsInGroup;
        }

        #region Static Helper Methods

        /// <summary>
        /// Marks a snippet true when its AspNetMembershipUserId equals the current user's provider
        /// key Guid; Dictionary.Add throws on a repeated snippet id, so the list must not hold the
        /// same snippet twice.
        /// </summary>
        private static Dictionary<int, bool> ObtainAccessRightsForSnippets(List<CodeSnippet> snippets, IMembershipService membershipService, System.Security.Principal.IPrincipal userPrincipal)
        {
            var toReturn = new Dictionary<int, bool>();

            foreach (var c in snippets)
            {
                var user = membershipService.GetUserByUserName(userPrincipal.Identity.Name);
                var providerUserKey = Guid.Parse(user.ProviderUserKey.ToString());
                var userFlag = c.AspNetMembershipUserId == providerUserKey;
                toReturn.Add(c.CodeSnippetId, userFlag);
            }

            return toReturn;
        }

        #endregion

        #region Modified To Use EF

        /// <summary>
        /// Saves a snippet in up to three commits: first any new category or grouping, then the
        /// snippet, then its tags, because each step copies a key made by the step before. Returns
        /// the stored snippet, or null on an edit when the snippet is missing, not owned by the
        /// caller, or vm is not an EditSnippetViewModel.
        /// </summary>
        private CodeSnippet AddOrUpdateSnippet(ISnippetViewModel vm, bool isEdit)
        {
            categoryRepository.EnrolInUnitOfWork(unitOfWork);
            groupingRepository.EnrolInUnitOfWork(unitOfWork);
            languageRepository.EnrolInUnitOfWork(unitOfWork);
            visibilityRepository.EnrolInUnitOfWork(unitOfWork);

            CodeCategory newCategory;

            // The category is found by trimmed exact name; an empty or null NewCodeCategoryName
            // skips the query and falls into the else branch, where a null name throws at Trim.
            // CodeCategoryId on the model is not consulted.
            var existingCategory = string.IsNullOrEmpty(vm.NewCodeCategoryName) ? (IEnumerable<CodeCategory>)new List<CodeCategory>() : categoryRepository.FindBy(x => x.CodeCategoryName.Trim() == vm.NewCodeCategoryName.Trim());

            if (existingCategory.Any())
            {
                newCategory = existingCategory.First();
            }
            else
            {
                newCategory = new CodeCategory(vm.NewCodeCategoryName.Trim());
                categoryRepository.Add(newCategory);
            }

            // Unlike the category, a grouping is optional: an empty NewGroupingName leaves
            // newGrouping null and the snippet gets no group.
            Grouping newGrouping = null;
            var existingGrouping = string.IsNullOrEmpty(vm.NewGroupingName) ? (IEnumerable<Grouping>)new List<Grouping>() : groupingRepository.FindBy(x => x.Description.Trim() == vm.NewGroupingName.Trim());

            if (existingGrouping.Any())
            {
                newGrouping = existingGrouping.First();
            }
            else
            {
                if (!string.IsNullOrEmpty(vm.NewGroupingName))
                {
                    newGrouping = new Grouping(vm.NewGroupingName.Trim());
                    groupingRepository.Add(newGrouping);
                }
            }

            // First throws if the posted language or visibility id has no row, stopping before the
            // category or grouping is committed.
            var selectedLanguage = languageRepository.FindBy(x => x.LanguageId == vm.LanguageId).First();
            var selectedVisibility = visibilityRepository.FindBy(x => x.Id == vm.Visibility).First();

            // Committing here lets a just-added category or grouping get its key from the store
            // before CodeCategoryId and GroupId are read below.
            this.unitOfWork.Commit();
            codeSnippetRepository.EnrolInUnitOfWork(unitOfWork);

            int? groupId = null;
            if (newGrouping != null)
            {
                groupId = newGrouping.GroupId;
            }

            CodeSnippet codeSnippet = null;
            var loggedInUser = membershipService.GetUserByUserName(this.User.Identity.Name);
            var loggedInUserId = Guid.Parse(loggedInUser.ProviderUserKey.ToString());

            if (!isEdit)
            {
                // A new snippet belongs to the logged-in user and starts with zero in its three
                // trailing numeric arguments.
                codeSnippet = new CodeSnippet(vm.ActualCode, newCategory.CodeCategoryId, vm.Description, vm.Title, groupId, selectedLanguage.LanguageId, loggedInUserId, selectedVisibility, 0, 0, 0);

                codeSnippetRepository.Add(codeSnippet);
            }
            else
            {
                if (vm is EditSnippetViewModel)
                {
                    var snippetId = (vm as EditSnippetViewModel).CodeSnippetId;
                    // The owner filter lets a user edit only their own snippets; for anyone else
                    // the query yields null and nothing is changed.
                    codeSnippet = codeSnippetRepository.FindBy(x => x.CodeSnippetId == snippetId && x.AspNetMembershipUserId == loggedInUserId).FirstOrDefault();

                    if (codeSnippet != null)
                    {
                        codeSnippet.ActualCode = vm.ActualCode;
                        codeSnippet.CodeCategoryId = newCategory.CodeCategoryId;
                        codeSnippet.Description = vm.Description;
                        codeSnippet.Title = vm.Title;
                        codeSnippet.GroupId = groupId;
                        codeSnippet.LanguageId = selectedLanguage.LanguageId;
                        codeSnippet.Visibility = vm.Visibility;
                    }
                }
            }
            // This second commit stores the snippet, which gives a new snippet its CodeSnippetId
            // before tags refer to it.
            unitOfWork.Commit();

            if (codeSnippet != null)
            {
                codeTagRepository.EnrolInUnitOfWork(unitOfWork);
                if (isEdit)
                {
                    //need to remove the tags associated with this code
                    var oldTags = codeTagRepository.FindBy(x => x.MatchingSnippetId == codeSnippet.CodeSnippetId);
                    foreach (var c in oldTags)
                    {
                        codeTagRepository.Remove(c);
                    }
                }

                // Tags arrive as one semicolon-separated string, so "linq;async" becomes two
                // CodeTag rows pointing at this snippet; on an edit they replace the old tags
                // within the same final commit.
                if (!string.IsNullOrEmpty(vm.Tags))
                {
                    var ourTags = vm.Tags.Split(';');

                    foreach (var t in ourTags)
                    {
                        codeTagRepository.Add(new CodeTag(t, codeSnippet.CodeSnippetId));
                    }
                }
                unitOfWork.Commit();
            }

            return codeSnippet;
        }

        /// <summary>
        /// Reloads the full language and visibility lists into the model. It enrols the
        /// repositories without a using block, so it does not dispose the unit of work and can run
        /// inside a caller's block, as in the Edit GET.
        /// </summary>
        private void RefreshAddModelStaticData(ISnippetViewModel vm)
        {
            languageRepository.EnrolInUnitOfWork(unitOfWork);
            visibilityRepository.EnrolInUnitOfWork(unitOfWork);

            vm.LanguageList = languageRepository.FindAll().ToList();
            vm.VisibilityList = visibilityRepository.FindAll().ToList();
        }

        #endregion

        /// <summary>
        /// Fills only the language list, inside its own using block, so Dispose is called on the
        /// unit of work before this returns.
        /// </summary>
        private void AddLanguagesToOpenFromWebVm(OpenFromWebViewModel vm)
        {
            using (unitOfWork)
            {
                languageRepository.EnrolInUnitOfWork(unitOfWork);
                vm.LanguageList = languageRepository.FindAll().ToList();
            }
        }
    }
}
