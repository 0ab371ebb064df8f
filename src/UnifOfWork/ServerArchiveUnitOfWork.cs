/*
 * Server counterpart of the client archive unit of work: the same three repository slots are
 * filled with server implementations on one archive context.
 */
using DB.Context;
using DB.Entity;
using DB.Repository;

namespace DB.UnifOfWork
{
    public class ServerArchiveUnitOfWork : ArchiveUnitOfWork
    {
        public ServerArchiveUnitOfWork(ServerArchiveContext context) : base(context)
        {
            Events = new ServerEventRepository(context);
            Nodes = new ServerNodeRepository(context);
            Settings = new ServerSettingRepository(context);
        }
    }
}
