/*
 * Polls a REST service on a timer. Start reads once, then arms a timer whose callback pauses it,
 * reads again and rearms it every ten minutes. Stop halts and disposes it. Typed results come from
 * named services through GetValue.
 */
using System.Threading;
using System.Threading.Tasks;
using CodeStash.Common.DTOS;

namespace CodeStash.Addin.Core
{
    public class RestModel : CodeStashRestBase
    {
        private Timer _timer;

        public void Start()
        {
            _timer = new Timer(TimerCallback);
            ReadData();
            // A due time of 0 fires the callback at once, and the callback then replaces the 60000
            // ms period.
            _timer.Change(0, 60000);
        }

        private void TimerCallback(object state)
        {
            // Pausing the timer before reading keeps a slow read from overlapping the next tick.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            ReadData();
            _timer.Change(600000, 600000);
        }

        private void ReadData()
        {
            var t = Task.Factory.StartNew(() =>
            {

            });

            Task.WaitAll(t);
        }

        public void Stop()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _timer.Dispose();
        }

        private JSONLanguagesResult RetrieveLanguages()
        {
            return GetValue<JSONLanguagesResult>("GetAllLanguages");
        }

        public JSONGroupingResult RetrieveGroups()
        {
            return GetValue<JSONGroupingResult>("GetAllGroups");
        }

        private static readonly object SyncLock = new object();

        private T GetValue<T>(string restService) where T : class
        {
            return Utilities.GetValue<T>(GetDataFromRestService(restService));
        }
    }
}
