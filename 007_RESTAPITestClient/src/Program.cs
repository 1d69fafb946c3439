/*
 * Runs only the search requests against the local service, then waits for Enter so the console
 * output stays visible.
 */
using System;
using System.Runtime.Serialization.Json;
using CodeStash.Common.DTOS;

namespace RESTAPI_Test_Client
{
    class Program
    {
        static void Main(string[] args)
        {
            RESTAPISearchRunner runner = new RESTAPISearchRunner();
            runner.RunSpecificRunnerAPILogic();

            Console.ReadLine();
        }
    }
}
