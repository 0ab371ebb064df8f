/*
 * Maps ownership data (ACL entries, workspaces and workspace locations) onto tables in the public
 * schema with lowercase column names, for contexts built from PostgreSQL connection info. The
 * attribute ties the context to a DbConfiguration, so provider registration happens before the
 * model is built. OnModelCreating sets the default schema first, then runs each entity's mapping,
 * then the base mapping. Because the schema is set first, the ToTable calls below give only a
 * table name.
 */
using System.Data.Entity;

namespace DB.Context
{
    /// <summary>
    /// EF reads this attribute to choose the configuration class, and creates that class before any
    /// model building, so its provider setup applies to this context.
    /// </summary>
    [DbConfigurationType(typeof(BraberiaContextConfig))]
    public class ServerDataOwnageContext : DataOwnageContext
    {
        public ServerDataOwnageContext(PostgresInfo databaseInfo) : base(databaseInfo) { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, the unqualified ToTable names below would fall back to EF's default
            // schema, dbo.
            modelBuilder.HasDefaultSchema("public");
            SetupAcl(modelBuilder);
            SetupWorkspace(modelBuilder);
            SetupWorkspaceLocation(modelBuilder);
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Each property is mapped explicitly to a lowercase column, so the PascalCase property
        /// names never reach SQL; renaming a property means keeping its mapping here in step.
        /// </summary>
        private void SetupAcl(DbModelBuilder modelBuilder)
        {
            // Resolves to public.acl through the default schema set above.
            modelBuilder.Entity<Entity.Acl>().ToTable("acl");
            modelBuilder.Entity<Entity.Acl>().Property(a => a.AccountName).HasColumnName("accountname");
            modelBuilder.Entity<Entity.Acl>().Property(a => a.WorkspaceName).HasColumnName("workspacename");
            modelBuilder.Entity<Entity.Acl>().Property(a => a.AccessType).HasColumnName("accesstype");
            modelBuilder.Entity<Entity.Acl>().Property(a => a.Path).HasColumnName("path");
        }
        /// <summary>
        /// Covers the workspace's storage paths, quota and disk-usage fields, timestamps, storage
        /// backend and index status.
        /// </summary>
        private void SetupWorkspace(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Entity.Workspace>().ToTable("workspace");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.Name).HasColumnName("name");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.Path).HasColumnName("path");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.RevisionPath).HasColumnName("revisionpath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.TrashPath).HasColumnName("trashpath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.QuarantinePath).HasColumnName("quarantinepath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.ArchivePath).HasColumnName("archivepath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.ThumbnailPath).HasColumnName("thumbnailpath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.RootAlias).HasColumnName("rootalias");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.LastUpdatedStamp).HasColumnName("lastupdatedstamp");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.CreationDstamp).HasColumnName("creationdstamp");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.DiskUsage).HasColumnName("diskusage");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.DiskUsageDstamp).HasColumnName("diskusagedstamp");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.Quota).HasColumnName("quota");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.QuotaWarningLevel).HasColumnName("quotawarninglevel");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.ImagePath).HasColumnName("imagepath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.TempPath).HasColumnName("temppath");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.StorageBackend).HasColumnName("storagebackend");
            modelBuilder.Entity<Entity.Workspace>().Property(w => w.IndexStatus).HasColumnName("indexstatus");
            base.OnModelCreating(modelBuilder);
        }
        /// <summary>
        /// Holds the per-location sync stamps and the stolen flag for a workspace location.
        /// </summary>
        private void SetupWorkspaceLocation(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Entity.WorkspaceLocation>().ToTable("Workspacelocation");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.LocationId).HasColumnName("locationid");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.WorkspaceName).HasColumnName("workspacename");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.SyncNextFromDstamp).HasColumnName("syncnextfromdstamp");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.SyncStartDstamp).HasColumnName("syncstartdstamp");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.SyncStopDstamp).HasColumnName("syncstopdstamp");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.SyncFromDstamp).HasColumnName("syncfromdstamp");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.LastFullSyncDstamp).HasColumnName("lastfullsyncdstamp");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.Stolen).HasColumnName("stolen");
            modelBuilder.Entity<Entity.WorkspaceLocation>().Property(wl => wl.CreationDstamp).HasColumnName("creationdstamp");
            base.OnModelCreating(modelBuilder);
        }
    }
}
