/*
 * Abstract EF6 context exposing node, event and setting tables. Each constructor passes a SQLite
 * or Postgres connection description straight to the shared base context.
 */
using System.Data.Entity;
using DB.Entity;

namespace DB.Context
{
    public abstract class ArchiveContext : BraberiaContext, IArchiveContext
    {
        public ArchiveContext(ISqlLiteInfo databaseInfo)
            : base(databaseInfo)
        {
        }
        public ArchiveContext(IPostgressInfo databaseInfo)
            : base(databaseInfo)
        {
        }

        public DbSet<Node> Nodes { get; set; }
        public DbSet<Event> Events { get; set; }
        public DbSet<Setting> Settings { get; set; }
    }
}
