/*
 * Loads the language list once through the registered IRestService, then fetches groups from
 * "GetAllGroups" right away and again every ten minutes on a timer. Start must run before Stop,
 * because Stop uses the timer that Start creates.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using CodeStash.Addin.Core.Interfaces;
using CodeStash.Common.DTOS;

namespace CodeStash.Addin.Core.Model
{
    public class RestModel : CodeStashRestBase, IRestModelService, IDataCache
    {
        private static readonly object SyncLock = new object();
        private Timer timer = null;
        List<JSONLanguage> _languages;

        
        public void Start()
        {
            // Languages is only assigned here, so it stays null until Start runs and is not
            // refreshed by the timer.
            this.ReadLanguages();
            // The groups are read again every 10 minutes.
            this.timer = new Timer(this.TimerCallback, null, 600000, 600000);
            
            // The timer is created before this first read, so its first tick comes 600000 ms (ten
            // minutes) after this point.
            this.ReadData();
        }

        public List<JSONLanguage> Languages
        {
            get { return _languages; }
            private set { _languages = value; }
        }

        /// <summary>
        /// Runs on a thread-pool thread, and pausing the timer around ReadData keeps reads from
        /// overlapping.
        /// </summary>
        private void TimerCallback(object state)
        {
            // Disable the timer while we get fresh data
            this.timer.Change(-1,-1);
            this.ReadData();
            
            // Start the timer again in 10 minutes
            this.timer.Change(600000, 600000);
        }

        private void ReadData()
        {
            JSONGroupingResult group = null;

            Task taskRetrieveGroups = Task.Factory.StartNew((() =>
                {
                    group = this.RetrieveGroups();

                }));

            // Blocks the caller until the REST call finishes; an exception from RetrieveGroups
            // surfaces here as an AggregateException.
            Task.WaitAll(taskRetrieveGroups);
        }

        private void ReadLanguages()
        {
            // Get returns null if no IRestService was registered, and the next line would then
            // throw.
            var restService = ServiceContainer.Instance.Get<IRestService>();

            var language = restService.RetrieveLanguages();
            Languages = language.Languages;
        }

        /// <summary>
        /// Throws if Start was never called, because timer is still null.
        /// </summary>
        public void Stop()
        {
            this.timer.Change(-1, -1);
            this.timer.Dispose();
        }

        private JSONGroupingResult RetrieveGroups()
        {
            return this.GetValue<JSONGroupingResult>("GetAllGroups");
        }

        /// <summary>
        /// Fetches raw data for the named REST service through the base class and converts it to T
        /// with Utilities.GetValue.
        /// </summary>
        private T GetValue<T>(string restService) where T : class
        {
            var existingItems = this.GetDataFromRestService(restService);
            return Utilities.GetValue<T>(existingItems);
        }
    }
}
