/*
 * Carries one language over the REST API as its id and name. JSONLanguagesResult returns a list of
 * these.
 */
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONLanguage
    {
        public JSONLanguage(int languageId, string language)
        {
            LanguageId = languageId;
            Language = language;
        }

        [DataMember]
        public int LanguageId { get; set; }

        [DataMember]
        public string Language { get; set; }
    }
}
