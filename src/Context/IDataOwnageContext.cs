/*
 * Exposes the ACL, workspace and workspace-location tables, with disposal, for contexts that hold
 * ownership data.
 */
using System;
using System.Data.Entity;

namespace DB.Context
{
    public interface IDataOwnageContext : IBraberiaContext, IDisposable
    {
        DbSet<Entity.Acl> Acls { get; set; }

        DbSet<Entity.Workspace> Workspaces { get; set; }

        DbSet<Entity.WorkspaceLocation> WorkspaceLocations { get; set; }
    }
}
