/*
 * Checks that the language table can be read through the repository and holds at least one row.
 * CodeSnippetTests depends on that row when it takes the first language.
 */
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using NUnit.Framework;

namespace CodeStash.IntegrationTests
{
    [TestFixture]
    public class LanguageTests
    {
        #region Public Methods

        [Test]
        public void SimpleFetchTest()
        {
            var languageRepository = new Repository<Language>();
            using (var db = new CodeStashEntities("name=CodeStashEntities"))
            {
                languageRepository.EnrolInUnitOfWork(db);
                Assert.Greater(languageRepository.FindAll().ToList().Count, 0);
            }
        }

        #endregion
    }
}
