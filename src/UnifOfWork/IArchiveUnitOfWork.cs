/*
 * Bundles the event, node and setting repositories with their BraberiaContext for one unit of
 * work, plus a Vacuum operation.
 */
using DB.Context;
using DB.Repository;

namespace DB.UnifOfWork
{
    public interface IArchiveUnitOfWork : IUnitOfWork
    {
        BraberiaContext BraberiaContext { get; }

        IEventRepository Events { get; }

        INodeRepository Nodes { get; }

        ISettingRepository Settings { get; }

        void Vacuum();
    }
}
