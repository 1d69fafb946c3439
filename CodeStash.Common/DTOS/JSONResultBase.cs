using System.Runtime.Serialization;

namespace CodeStash.Common.DTOS
{
    /// <summary>
    /// Every answer of the site's REST API carries ErrorMessage instead of its data when the
    /// sign-in, the input or the work fails.
    /// </summary>
    [DataContract]
    public abstract class JSONResultBase
    {
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
