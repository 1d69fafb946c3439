/*
 * Carries one group over the REST API as its id and description. JSONGroupingResult returns a list
 * of these.
 */
using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    [DataContract]
    public class JSONGrouping
    {
        public JSONGrouping(int groupId, string description)
        {
            GroupId = groupId;
            Description = description;
        }

        [DataMember]
        public int GroupId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
