// Stand-in for the site's sign-in pages: signs each request in through HTTP Basic against the
// membership provider, and asks the browser for a user name and password when the site answers 401.
using System;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Security;

namespace CodeStash.Stubs
{
    public class BasicAuthenticationModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                var header = application.Request.Headers["Authorization"];
                if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                var colon = credentials.IndexOf(':');
                if (colon > 0 && Membership.ValidateUser(credentials.Substring(0, colon), credentials.Substring(colon + 1)))
                {
                    application.Context.User = new GenericPrincipal(new GenericIdentity(credentials.Substring(0, colon), "Basic"), new string[0]);
                }
            };

            application.EndRequest += (sender, e) =>
            {
                if (application.Response.StatusCode == 401)
                {
                    application.Response.AddHeader("WWW-Authenticate", "Basic realm=\"CodeStash\"");
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
