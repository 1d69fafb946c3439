/*
 * Integration tests of insert, update and delete for groupings through the generic repository and
 * one CodeStashEntities context. Each inserted grouping's description is a fresh GUID string,
 * which lets the test find its own row without knowing the generated GroupId. Every change is
 * saved before the next query, and each test removes its row and checks that it is gone.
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
    public class GroupingTests
    {
        #region Public Methods

        [Test]
        public void SimpleInsertAndDeleteTest()
        {
            var groupingRepository = new Repository<Grouping>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {

                // Enrolment must come before Add and FindBy so they work against this context.
                groupingRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                groupingRepository.Add(new Grouping(uniqueId.ToString()));
                db.SaveChanges();

                var grouping = groupingRepository.FindBy(x => x.Description == uniqueId.ToString());
                // Exactly one match relies on the GUID description being unique among existing
                // groupings.
                Assert.AreEqual(1, grouping.Count());

                groupingRepository.Remove(grouping.First());
                db.SaveChanges();

                var grouping2 = groupingRepository.FindBy(x => x.Description == uniqueId.ToString());
                Assert.AreEqual(0, grouping2.Count());
            }
        }


        [Test]
        public void SimpleUpdateTest()
        {
            var groupingRepository = new Repository<Grouping>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                groupingRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                groupingRepository.Add(new Grouping(uniqueId.ToString()));
                db.SaveChanges();
                var grouping = groupingRepository.FindBy(x => x.Description == uniqueId.ToString());
                Assert.AreEqual(1, grouping.Count());

                var newUniqueId = Guid.NewGuid();
                var itemToUpdate = grouping.First();
                // After the description changes, the old filter would match nothing, so the row is
                // found again by its GroupId, read once the save completes.
                itemToUpdate.Description = newUniqueId.ToString();
                db.SaveChanges();
                var id = itemToUpdate.GroupId;

                var groupModified = groupingRepository.FindBy(x => x.GroupId == id);
                var updatedItem = groupModified.First();

                // One row for the key, carrying the new GUID text, shows the update was persisted
                // rather than a second row inserted.
                Assert.AreEqual(1, groupModified.Count());
                Assert.AreEqual(newUniqueId.ToString(), updatedItem.Description);

                // The row is removed and the key lookup must then return nothing, so runs leave no
                // groupings behind.
                groupingRepository.Remove(groupModified.First());
                db.SaveChanges();

                var grouping2 = groupingRepository.FindBy(x => x.GroupId == id);
                Assert.AreEqual(0, grouping2.Count());
            }
        }


        #endregion
    }
}
