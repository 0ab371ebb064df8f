/*
 * Abstract EF6 context for access-control, workspace and workspace-location tables. Each
 * constructor hands a SQLite or Postgres connection description straight to the shared base.
 */
using System.Data.Entity;
using DB.Info;

namespace DB.Context
{
    public abstract class DataOwnageContext : BraberiaContext, IDataOwnageContext
    {
        public DataOwnageContext(ISqlLiteInfo databaseInfo)
            : base(databaseInfo)
        {
        }

        public DataOwnageContext(IPostgressInfo databaseInfo)
            : base(databaseInfo)
        {
        }
        public DbSet<Entity.Acl> Acls { get; set; }
        
        public DbSet<Entity.Workspace> Workspaces { get; set; }
        public DbSet<Entity.WorkspaceLocation> WorkspaceLocations { get; set; }
    }
}
