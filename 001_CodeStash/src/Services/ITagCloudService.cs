using System.Collections.Generic;

namespace CodeStash.Services
{
    public interface ITagCloudService
    {
        /// <summary>
        /// Each tag and the number of snippets that carry it.
        /// </summary>
        IDictionary<string, int> GetTagCloud();
    }
}
