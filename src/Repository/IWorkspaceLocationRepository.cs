/*
 * Looks up one workspace location by workspace name and location id.
 */
using DB.Entity;

namespace DB.Repository
{
    public interface IWorkspaceLocationRepository : IRepository<WorkspaceLocation>
    {
        WorkspaceLocation GetLocation(string pWorkspaceName, string pLocationId);
    }
}
