/*
 * Integration tests that run the generic repository against a live CodeStashEntities database for
 * code snippets, the entity here with the most links to other tables. Both tests build a snippet
 * through CreateCodeSnippet. That helper enrols every repository in the one context the test
 * opened, saves a new category and grouping first so their generated ids exist, and borrows an
 * existing language and visibility row. The insert/delete test then removes the snippet and
 * queries for its id. The update test repoints every field and relationship and checks the entity
 * after a second save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using NUnit.Framework;

namespace CodeStash.IntegrationTests
{
    [TestFixture]
    public class CodeSnippetTests
    {
        #region Public Methods

        [Test]
        public void SimpleInsertAndDeleteTest()
        {
            // The repositories exist before the context and are enrolled in it only inside
            // CreateCodeSnippet, so every repository call in this test comes after that helper
            // returns.
            var codeSnippetRepository = new Repository<CodeSnippet>();
            var languageRepository = new Repository<Language>();
            var codeCategoryRepository = new Repository<CodeCategory>();
            var groupingRepository = new Repository<Grouping>();
            var visibilityRepository = new Repository<Visibility>();

            // The connection string is looked up by name in the configuration file, and the using
            // block disposes the context when the test ends.
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                var newlyCreatedCodeSnippet = CreateCodeSnippet
                    (codeSnippetRepository, languageRepository, 
                    codeCategoryRepository, groupingRepository, visibilityRepository, db);

                var newlyCreatedCodeSnippetId = newlyCreatedCodeSnippet.CodeSnippetId;
                // A positive id shows the helper's save wrote the row and the generated key was
                // copied back onto the entity.
                Assert.Greater(newlyCreatedCodeSnippet.CodeSnippetId, 0);

               
                codeSnippetRepository.Remove(newlyCreatedCodeSnippet);
                db.SaveChanges();

                // The lookup uses the id captured before removal rather than the removed object,
                // so zero matches means the delete reached the database.
                var codeSnippetCreated = codeSnippetRepository.FindBy(x => x.CodeSnippetId == newlyCreatedCodeSnippetId);
                Assert.AreEqual(0, codeSnippetCreated.Count());
            }
        }


        [Test]
        public void SimpleUpdateTest()
        {
            var codeSnippetRepository = new Repository<CodeSnippet>();
            var languageRepository = new Repository<Language>();
            var codeCategoryRepository = new Repository<CodeCategory>();
            var groupingRepository = new Repository<Grouping>();
            var visibilityRepository = new Repository<Visibility>();

            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                // The helper already linked the snippet to a "Cat Name" category and a "Group
                // Desc" grouping, so the category and grouping created below are different rows
                // and the update is observable.
                var newlyCreatedCodeSnippet = CreateCodeSnippet
                    (codeSnippetRepository, languageRepository,
                    codeCategoryRepository, groupingRepository, visibilityRepository, db);
                
                // First() throws if the table is empty, and with no ordering it may return the
                // same language and visibility the helper set, in which case those asserts check
                // consistency rather than a change.
                Language language = languageRepository.FindAll().First();
                Visibility visibility = visibilityRepository.FindAll().First();

                //need to create new cat to check update
                CodeCategory category = new CodeCategory(Guid.NewGuid().ToString());
                codeCategoryRepository.Add(category);

                //need to create new group to check update
                Grouping grouping = new Grouping(Guid.NewGuid().ToString());
                groupingRepository.Add(grouping);

                //save db context changes
                db.SaveChanges(); 


                // Fresh GUIDs for the user id, description and title ensure each assert can only
                // pass with values from this update, not the helper's fixed ones.
                var uniqueId = Guid.NewGuid();
                string codeInActualCode = "int i =10;";

                string description = Guid.NewGuid().ToString();
                string title = Guid.NewGuid().ToString();


                //update
                newlyCreatedCodeSnippet.ActualCode = codeInActualCode;
                newlyCreatedCodeSnippet.AspNetMembershipUserId = uniqueId;
                newlyCreatedCodeSnippet.CodeCategory = category;
                newlyCreatedCodeSnippet.Grouping = grouping;
                newlyCreatedCodeSnippet.Description = description;
                newlyCreatedCodeSnippet.Title = title;
                newlyCreatedCodeSnippet.Language = language;
                // Visibility1 is the navigation property; the snippet's Visibility holds the
                // matching id, as the last assert compares it with visibility.Id.
                newlyCreatedCodeSnippet.Visibility1 = visibility;

                db.SaveChanges();

                // These asserts read the same in-memory entity without re-querying, so the id
                // checks rely on SaveChanges having aligned the foreign-key properties with the
                // assigned related objects.
                Assert.AreEqual(codeInActualCode, newlyCreatedCodeSnippet.ActualCode);
                Assert.AreEqual(uniqueId, newlyCreatedCodeSnippet.AspNetMembershipUserId);
                Assert.AreEqual(category.CodeCategoryName, newlyCreatedCodeSnippet.CodeCategory.CodeCategoryName);
                Assert.AreEqual(category.CodeCategoryId, newlyCreatedCodeSnippet.CodeCategoryId);
                Assert.AreEqual(grouping.Description, newlyCreatedCodeSnippet.Grouping.Description);
                Assert.AreEqual(grouping.GroupId, newlyCreatedCodeSnippet.GroupId);
                Assert.AreEqual(description, newlyCreatedCodeSnippet.Description);
                Assert.AreEqual(title, newlyCreatedCodeSnippet.Title);
                Assert.AreEqual(language.LanguageCode, newlyCreatedCodeSnippet.Language.LanguageCode);
                Assert.AreEqual(language.LanguageId, newlyCreatedCodeSnippet.LanguageId);
                Assert.AreEqual(visibility.VisibilityDescription, newlyCreatedCodeSnippet.Visibility1.VisibilityDescription);
                Assert.AreEqual(visibility.Id, newlyCreatedCodeSnippet.Visibility);
            }
        }

        /// <summary>
        /// Builds and saves one snippet with all its required links, enrolling every repository in
        /// db before use. The category and grouping are saved first because the snippet constructor
        /// takes their ids. Language and visibility are not created but taken as the first existing
        /// rows, so both tables must be seeded or First() throws. Returns the tracked, saved
        /// snippet.
        /// </summary>
        private static CodeSnippet CreateCodeSnippet
            (Repository<CodeSnippet> codeSnippetRepository,
            Repository<Language> languageRepository,
            Repository<CodeCategory> codeCategoryRepository,
            Repository<Grouping> groupingRepository,
            Repository<Visibility> visibilityRepository, CodeStashEntities db)
        {
            codeCategoryRepository.EnrolInUnitOfWork(db);
            groupingRepository.EnrolInUnitOfWork(db);
            languageRepository.EnrolInUnitOfWork(db);
            visibilityRepository.EnrolInUnitOfWork(db);

            codeSnippetRepository.EnrolInUnitOfWork(db);

            var uniqueId = Guid.NewGuid();
            string codeInActualCode = "foreach(string s in strings)";

            //need to create a category for the code snippet to get assigned to
            CodeCategory category = new CodeCategory("Cat Name");
            codeCategoryRepository.Add(category);

            //need to create a group for the code snippet to get assigned to
            Grouping grouping = new Grouping("Group Desc");
            groupingRepository.Add(grouping);

            db.SaveChanges();
            Language language = languageRepository.FindAll().First();
            Visibility visibility = visibilityRepository.FindAll().First();

            // Category, grouping and language go in as ids, visibility as the entity itself, with
            // a new GUID as the user id.
            CodeSnippet codeSnippet = new CodeSnippet(codeInActualCode,
                                               category.CodeCategoryId,
                                               "description",
                                               "title",
                                               grouping.GroupId,
                                               language.LanguageId,
                                               Guid.NewGuid(),
                                               visibility,0,0,0);
            codeSnippetRepository.Add(codeSnippet);
            // This second save inserts the snippet and fills in the CodeSnippetId that the callers
            // assert on.
            db.SaveChanges();
            return codeSnippet;
        }

        #endregion
    }
}
