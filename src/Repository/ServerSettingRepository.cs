/*
 * Binds SettingRepository to a ServerArchiveContext; Context yields null if the shared context is
 * another type.
 */
using DB.Context;

namespace DB.Repository
{
    public class ServerSettingRepository : SettingRepository
    {
        protected ServerArchiveContext Context
        {
            get { return _context as ServerArchiveContext; }
        }

        public ServerSettingRepository(ServerArchiveContext context)
            : base(context) 
        {
        }
    }
}
