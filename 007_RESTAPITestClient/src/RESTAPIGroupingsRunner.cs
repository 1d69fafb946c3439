/*
 * Asks the local GetAllGroups endpoint for the groupings visible to the base class credentials and
 * prints how many came back, or the error message.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;

namespace RESTAPI_Test_Client
{
    internal class RESTAPIGroupingsRunner : RESTAPIRunnerBase
    {

        internal override void RunSpecificRunnerAPILogic()
        {
            GetGroupingUsingRegisteredEmailAndPassword();

          
        }

        private void GetGroupingUsingRegisteredEmailAndPassword()
        {
            values = new NameValueCollection();
            JSONCredentialInput jsonCredentialInput = new JSONCredentialInput("", emailForWebsite, passwordForWebsite);

            Utilities.AddValue(values, "input", jsonCredentialInput);
            // Only credentials are posted; values is reset first because it is the static
            // collection shared with every runner.
            byte[] results = client.UploadValues("http://localhost:8300/Rest/GetAllGroups", values);

            JSONGroupingResult jsonGroupingResult = Utilities.GetValue<JSONGroupingResult>(results);

            // An empty Grouping sequence is treated like a failure and prints ErrorMessage instead
            // of a count of zero.
            if (jsonGroupingResult.Grouping.Any())
            {
                Console.WriteLine(string.Format("Found {0} Groupings", jsonGroupingResult.Grouping.Count()));
            }
            else
            {
                Console.WriteLine(jsonGroupingResult.ErrorMessage);
            }

        }
    }








}
