/*
 * Node lookups and deletions are all scoped by a path and a workspace name. DeleteNode also takes
 * the node type, and GetNewNodes also filters by account.
 */
using System.Collections.Generic;
using DB.Entity;

namespace DB.Repository
{
    public interface INodeRepository : IRepository<Node>
    {
        void DeleteNode(string pPath, string workSpace, NodeType type);
        void DeleteTree(string pPath, string workSpace);
        void DeleteByPath(string pPath, string workSpace);
        IEnumerable<Node> GetByParent(string pPath, string workSpace);
        IEnumerable<Node> GetByPath(string pPath, string workSpace);
        /// <summary>
        /// The First variants return a single Node where the others return a sequence.
        /// </summary>
        Node GetFirstByParent(string pPath, string workSpace);
        Node GetFirstByPath(string pPath, string workSpace);
        List<Node> GetNewNodes(string pPath, string pAccountName, string pWorkspaceName);

    }
}
