/*
 * Internal contract with a single call that returns the available languages.
 */
using System.ComponentModel.Composition;

using CodeStash.Common.DTOS;

namespace CodeStash.Addin.Core.Interfaces
{
    internal interface ILanguageService
    {
        JSONLanguagesResult RetrieveLanguages();
    }
}
