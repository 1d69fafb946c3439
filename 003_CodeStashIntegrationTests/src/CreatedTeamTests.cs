/*
 * Integration tests of insert, update and delete for created-team rows, run through the generic
 * repository and one CodeStashEntities context. Each test enrols the repository in the context
 * before its first Add and saves after every change. It then re-queries to confirm the database
 * state and removes its own row at the end.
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
    public class CreatedTeamTests
    {
        #region Public Methods

        [Test]
        public void SimpleInsertAndDeleteTest()
        {
            var createdTeamRepository = new Repository<CreatedTeam>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                createdTeamRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                // Every run uses team id 1, so the fresh user GUID is what lets the filter below
                // match exactly this row.
                createdTeamRepository.Add(new CreatedTeam(1, uniqueId));
                db.SaveChanges();

                var team = createdTeamRepository.FindBy(x => x.TeamId == 1 && x.AspMembershipUserId == uniqueId);
                // A count of exactly 1 relies on no other row pairing team id 1 with this new
                // GUID.
                Assert.AreEqual(1, team.Count());

                createdTeamRepository.Remove(team.First());
                db.SaveChanges();

                var team2 = createdTeamRepository.FindBy(x => x.TeamId == 1 && x.AspMembershipUserId == uniqueId);
                Assert.AreEqual(0, team2.Count());
            }
        }

        [Test]
        public void SimpleUpdateTest()
        {
            var createdTeamRepository = new Repository<CreatedTeam>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                createdTeamRepository.EnrolInUnitOfWork(db);
                var uniqueId = Guid.NewGuid();

                createdTeamRepository.Add(new CreatedTeam(1, uniqueId));
                db.SaveChanges();
                var team = createdTeamRepository.FindBy(x => x.TeamId == 1 && x.AspMembershipUserId == uniqueId);
                Assert.AreEqual(1, team.Count());

                var newUniqueId = Guid.NewGuid();
                var itemToUpdate = team.First();
                int teamNewTeamId = 2;
                    // Once TeamId and the user id change, the original filter no longer matches,
                    // so the row is found again by its CreatedTeamId key.
                    itemToUpdate.TeamId = teamNewTeamId;
                    itemToUpdate.AspMembershipUserId = newUniqueId;
                db.SaveChanges();
                
                // The key is read after the save and reused both to confirm the update and, after
                // removal, to confirm no row with it remains.
                var id = itemToUpdate.CreatedTeamId;

                var teamModified = createdTeamRepository.FindBy(x => x.CreatedTeamId == id);
                var updatedItem = teamModified.First();


                Assert.AreEqual(1, teamModified.Count());
                Assert.AreEqual(teamNewTeamId, updatedItem.TeamId);
                Assert.AreEqual(newUniqueId, updatedItem.AspMembershipUserId);


                // Removing the row at the end stops repeated runs from piling up rows for team id
                // 1.
                createdTeamRepository.Remove(teamModified.First());
                db.SaveChanges();

                var team2 = createdTeamRepository.FindBy(x => x.CreatedTeamId == id);
                Assert.AreEqual(0, team2.Count());
            }
        }


        #endregion
    }
}
