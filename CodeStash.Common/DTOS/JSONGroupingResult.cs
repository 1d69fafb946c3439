using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONGroupingResult : JSONResultBase
    {
        /// <summary>
        /// An error answer carries an empty list, which the clients read as the error.
        /// </summary>
        public JSONGroupingResult()
        {
            Grouping = new List<JSONGrouping>();
        }

        [DataMember]
        public List<JSONGrouping> Grouping { get; set; }
    }
}
