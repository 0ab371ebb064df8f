/*
 * Groups the ACL, workspace and workspace-location repositories over one context. The properties
 * stay null until a subclass constructor assigns them, and cont exposes that context.
 */
using DB.Context;
using DB.Repository;

namespace DB.UnifOfWork
{
    public abstract class DataOwnageUnitOfWork : UnitOfWork, IDataOwnageUnitOfWork
    {
        public IAclRepository Acls { get; protected set; }

        public IWorkspaceRepository Workspaces { get; protected set; }

        public IWorkspaceLocationRepository WorkspaceLocations { get; protected set; }
        
        public DataOwnageUnitOfWork(BraberiaContext context) : base(context)
        {
        }

        public BraberiaContext cont { get { return this._context; } }
    }
}
