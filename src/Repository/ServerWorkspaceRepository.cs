/*
 * Binds WorkspaceRepository to a ServerDataOwnageContext; Context yields null if the shared
 * context is another type.
 */
using DB.Context;

namespace DB.Repository
{
    public class ServerWorkspaceRepository : WorkspaceRepository
    {
        protected ServerDataOwnageContext Context
        {
            get { return _context as ServerDataOwnageContext; }
        }

        public ServerWorkspaceRepository(ServerDataOwnageContext context) 
            : base(context)
        {
        }
    }
}
