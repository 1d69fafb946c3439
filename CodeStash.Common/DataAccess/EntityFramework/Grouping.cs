/*
 * A named group of snippets, mapped to table Grouping and keyed by GroupId as set in
 * CodeStashEntities.
 */
namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class Grouping
    {
        public Grouping()
        {
        }

        public Grouping(string description)
        {
            Description = description;
        }

        public int GroupId { get; set; }
        public string Description { get; set; }
    }
}
