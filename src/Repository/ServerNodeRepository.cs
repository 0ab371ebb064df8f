/*
 * Node repository for PostgreSQL that scopes each lookup and delete to a workspace. Deletes run
 * raw SQL against filesystemindex with named Npgsql parameters. Lookups go through the base Find
 * predicate and run at once through ToList or FirstOrDefault. GetNewNodes reads a per-workspace
 * table named filesystemindex_ plus the workspace name. It first checks the account's Acls and the
 * form of the workspace name, then limits the children of a path to those the Acls cover.
 */
using DB.Context;
using DB.Entity;
using DB.Ioc;
using DB.UnifOfWork;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Unity;

namespace DB.Repository
{
    public class ServerNodeRepository : NodeRepository
    {
        protected ServerArchiveContext Context
        {
            // The as cast yields null rather than throwing if _context is not a
            // ServerArchiveContext.
            get { return _context as ServerArchiveContext; }
        }

        public ServerNodeRepository(ServerArchiveContext context) 
            : base(context)
        {
        }

        public override void DeleteByPath(string pPath, string workSpace)
        {
            var paramPath = new NpgsqlParameter("@Path", pPath);
            var paramWs = new NpgsqlParameter("@ws", workSpace);
            // The parameters bind by name, so their order in this call does not matter.
            Context.Database.ExecuteSqlCommand("DELETE FROM filesystemindex WHERE workspacename = @ws AND path = @Path;", paramWs, paramPath);
        }

        public override void DeleteTree(string pPath, string workSpace)
        { 
            // LIKE's wildcards and escape character in the folder's own path match only themselves.
            var paramPath = new NpgsqlParameter("@path", Regex.Replace(pPath + System.IO.Path.DirectorySeparatorChar, @"[\\%_]", @"\$0") + "%");
            var paramWs = new NpgsqlParameter("@ws", workSpace);
            // Removes everything under the folder first. Example with '/' as separator: "/a_b"
            // becomes "/a\_b/%", which matches "/a_b/c" but not "/axb/c" or "/a_b" itself.
            Context.Database.ExecuteSqlCommand("DELETE FROM filesystemindex WHERE workspacename = @ws AND path like @path;", paramWs, paramPath);

            // Removes the folder's own row, which the prefix pattern above does not match.
            DeleteByPath(pPath, workSpace);
        }

        public override IEnumerable<Node> GetByParent(string pPath, string workSpace)
        {
            // ToList runs the query here, whereas the client version returns it unexecuted.
            return Find(node => node.Parent == pPath && node.WorkspaceName == workSpace).ToList();
        }

        public override IEnumerable<Node> GetByPath(string pPath, string workSpace)
        {
            return Find(node => node.Path == pPath && node.WorkspaceName == workSpace).ToList();
        }

        public override Node GetFirstByParent(string pPath, string workSpace)
        {
            return Find(node => node.Parent == pPath  && node.WorkspaceName == workSpace).FirstOrDefault();
        }

        public override Node GetFirstByPath(string pPath, string workSpace)
        {
            return Find(node => node.Path == pPath && node.WorkspaceName == workSpace).FirstOrDefault();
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

        public override List<Node> GetNewNodes(string pPath, string pAccountName, string pWorkspaceName)
        {
            List<Node> newNodes = new List<Node>();

            List<Acl> permissions;
            // The Acls are read and the unit of work disposed before the node query runs.
            using (IDataOwnageUnitOfWork _uow = DbContainer.Get().Resolve<IDataOwnageUnitOfWork>())
            {
                permissions = _uow.Acls.GetPermissions(pAccountName, pWorkspaceName);
            }
            if (permissions.Count == 0)
            {
                return newNodes;
            }
            // The workspace name is placed into the table name with String.Format, not passed as a
            // parameter. Only names made entirely of word characters pass; any other name, null
            // included, returns an empty list.
            if (!Regex.IsMatch(pWorkspaceName ?? String.Empty, @"^\w+$"))
            {
                return newNodes;
            }
            else if (permissions.Any(p => String.IsNullOrEmpty(p.Path) || p.Path == "/"))
            {
                // Unlike the event queries, any Acl with a null, empty or "/" path lifts the path
                // filter, returning every child of pPath.
                newNodes = Context.Database.SqlQuery<Node>(String.Format("SELECT * FROM filesystemindex_{0} WHERE parent = @p0 ", pWorkspaceName),
                 pPath).ToList();
            }
            else
            {
                // @p0 is pPath, and each Acl adds one parameter that is used twice, so a row
                // passes when its parent or its own path equals an Acl path exactly. Example: Acl
                // "/docs" with pPath "/" returns only the "/docs" row itself.
                List<object> parameters = new List<object> { pPath };
                String permissionClause = "(";
                for (int i = 0; i < permissions.Count(); i++)
                {
                    String paramName = "@p" + parameters.Count;
                    parameters.Add(permissions[i].Path);
                    permissionClause += "(parent = " + paramName + " OR path = " + paramName + " )";
                    if (i < permissions.Count() - 1)
                    {
                        permissionClause += "OR ";
                    }
                }
                permissionClause += ")";
                newNodes = Context.Database.SqlQuery<Node>(String.Format("SELECT * FROM filesystemindex_{0} WHERE parent = @p0 AND ", pWorkspaceName) + permissionClause,
                        parameters.ToArray()).ToList();
            }

            return newNodes;
        }
    }
}
