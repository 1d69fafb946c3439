// Stand-in for the site's sign-in service, whose pages and user store are not part of this code:
// a membership provider over the users that Web.config lists in the provider's "users" attribute,
// as "name|e-mail|password|provider key Guid|token" entries separated by ';'.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Security;

namespace CodeStash.Stubs
{
    public class WebConfigMembershipProvider : MembershipProvider
    {
        private readonly List<string[]> users = new List<string[]>();

        public override void Initialize(string name, NameValueCollection config)
        {
            foreach (var entry in (config["users"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                users.Add(entry.Trim().Split('|'));
            }
            config.Remove("users");
            base.Initialize(name, config);
        }

        public override bool ValidateUser(string username, string password)
        {
            // Names match case-sensitively and failures are never counted, unlike
            // SqlMembershipProvider, which ignores name case and locks a user out after
            // MaxInvalidPasswordAttempts.
            return users.Any(x => x[0] == username && x[2] == password);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            var user = users.FirstOrDefault(x => x[0] == username);
            return user == null ? null : new MembershipUser(Name, user[0], new Guid(user[3]), user[1], null, user[4], true, false,
                                                            DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        public override string GetUserNameByEmail(string email)
        {
            var user = users.FirstOrDefault(x => string.Equals(x[1], email, StringComparison.OrdinalIgnoreCase));
            return user == null ? null : user[0];
        }

        // Nothing in the site calls the rest: the stand-in only signs the listed users in.
        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override int MinRequiredPasswordLength { get { return 1; } }
        public override int PasswordAttemptWindow { get { return 0; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
        public override string PasswordStrengthRegularExpression { get { return null; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return true; } }
        public override bool ChangePassword(string username, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool DeleteUser(string username, bool deleteAllRelatedData) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}
