/*
 * Integration tests of insert, update and delete for owned teams through the generic repository
 * and one CodeStashEntities context. Each test enrols the repository, adds a team whose
 * description is a fresh GUID string, saves, and finds the row again by that description. The
 * update test then changes the description and the owner id, saves, and finds the row again by
 * TeamId. Both tests end by removing the row and checking that it is gone.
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
    public class OwnedTeamTests
    {
        #region Public Methods

        [Test]
        public void SimpleInsertAndDeleteTest()
        {
            var ownedTeamRepository = new Repository<OwnedTeam>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                ownedTeamRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                // One GUID serves as both the owner user id and, as text, the team description;
                // the lookup below filters only on the description.
                ownedTeamRepository.Add(new OwnedTeam(uniqueId,uniqueId.ToString()));
                db.SaveChanges();

                var team = ownedTeamRepository.FindBy(x => x.TeamDescription == uniqueId.ToString());
                // Exactly one match relies on the GUID description not already existing in the
                // table.
                Assert.AreEqual(1, team.Count());

                ownedTeamRepository.Remove(team.First());
                db.SaveChanges();

                var team2 = ownedTeamRepository.FindBy(x => x.TeamDescription == uniqueId.ToString());
                Assert.AreEqual(0, team2.Count());
            }
        }


        [Test]
        public void SimpleUpdateTest()
        {
            var ownedTeamRepository = new Repository<OwnedTeam>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                ownedTeamRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                ownedTeamRepository.Add(new OwnedTeam(uniqueId,uniqueId.ToString()));
                db.SaveChanges();
                var ownedTeam = ownedTeamRepository.FindBy(x => x.TeamDescription == uniqueId.ToString());
                Assert.AreEqual(1, ownedTeam.Count());

                var newUniqueId = Guid.NewGuid();
                var itemToUpdate = ownedTeam.First();
                // Both the description and the owner change to a second GUID, so neither can still
                // hold the value from the insert.
                itemToUpdate.TeamDescription = newUniqueId.ToString();
                itemToUpdate.TeamOwnerAspMembershipUserId = newUniqueId;
                db.SaveChanges();
                // The old description filter no longer matches, so the key is read after the save
                // and used for the remaining lookups.
                var id = itemToUpdate.TeamId;

                var ownedTeamModified = ownedTeamRepository.FindBy(x => x.TeamId == id);
                var updatedItem = ownedTeamModified.First();

                Assert.AreEqual(1, ownedTeamModified.Count());
                Assert.AreEqual(newUniqueId.ToString(), updatedItem.TeamDescription);
                Assert.AreEqual(newUniqueId, updatedItem.TeamOwnerAspMembershipUserId);

                // Removing the row by its key and expecting zero matches afterwards keeps the
                // table free of test teams.
                ownedTeamRepository.Remove(ownedTeamModified.First());
                db.SaveChanges();

                var ownedTeam2 = ownedTeamRepository.FindBy(x => x.TeamId == id);
                Assert.AreEqual(0, ownedTeam2.Count());
            }
        }

        #endregion
    }
}
