/*
 * Shared MEF export of ILanguageService, so all importers get one instance. RetrieveLanguages
 * requests GetAllLanguages through the inherited REST helper and converts the raw reply with
 * Utilities.GetValue.
 */
using System;
using System.ComponentModel.Composition;

using CodeStash.Common.DTOS;
using CodeStash.Addin.Core.Interfaces;

namespace CodeStash.Addin.Core
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILanguageService))]
    [Serializable]
    public class LanguageService : CodeStashRestBase, ILanguageService
    {
        public JSONLanguagesResult RetrieveLanguages()
        {
            return Utilities.GetValue<JSONLanguagesResult>(GetDataFromRestService("GetAllLanguages")); 
        }
    }
}
