using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

namespace CodeStash.WebTests
{
    /// <summary>
    /// One signed-in user of the running site (http://127.0.0.1:8300/), with its own cookies.
    /// </summary>
    public class SiteClient
    {
        public const string Site = "http://127.0.0.1:8300/";
        private readonly HttpClient client;

        public SiteClient(string userName, string password)
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Site) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
        }

        public static SiteClient TestUser() { return new SiteClient("test.user", "YOUR_PASSWORD"); }
        public static SiteClient OtherUser() { return new SiteClient("other.user", "OTHER_PASSWORD"); }

        public string Get(string path)
        {
            return client.GetAsync(path).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Posts as the site's script does (unless ajax is false), with the antiforgery token of
        /// the form on tokenPage when one is given.
        /// </summary>
        public string Post(string path, IDictionary<string, string> form, string tokenPage = null, bool ajax = true)
        {
            form = new Dictionary<string, string>(form);
            if (tokenPage != null)
            {
                form["__RequestVerificationToken"] = Regex.Match(Get(tokenPage), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            }
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(form) };
            if (ajax)
            {
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            }
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Adds a snippet through the add form and answers its id, or 0 when the add failed.
        /// </summary>
        public int AddSnippet(string title, string category, string group, string tags, string code = "int i = 0;")
        {
            var answer = Post("CodeSnippet/Add", new Dictionary<string, string>
            {
                { "Title", title }, { "Description", "about " + title }, { "NewCodeCategoryName", category },
                { "NewGroupingName", group }, { "LanguageId", "3" }, { "Tags", tags }, { "Visibility", "3" }, { "ActualCode", code }
            }, "CodeSnippet/Index");
            var id = Regex.Match(answer, "codeSnippetId=([0-9]+)");
            return id.Success ? int.Parse(id.Groups[1].Value) : 0;
        }
    }
}
