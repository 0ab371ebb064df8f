/*
 * Abstract base for node repositories over an ArchiveContext. It declares the path-based lookups
 * and deletes that the SQLite client and PostgreSQL server subclasses implement differently.
 * _archiveContext recasts the inherited _context. In both shown subclasses, DeleteNode dispatches
 * to DeleteByPath for files and to DeleteTree otherwise.
 */
using DB.Context;
using DB.Entity;
using System.Collections.Generic;

namespace DB.Repository
{
    public abstract class NodeRepository : Repository<Node>, INodeRepository
    {
        protected ArchiveContext _archiveContext
        {
            get { return _context as ArchiveContext; }
        }
        protected NodeRepository(ArchiveContext context) 
            : base(context)
        {
        }


        public abstract void DeleteByPath(string pPath, string workSpace);
        public abstract void DeleteTree(string pPath, string workSpace);

        public abstract IEnumerable<Node> GetByParent(string pPath, string workSpace);
        public abstract IEnumerable<Node> GetByPath(string pPath, string workSpace);
        public abstract Node GetFirstByParent(string pPath, string workSpace);
        public abstract Node GetFirstByPath(string pPath, string workSpace);
        public abstract void DeleteNode(string pPath, string workSpace, NodeType type);
        public abstract List<Node> GetNewNodes(string pPath, string pAccountName, string pWorkspaceName);
    }
}
