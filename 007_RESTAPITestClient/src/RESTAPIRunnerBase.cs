/*
 * Holds what every runner shares: credentials prepared once per instance, plus one static
 * WebClient and one static form collection used by all subclasses.
 */
using System.Collections.Specialized;
using System.Net;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;

namespace RESTAPI_Test_Client
{
    internal abstract class RESTAPIRunnerBase
    {
        //Call Website Specific Encryption libraries
        internal readonly string emailForWebsite;  
        internal readonly string passwordForWebsite;  
        internal readonly string openIdForWebsite;        

        internal abstract void RunSpecificRunnerAPILogic();

        /// <summary>
        /// Each value goes through GetStringForWebSiteCall, so it is encrypted when
        /// EncryptionHelper reports encryption enabled and sent as plain text otherwise.
        /// </summary>
        public RESTAPIRunnerBase()
        {
            emailForWebsite = Utilities.GetStringForWebSiteCall("test.user@mail.example");  
            passwordForWebsite = Utilities.GetStringForWebSiteCall("YOUR_PASSWORD");          
        }


        internal static WebClient client = new WebClient();
        internal static NameValueCollection values = new NameValueCollection();

    }
}
