/*
 * Asks the local GetAllLanguages endpoint for the language list using the base class credentials
 * and prints its size or the error message.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;

namespace RESTAPI_Test_Client
{
    internal class RESTAPILanguagesRunner : RESTAPIRunnerBase
    {

        internal override void RunSpecificRunnerAPILogic()
        {
            GetLanguagesUsingRegisteredEmailAndPassword();
        }

        private void GetLanguagesUsingRegisteredEmailAndPassword()
        {
            values = new NameValueCollection();
            JSONCredentialInput jsonCredentialInput = new JSONCredentialInput("", emailForWebsite, passwordForWebsite);

            Utilities.AddValue(values, "input", jsonCredentialInput);
            // Posts the JSON credential object as the single "input" form field, mirroring the
            // groupings request except for the endpoint.
            byte[] results = client.UploadValues("http://localhost:8300/Rest/GetAllLanguages", values);

            JSONLanguagesResult jsonLanguagesResult = Utilities.GetValue<JSONLanguagesResult>(results);

            // An empty Languages sequence is reported through ErrorMessage, so zero languages
            // never prints a count.
            if (jsonLanguagesResult.Languages.Any())
            {
                Console.WriteLine(string.Format("Found {0} Languages", jsonLanguagesResult.Languages.Count()));
            }
            else
            {
                Console.WriteLine(jsonLanguagesResult.ErrorMessage);
            }

        }
    }








}
