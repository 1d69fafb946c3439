/*
 * Integration tests that run the generic CodeCategory repository against a live database, through
 * an Entity Framework context built from the "CodeStashEntities" connection string. Each test
 * enrols the repository in that context as its unit of work and then queries through it. The
 * insert test deletes its own row, while the fetch test relies on existing data.
 */
using System;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using NUnit.Framework;
using System.Collections.Generic;
using System.Linq;

namespace CodeStash.IntegrationTests
{
    [TestFixture]
    public class CodeCategoryTests
    {
        [Test]
        public void SimpleInsertAndDeleteTest()
        {
            var repo = new Repository<CodeCategory>();
            using (var uow = new CodeStashEntities("name=CodeStashEntities"))
            {
                repo.EnrolInUnitOfWork(uow);
                // A fresh GUID gives a name no other row shares, so a count of 1 matches only this
                // insert.
                var uniqueId = Guid.NewGuid();
                repo.Add(new CodeCategory(uniqueId.ToString()));
                uow.SaveChanges();
                var result = repo.FindBy(x => x.CodeCategoryName == uniqueId.ToString());
                Assert.AreEqual(1,result.Count());

                //Delete the Insert
                repo.Remove(result.First());
                // Saving before the second query makes the delete reach the database, so the count
                // of 0 can be checked.
                uow.SaveChanges();
                result = repo.FindBy(x => x.CodeCategoryName == uniqueId.ToString());
                Assert.AreEqual(0, result.Count());
            }
        }

        [Test]
        public void FetchAllLazyLoadingSpeficCategory()
        {
            var repo = new Repository<CodeCategory>();
            using (var uow = new CodeStashEntities("name=CodeStashEntities"))
            {
                repo.EnrolInUnitOfWork(uow);
                // "CodeSnippets" is passed as a related path to load with each category.
                var result = repo.FindAll(new string[] { "CodeSnippets" }).ToList();
                // An empty category table fails this test.
                Assert.GreaterOrEqual(result.Count(), 1);
            }
        }
    }
}
