/*
 * Appends log lines to one file under App_Data.
 */
using System;
using System.IO;
using System.Web.Hosting;

namespace CodeStash.Services
{
    /// <summary>
    /// Appends each message, with its time and level, to App_Data/CodeStash.log.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        /// <summary>
        /// A static lock object, so concurrent requests in this process append whole lines one at a
        /// time.
        /// </summary>
        private static readonly object SyncLock = new object();

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            lock (SyncLock)
            {
                // MapPath resolves the file on each call. Each line is the time in the 'u'
                // pattern, then the level, then the message.
                File.AppendAllText(HostingEnvironment.MapPath("~/App_Data/CodeStash.log"),
                                   string.Format("{0:u} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
