/*
 * Fills the ACL, workspace and workspace-location repositories with server implementations, all
 * built on the one ServerDataOwnageContext passed in.
 */
using DB.Context;
using DB.Repository;

namespace DB.UnifOfWork
{
    public class ServerDataOwnageUnitOfWork : DataOwnageUnitOfWork
    {
        public ServerDataOwnageUnitOfWork(ServerDataOwnageContext context) : base(context)
        {
            Acls = new ServerAclRepository(context);
            Workspaces = new ServerWorkspaceRepository(context);
            WorkspaceLocations = new ServerWorkspaceLocationRepository(context);
        }
    }
}
