/*
 * Maps archive entities to tables in the public schema with lowercase column names, and lets one
 * context type serve several workspaces by giving the node table a per-workspace name. The suffix
 * is fixed in the constructor and read while building the model. It is also exposed as the model
 * cache key, so each workspace gets its own model.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DB.Context
{
    public class ServerArchiveContext : ArchiveContext, IDbModelCacheKeyProvider
    {
        /// <summary>
        /// Empty by default, so the single-argument constructor maps nodes to the plain
        /// filesystemindex table.
        /// </summary>
        private string _indexTableSuffix = "";
        /// <summary>
        /// EF6 builds and caches one model per context type unless IDbModelCacheKeyProvider
        /// supplies a key. Returning the suffix makes each workspace build its own model; without
        /// it, every workspace would reuse the first workspace's node table name.
        /// </summary>
        public string CacheKey => _indexTableSuffix;
        public ServerArchiveContext(PostgresInfo databaseInfo) :
           base(databaseInfo) { }

        public ServerArchiveContext(PostgresInfo databaseInfo, string workspaceName) :
            base(databaseInfo)
        {
            // For workspace "alpha" this gives "_alpha", so nodes map to filesystemindex_alpha; a
            // null name formats as empty and yields just "_".
            _indexTableSuffix = String.Format("_{0}", workspaceName);
        }

        /// <summary>
        /// Runs once per distinct cache key, not once per instance, so anything read here must be
        /// settled by the constructor.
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
            modelBuilder.Entity<Entity.Event>().ToTable("event", "public");
            modelBuilder.Entity<Entity.Event>().Property(e => e.Path).HasColumnName("path");
            modelBuilder.Entity<Entity.Event>().Property(e => e.NodeType).HasColumnName("nodetype");
            modelBuilder.Entity<Entity.Event>().Property(e => e.EventType).HasColumnName("eventtype");
            modelBuilder.Entity<Entity.Event>().Property(e => e.Parent).HasColumnName("parent");
            modelBuilder.Entity<Entity.Event>().Property(e => e.WorkspaceName).HasColumnName("workspacename");
            modelBuilder.Entity<Entity.Event>().Property(e => e.LocationId).HasColumnName("locationid");
            modelBuilder.Entity<Entity.Event>().Property(e => e.CreationDstamp).HasColumnName("creationdstamp");

            // These client-side sync properties have no column in the server event table, so they
            // are left unmapped.
            modelBuilder.Entity<Entity.Event>().Ignore(e => e.HighPriority);
            modelBuilder.Entity<Entity.Event>().Ignore(e => e.SyncStatus);
            modelBuilder.Entity<Entity.Event>().Ignore(e => e.SyncDirection);
            modelBuilder.Entity<Entity.Event>().Ignore(e => e.SyncType);
            modelBuilder.Entity<Entity.Event>().Ignore(e => e.IsHighPriority);
        }

        private void SetupNode(DbModelBuilder modelBuilder)
        {
            // The only table whose name depends on the instance; the event and setting tables stay
            // shared across workspaces.
            modelBuilder.Entity<Entity.Node>().ToTable(String.Format("filesystemindex{0}", _indexTableSuffix), "public");
            modelBuilder.Entity<Entity.Node>().Property(n => n.WorkspaceName).HasColumnName("workspacename");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Path).HasColumnName("path");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Hash).HasColumnName("hash");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Mtime).HasColumnName("mtime");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Ctime).HasColumnName("ctime");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Hidden).HasColumnName("hidden");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Size).HasColumnName("size");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Type).HasColumnName("type");
            modelBuilder.Entity<Entity.Node>().Property(n => n.ReadOnly).HasColumnName("readonly");
            modelBuilder.Entity<Entity.Node>().Property(n => n.Parent).HasColumnName("parent");

        }
        private void SetupSetting(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Entity.Setting>().ToTable("setting", "public");
            modelBuilder.Entity<Entity.Setting>().Property(s => s.Name).HasColumnName("name");
            modelBuilder.Entity<Entity.Setting>().Property(s => s.Value).HasColumnName("value");
        }
    }
}
