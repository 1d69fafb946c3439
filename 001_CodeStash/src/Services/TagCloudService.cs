using System.Collections.Generic;
using System.Linq;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;
using CodeStash.Common.DataAccess.UnitOfWork;

namespace CodeStash.Services
{
    public class TagCloudService : ITagCloudService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly IRepository<CodeTag> codeTagRepository;

        public TagCloudService(IUnitOfWork unitOfWork, IRepository<CodeTag> codeTagRepository)
        {
            this.unitOfWork = unitOfWork;
            this.codeTagRepository = codeTagRepository;
        }

        public IDictionary<string, int> GetTagCloud()
        {
            codeTagRepository.EnrolInUnitOfWork(unitOfWork);
            // The tags stay tracked by the request's unit of work, so the snippets that the action
            // loads afterwards come with their CodeTags filled in.
            return codeTagRepository.FindAll()
                                    .Where(x => !string.IsNullOrWhiteSpace(x.Description))
                                    .GroupBy(x => x.Description)
                                    .OrderBy(x => x.Key)
                                    .ToDictionary(x => x.Key, x => x.Count());
        }
    }
}
