using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using CodeStash.Common.DataAccess.EntityFramework;
using CodeStash.Common.DataAccess.Repository;

namespace CodeStash.Utils
{
    public static class CodeSnippetUtils
    {
        /// <summary>
        /// The most snippets one page shows.
        /// </summary>
        public const int MaxSnippetsToDisplay = 50;

        /// <summary>
        /// The highlighting style the user chose. This code stores no choice, so every user gets
        /// the site's default style (Content/Site.css).
        /// </summary>
        public static string GetUsersSavedHighlightingCSS(IIdentity identity)
        {
            return "highlight-default";
        }

        /// <summary>
        /// The text at a public http or https address. Each address, redirects included, must lie
        /// outside this machine and the private, link-local and unspecified networks, so the site
        /// reads nothing that only it can reach.
        /// </summary>
        public static string ReadContentFromWebUrl(string url)
        {
            var uri = new Uri(url);
            for (var redirects = 0; redirects <= MaxRedirects; redirects++)
            {
                if ((uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || Dns.GetHostAddresses(uri.DnsSafeHost).Any(IsInternalAddress))
                {
                    throw new ArgumentException("Only public http or https addresses are read", "url");
                }
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.AllowAutoRedirect = false;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    var location = response.Headers[HttpResponseHeader.Location];
                    if ((int)response.StatusCode / 100 != 3 || location == null)
                    {
                        using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                    uri = new Uri(uri, location);
                }
            }
            throw new WebException("Too many redirects");
        }

        private const int MaxRedirects = 50;

        private static bool IsInternalAddress(IPAddress address)
        {
            address = address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address;
            var b = address.GetAddressBytes();
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return IPAddress.IsLoopback(address) || address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || (b[0] & 0xfe) == 0xfc || address.Equals(IPAddress.IPv6Any);
            }
            return b[0] == 0 || b[0] == 10 || b[0] == 127 || (b[0] == 100 && (b[1] & 0xc0) == 64) || (b[0] == 169 && b[1] == 254) || (b[0] == 172 && (b[1] & 0xf0) == 16) || (b[0] == 192 && b[1] == 168) || b[0] >= 224;
        }

        /// <summary>
        /// The first of the 'take' snippets that match, up to MaxSnippetsToDisplay; truncated says
        /// whether some were left out.
        /// </summary>
        public static List<CodeSnippet> TakeAsManySnippetsAsWeCan(ref bool truncated, IRepository<CodeSnippet> codeSnippetRepository, Expression<Func<CodeSnippet, bool>> predicate, int take)
        {
            truncated = take > MaxSnippetsToDisplay;
            return codeSnippetRepository.FindByExp(predicate).OrderBy(x => x.CodeSnippetId).Take(Math.Min(take, MaxSnippetsToDisplay)).ToList();
        }

        public static List<CodeSnippet> AddLanguageCategoryLookups(List<CodeSnippet> codeSnippets, IRepository<Language> languageRepository, IRepository<CodeCategory> categoryRepository)
        {
            foreach (var snippet in codeSnippets)
            {
                snippet.Language = languageRepository.FindBy(x => x.LanguageId == snippet.LanguageId).SingleOrDefault();
                snippet.CodeCategory = categoryRepository.FindBy(x => x.CodeCategoryId == snippet.CodeCategoryId).SingleOrDefault();
            }

            return codeSnippets;
        }
    }
}
