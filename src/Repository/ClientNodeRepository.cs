/*
 * Node repository for the SQLite client. Deletions run raw SQL on the Nodes table, and lookups go
 * through the base Find predicate. None of the methods use the workSpace argument, so every query
 * spans all rows. DeleteNode chooses a single-row delete for files and a subtree delete for any
 * other node type.
 */
using DB.Context;
using DB.Entity;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace DB.Repository
{
    public class ClientNodeRepository : NodeRepository
    {
        protected ClientArchiveContext Context
        {
            // The as cast yields null rather than throwing if _context is not a
            // ClientArchiveContext.
            get { return _context as ClientArchiveContext; }
        }

        public ClientNodeRepository(ClientArchiveContext context) 
            : base(context) 
        {
        }

        public override void DeleteByPath(string pPath, string workSpace)
        {
            _archiveContext.Database.ExecuteSqlCommand("DELETE FROM Nodes WHERE Path = @Path", new SQLiteParameter("@Path", pPath));
        }

        public override void DeleteTree(string pPath, string workSpace)
        {
            // Removes descendants only: with '/' as separator, "/a/b" becomes "/a/b/%", which
            // matches "/a/b/c" but not "/a/bc". DeleteByPath then removes the folder's own row.
            _archiveContext.Database.ExecuteSqlCommand("DELETE FROM Nodes WHERE Path like @path;", new SQLiteParameter("@path", pPath + System.IO.Path.DirectorySeparatorChar + "%"));
            DeleteByPath(pPath, workSpace);
        }

        public override IEnumerable<Node> GetByParent(string pPath, string workSpace)
        {
            // Find hands back the query unexecuted, so it runs when the caller enumerates it.
            return Find(node => node.Parent == pPath);
        }

        public override IEnumerable<Node> GetByPath(string pPath, string workSpace)
        {
            return Find(node => node.Path == pPath);
        }

        public override Node GetFirstByParent(string pPath, string workSpace)
        {
            return Find(node => node.Parent == pPath).FirstOrDefault();
        }

        public override Node GetFirstByPath(string pPath, string workSpace)
        {
            return Find(node => node.Path == pPath).FirstOrDefault();
        }

        public override void DeleteNode(string pPath, string workSpace, NodeType type)
        {
            if (type == NodeType.File)
            {
                DeleteByPath(pPath, workSpace);
            }
            else
            {
                DeleteTree(pPath, workSpace);
            }
        }


        /// <summary>
        /// Returns rows whose Path equals pPath; the account and workspace arguments play no part
        /// here.
        /// </summary>
        public override List<Node> GetNewNodes(string pPath, string pAccountName, string pWorkspaceName)
        {
            return Find(node => node.Path == pPath).ToList();
        }
    }

   
}
