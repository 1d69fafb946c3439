/*
 * An Entity Framework Core context for the PostgreSQL database that doubles as the unit of work.
 * Repositories take their DbSet from it, and Commit saves all their queued changes in one
 * SaveChanges call. The connection string is fixed in the constructor and used when OnConfiguring
 * runs.
 */
using System.Configuration;
using CodeStash.Common.DataAccess.UnitOfWork;
using Microsoft.EntityFrameworkCore;

namespace CodeStash.Common.DataAccess.EntityFramework
{
    /// <summary>
    /// The CodeStash database (PostgreSQL). "name=X" reads connection string X from the program's
    /// config file; anything else is the connection string itself.
    /// </summary>
    public class CodeStashEntities : DbContext, IUnitOfWork
    {
        private readonly string connectionString;

        public CodeStashEntities(string nameOrConnectionString)
        {
            // Substring(5) drops the five characters of "name=", so "name=CodeStash" looks up the
            // entry CodeStash. An absent entry makes the indexer return null, and reading
            // .ConnectionString then throws.
            connectionString = nameOrConnectionString.StartsWith("name=")
                ? ConfigurationManager.ConnectionStrings[nameOrConnectionString.Substring(5)].ConnectionString
                : nameOrConnectionString;
        }

        public DbSet<Language> Languages { get; set; }
        public DbSet<Visibility> Visibilities { get; set; }
        public DbSet<CodeCategory> CodeCategories { get; set; }
        public DbSet<Grouping> Groupings { get; set; }
        public DbSet<CodeSnippet> CodeSnippets { get; set; }
        public DbSet<CodeTag> CodeTags { get; set; }
        public DbSet<CreatedTeam> CreatedTeams { get; set; }
        public DbSet<OwnedTeam> OwnedTeams { get; set; }

        public void Commit()
        {
            SaveChanges();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(connectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Tables and columns carry the entities' own names (see CodeStash.sql).
            modelBuilder.Entity<Language>().ToTable("Language").Property(x => x.Language1).HasColumnName("Language");
            modelBuilder.Entity<Visibility>().ToTable("Visibility");
            modelBuilder.Entity<CodeCategory>().ToTable("CodeCategory");
            // This key is set explicitly because Entity Framework's convention looks for Id or
            // GroupingId, not GroupId. OwnedTeam's TeamId below needs the same treatment.
            modelBuilder.Entity<Grouping>().ToTable("Grouping").HasKey(x => x.GroupId);
            // CodeTag has no navigation back to its snippet, so the relationship names CodeSnippet
            // by type and gives MatchingSnippetId as its foreign key, a name that doesn't follow
            // convention.
            modelBuilder.Entity<CodeTag>().ToTable("CodeTag").HasOne<CodeSnippet>().WithMany(x => x.CodeTags).HasForeignKey(x => x.MatchingSnippetId);
            modelBuilder.Entity<CreatedTeam>().ToTable("CreatedTeam");
            modelBuilder.Entity<OwnedTeam>().ToTable("OwnedTeam").HasKey(x => x.TeamId);

            var snippet = modelBuilder.Entity<CodeSnippet>().ToTable("CodeSnippet");
            snippet.HasOne(x => x.CodeCategory).WithMany(x => x.CodeSnippets).HasForeignKey(x => x.CodeCategoryId);
            // GroupId is an int?, so this link is optional and a snippet may have no group.
            snippet.HasOne(x => x.Grouping).WithMany().HasForeignKey(x => x.GroupId);
            snippet.HasOne(x => x.Language).WithMany().HasForeignKey(x => x.LanguageId);
            // The key property is named Visibility and the navigation Visibility1, so the pair has
            // to be tied together here explicitly.
            snippet.HasOne(x => x.Visibility1).WithMany().HasForeignKey(x => x.Visibility);
        }
    }
}
