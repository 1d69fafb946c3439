using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONGroupingResult : JSONResultBase
    {
        [DataMember]
        public List<JSONGrouping> Grouping { get; set; }
    }
}
