/*
 * Defines a disposable unit of work that exposes ACL, workspace and workspace-location
 * repositories alongside the underlying BraberiaContext.
 */
using DB.Repository;
using System;

namespace DB.UnifOfWork
{
    public interface IDataOwnageUnitOfWork : IUnitOfWork, IDisposable
    {
        // Repositories
        IAclRepository Acls { get; }
        IWorkspaceRepository Workspaces { get; }
        IWorkspaceLocationRepository WorkspaceLocations { get; }
        BraberiaContext cont { get; }
    }
}
