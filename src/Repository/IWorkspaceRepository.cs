/*
 * Fetches a workspace by name, or only its index status as a string.
 */
using DB.Entity;

namespace DB.Repository
{
    public interface IWorkspaceRepository : IRepository<Workspace>
    {
        Workspace GetWorkspace(string pWorkspaceName);

        string GetWorkspaceIndexstatus(string pWorkspaceName);
    }
}
