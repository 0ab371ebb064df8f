/*
 * SQLite-backed archive context that maps Event, Node and Setting onto fixed table and column
 * names through the fluent model builder. The constructor turns off automatic change detection and
 * save-time validation. The mapping in OnModelCreating, plus any change marking callers do
 * themselves, therefore decides what gets written. Server-only event fields are left unmapped, so
 * only the client side of an Event is persisted.
 */
using System;
using System.Data.Entity;
using DB.Entity;

namespace DB.Context
{
    public class ClientArchiveContext : ArchiveContext, IArchiveContext
    {
        public ClientArchiveContext(SqliteInfo databaseInfo) : base(databaseInfo)
        {
            // With detection off, SaveChanges does not notice edits to entities it already tracks
            // unless DetectChanges runs or the entry state is set to Modified. Entities added
            // through DbSet.Add still register.
            Configuration.AutoDetectChangesEnabled = false;
            // SaveChanges skips entity validation, so only database constraints can reject bad
            // values.
            Configuration.ValidateOnSaveEnabled = false;
        }

        /// <summary>
        /// EF builds and caches the model once per context type, so mapping edits take effect only
        /// when the AppDomain starts again.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            SetupEvent(modelBuilder);
            SetupNode(modelBuilder);
            SetupSetting(modelBuilder);
            base.OnModelCreating(modelBuilder);
        }

        private void SetupEvent(DbModelBuilder modelBuilder)
        {
            //Table name
            modelBuilder.Entity<Event>()
                .ToTable($"Event");

            // Properties
            modelBuilder.Entity<Event>()
                .Property(e => e.Path)
                .HasColumnName("Path");
            modelBuilder.Entity<Event>()
                .Property(e => e.NodeType)
                .HasColumnName("NodeType");
            modelBuilder.Entity<Event>()
                .Property(e => e.EventType)
                .HasColumnName("EventType");
            modelBuilder.Entity<Event>()
                .Property(e => e.Parent)
                .HasColumnName("Parent");
            modelBuilder.Entity<Event>()
                .Property(e => e.HighPriority)
                .HasColumnName("HighPriority");
            modelBuilder.Entity<Event>()
                .Property(e => e.SyncStatus)
                .HasColumnName("SyncStatus");
            modelBuilder.Entity<Event>()
                .Property(e => e.SyncDirection)
                .HasColumnName("SyncDirection");
            modelBuilder.Entity<Event>()
                .Property(e => e.SyncType)
                .HasColumnName("SyncType");
            // WorkspaceName, LocationId and CreationDstamp are filled only from server event info.
            // Ignoring them keeps EF from expecting those columns in the Event table.
            modelBuilder.Entity<Event>()
                .Ignore(e => e.WorkspaceName);
            modelBuilder.Entity<Event>()
                .Ignore(e => e.LocationId);
            modelBuilder.Entity<Event>()
                .Ignore(e => e.CreationDstamp);
            // IsHighPriority is computed from the HighPriority string, so only that string is
            // stored, as "True" or "False".
            modelBuilder.Entity<Event>()
                .Ignore(e => e.IsHighPriority);
        }

        private void SetupNode(DbModelBuilder modelBuilder)
        {
            //Table name
            modelBuilder.Entity<Node>()
                .ToTable($"Nodes");


            // Properties
            modelBuilder.Entity<Node>()
                .Property(n => n.WorkspaceName)
                .HasColumnName("Workspacename");
            modelBuilder.Entity<Node>()
                .Property(n => n.Path)
                .HasColumnName("Path");
            modelBuilder.Entity<Node>()
                .Property(n => n.Hash)
                .HasColumnName("Hash");
            modelBuilder.Entity<Node>()
                .Property(n => n.Mtime)
                .HasColumnName("Mtime");
            modelBuilder.Entity<Node>()
                .Property(n => n.Ctime)
                .HasColumnName("Ctime");
            modelBuilder.Entity<Node>()
                .Property(n => n.Hidden)
                .HasColumnName("Hidden");
            modelBuilder.Entity<Node>()
                .Property(n => n.Size)
                .HasColumnName("Size");
            modelBuilder.Entity<Node>()
                .Property(n => n.Type)
                .HasColumnName("Type");
            modelBuilder.Entity<Node>()
                .Property(n => n.ReadOnly)
                .HasColumnName("ReadOnly");
            modelBuilder.Entity<Node>()
                .Property(n => n.Parent)
                .HasColumnName("Parent");
        }

        private void SetupSetting(DbModelBuilder modelBuilder)
        {
            //Table name
            modelBuilder.Entity<Setting>()
                .ToTable($"Settings");

            // Properties
            modelBuilder.Entity<Setting>()
                .Property(n => n.Name)
                .HasColumnName("Name");
            modelBuilder.Entity<Setting>()
                .Property(n => n.Value)
                .HasColumnName("Value");
        }
    }
}
