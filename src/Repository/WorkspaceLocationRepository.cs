using DB.Context;
using DB.Entity;
using System;
using System.Linq;

namespace DB.Repository
{
    public class WorkspaceLocationRepository : Repository<WorkspaceLocation>, IWorkspaceLocationRepository
    {
        public WorkspaceLocationRepository(BraberiaContext context)
            : base(context) { }

        /// <summary>
        /// Get the row by workspace and location
        /// </summary>
        /// <returns></returns>
        public WorkspaceLocation GetLocation(string pWorkspaceName, string pLocationId)
        {
            WorkspaceLocation workspaceLoc = new WorkspaceLocation();
            try
            {
                workspaceLoc = Find(w => (w.WorkspaceName == pWorkspaceName && w.LocationId == pLocationId)).First();
            }
            // No matching row leaves the blank object; a database error reaches the caller.
            catch (InvalidOperationException) { }

            return workspaceLoc;
        }
    }
}
