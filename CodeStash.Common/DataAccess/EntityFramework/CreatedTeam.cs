using System;

namespace CodeStash.Common.DataAccess.EntityFramework
{
    /// <summary>
    /// One member of a team: the users of one TeamId see each other's TeamOnly snippets.
    /// </summary>
    public class CreatedTeam
    {
        public CreatedTeam()
        {
        }

        public CreatedTeam(int teamId, Guid aspMembershipUserId)
        {
            TeamId = teamId;
            AspMembershipUserId = aspMembershipUserId;
        }

        public int CreatedTeamId { get; set; }
        public int TeamId { get; set; }
        public Guid AspMembershipUserId { get; set; }
    }
}
