using DB.Context;
using DB.Entity;
using System;
using System.Linq;

namespace DB.Repository
{
    public class WorkspaceRepository: Repository<Workspace>, IWorkspaceRepository
    {
        public WorkspaceRepository(BraberiaContext context)
            : base(context) { }

        /// <summary>
        /// Get the workspace by name
        /// </summary>
        /// <returns></returns>
        public Workspace GetWorkspace(string pWorkspaceName)
        {
            Workspace workspace = new Workspace();
            try
            {
                workspace = Find(w => w.Name == pWorkspaceName).First();
            }
            // No matching row leaves the blank object; a database error reaches the caller.
            catch (InvalidOperationException) { }

            return workspace;
        }

        /// <summary>
        /// Get the workspace Status by name
        /// </summary>
        /// <returns></returns>
        public string GetWorkspaceIndexstatus(string pWorkspaceName)
        {
            string status = String.Empty;
            try
            {
                status = Find(w => w.Name == pWorkspaceName).Select(ws => ws.IndexStatus).First();
            }
            // No matching row leaves the blank object; a database error reaches the caller.
            catch (InvalidOperationException) { }

            return status;
        }
    }
}
