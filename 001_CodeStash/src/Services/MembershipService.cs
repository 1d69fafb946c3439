using System.Web.Security;

namespace CodeStash.Services
{
    /// <summary>
    /// The site's users, through the membership provider that Web.config names. A user's sign-in
    /// token for the add-in is the MembershipUser's Comment.
    /// </summary>
    public class MembershipService : IMembershipService
    {
        public MembershipUser GetUserByUserName(string userName)
        {
            return Membership.GetUser(userName);
        }

        public MembershipUser ValidateUserByEmail(string emailAddress, string password)
        {
            var userName = Membership.GetUserNameByEmail(emailAddress);
            return userName != null && Membership.ValidateUser(userName, password) ? Membership.GetUser(userName) : null;
        }

        public MembershipUser ValidateUserByToken(string emailAddress, string token)
        {
            var userName = Membership.GetUserNameByEmail(emailAddress);
            var user = userName != null ? Membership.GetUser(userName) : null;
            return user != null && !string.IsNullOrEmpty(token) && user.Comment == token ? user : null;
        }
    }
}
