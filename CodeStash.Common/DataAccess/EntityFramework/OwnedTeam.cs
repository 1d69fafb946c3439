/*
 * A team with its owner and description, mapped to table OwnedTeam. The constructor leaves TeamId
 * unset, so the key is generated when the row is saved.
 */
using System;

namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class OwnedTeam
    {
        public OwnedTeam()
        {
        }

        public OwnedTeam(Guid teamOwnerAspMembershipUserId, string teamDescription)
        {
            TeamOwnerAspMembershipUserId = teamOwnerAspMembershipUserId;
            TeamDescription = teamDescription;
        }

        public int TeamId { get; set; }
        public Guid TeamOwnerAspMembershipUserId { get; set; }
        public string TeamDescription { get; set; }
    }
}
