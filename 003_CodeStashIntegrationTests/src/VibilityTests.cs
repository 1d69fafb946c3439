/*
 * Checks that the visibility table can be read through the repository and holds at least one row.
 * CodeSnippetTests depends on that row when it takes the first visibility.
 */
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using NUnit.Framework;

namespace CodeStash.IntegrationTests
{
    [TestFixture]
    public class VibilityTests
    {
        #region Public Methods

        [Test]
        public void SimpleFetchTest()
        {
            var visibilityRepository = new Repository<Visibility>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                visibilityRepository.EnrolInUnitOfWork(db);
                Assert.Greater(visibilityRepository.FindAll().ToList().Count, 0);
            }
        }

        #endregion
    }
}
