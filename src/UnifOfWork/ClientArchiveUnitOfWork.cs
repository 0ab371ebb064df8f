/*
 * Binds the archive unit of work to the client archive context and builds all three client
 * repositories on that one context object.
 */
using DB.Context;
using DB.Entity;
using DB.Repository;

namespace DB.UnifOfWork
{
    public class ClientArchiveUnitOfWork : ArchiveUnitOfWork
    {
        public ClientArchiveUnitOfWork(ClientArchiveContext context) : base(context)
        {
            Events = new ClientEventRepository(context);
            Nodes = new ClientNodeRepository(context);
            Settings = new ClientSettingRepository(context);
        }
    }
}
