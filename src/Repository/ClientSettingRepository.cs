/*
 * Binds SettingRepository to a ClientArchiveContext; Context yields null if the shared context is
 * another type.
 */
using DB.Context;

namespace DB.Repository
{
    public class ClientSettingRepository : SettingRepository
    {
        protected ClientArchiveContext Context
        {
            get { return _context as ClientArchiveContext; }
        }

        public ClientSettingRepository(ClientArchiveContext context) 
            : base(context) 
        {
        }
    }
}
