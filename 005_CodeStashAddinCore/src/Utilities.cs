using System.IO;
using System.Runtime.Serialization.Json;

namespace CodeStash.Addin.Core
{
    public static class Utilities
    {
        /// <summary>
        /// Reads the site's JSON answer as a T.
        /// </summary>
        public static T GetValue<T>(byte[] results) where T : class
        {
            using (var stream = new MemoryStream(results))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
