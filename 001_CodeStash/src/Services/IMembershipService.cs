using System.Web.Security;

namespace CodeStash.Services
{
    public interface IMembershipService
    {
        MembershipUser GetUserByUserName(string userName);

        /// <summary>
        /// The user with this e-mail address whose password is the one given, else null.
        /// </summary>
        MembershipUser ValidateUserByEmail(string emailAddress, string password);

        /// <summary>
        /// The user with this e-mail address whose sign-in token is the one given, else null.
        /// </summary>
        MembershipUser ValidateUserByToken(string emailAddress, string token);
    }
}
