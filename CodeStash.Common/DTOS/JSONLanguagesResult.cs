using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONLanguagesResult : JSONResultBase
    {
        /// <summary>
        /// An error answer carries an empty list, which the clients read as the error.
        /// </summary>
        public JSONLanguagesResult()
        {
            Languages = new List<JSONLanguage>();
        }

        [DataMember]
        public List<JSONLanguage> Languages { get; set; }
    }
}
