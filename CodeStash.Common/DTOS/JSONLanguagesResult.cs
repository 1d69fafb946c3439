using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONLanguagesResult : JSONResultBase
    {
        [DataMember]
        public List<JSONLanguage> Languages { get; set; }
    }
}
