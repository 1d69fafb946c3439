/*
 * Exposes the language list held in memory by an implementing cache.
 */
using System.Collections.Generic;
using CodeStash.Common.DTOS;

namespace CodeStash.Addin.Core.Interfaces
{
    public interface IDataCache
    {
        List<JSONLanguage> Languages { get; }
    }
}
