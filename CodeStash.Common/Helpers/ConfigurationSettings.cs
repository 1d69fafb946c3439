using System.Configuration;

namespace CodeStash.Common.Helpers
{
    public static class ConfigurationSettings
    {
        /// <summary>
        /// The site's address, ending in '/': the appSetting CodeStashWebAddress, else this machine's site.
        /// </summary>
        public static string CodeStashWebAddress
        {
            get { return ConfigurationManager.AppSettings["CodeStashWebAddress"] ?? "http://localhost:8300/"; }
        }
    }
}
