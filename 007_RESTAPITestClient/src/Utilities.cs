/*
 * Converts between DTOs and JSON with DataContractJsonSerializer for form posts, and optionally
 * encrypts credential strings through EncryptionHelper.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using CodeStash.Common.Enums;
using CodeStash.Common.Encryption;

namespace RESTAPI_Test_Client
{
    public static class Utilities
    {
        internal static DataContractJsonSerializer jss;

        public static string GetStringForWebSiteCall(string valueToEncrypt)
        {
            if (EncryptionHelper.EncryptionEnabled)
                return EncryptionHelper.GetEncryptedValue(valueToEncrypt);
            else
                return valueToEncrypt;
        }

        internal static T GetValue<T>(byte[] results) where T : class
        {
            using (MemoryStream ms = new MemoryStream(results))
            {
                jss = new DataContractJsonSerializer(typeof(T));
                // Reads the whole response body as one JSON object of type T; a body that does not
                // match T's data contract throws.
                return (T)jss.ReadObject(ms);
            }
        }

        internal static void AddValue(NameValueCollection values,string key,object value)
        {
            // Uses the runtime type of value, so a null value fails here with
            // NullReferenceException before anything is added.
            jss = new DataContractJsonSerializer(value.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                jss.WriteObject(ms, value);
                var jsonString = Encoding.UTF8.GetString(ms.ToArray());
                values.Add(key, jsonString);
            }
        }


    }
}
