/*
 * Base unit of work for an archive database. Subclass constructors fill in its event, node and
 * setting repositories, and it also exposes the underlying context.
 */
using System.Data.Entity;
using DB.Context;
using DB.Repository;

namespace DB.UnifOfWork
{
    public abstract class ArchiveUnitOfWork : UnitOfWork, IArchiveUnitOfWork
    {
        protected ArchiveContext Archivecontext { get { return _context as ArchiveContext; } }
        public IEventRepository Events { get; protected set; }
        public INodeRepository Nodes { get; protected set; }
        public ISettingRepository Settings { get; protected set; }

        public BraberiaContext BraberiaContext { get { return this._context; } }

        protected ArchiveUnitOfWork(ArchiveContext context) : base(context)
        {
        }

        public void Vacuum()
        {
            // VACUUM cannot run inside a transaction, so none is opened for it.
            Archivecontext.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "VACUUM");
        }
    }
}
