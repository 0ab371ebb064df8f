/*
 * Binds WorkspaceLocationRepository to a ServerDataOwnageContext; Context yields null if the
 * shared context is another type.
 */
using DB.Context;

namespace DB.Repository
{
    public class ServerWorkspaceLocationRepository : WorkspaceLocationRepository
    {
        protected ServerDataOwnageContext Context
        {
            get { return _context as ServerDataOwnageContext; }
        }

        public ServerWorkspaceLocationRepository(ServerDataOwnageContext context) 
            : base(context)
        {
        }
    }
}
