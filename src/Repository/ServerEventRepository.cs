/*
 * Answers server-side event queries over PostgreSQL, limited to the paths an account may see.
 * GetNewEvents, GetNewEventCount and GetNewEventCountByLocationID each load the account's Acl rows
 * through a short-lived IDataOwnageUnitOfWork from DbContainer. They return empty or zero when
 * there are none, and query the whole workspace when the first Acl's path is root. Otherwise they
 * OR together one escaped LIKE prefix per Acl path. FullSyncRequired combines workspace and
 * location timestamps with those counts to decide whether a full sync is needed. Client-only
 * operations return empty results or null.
 */
using DB.Context;
using DB.Entity;
using DB.Ioc;
using DB.UnifOfWork;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using Unity;

namespace DB.Repository
{
    public class ServerEventRepository : EventRepository
    {
        /// <summary>
        /// Used only by FullSyncRequired, as a negative offset from DateTime.Now.
        /// </summary>
        private const int FULLSYNCEXPIRY_SECONDS = 2592000; // 30 days, before a full sync is demanded.
        /// <summary>
        /// The format is fixed-width and zero-padded, with the largest field first, so comparing
        /// these strings with &gt;= follows time order.
        /// </summary>
        private const string DSTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff"; // creationdstamp is text in this form, as in Event.CreationDstamp.

        protected ServerArchiveContext Context
        {
            get { return _context as ServerArchiveContext; }
        }

        public ServerEventRepository(ServerArchiveContext context) 
            : base(context)
        {
        }

        public override List<Event> GetEventsByWorkspace(string workspaceName)
        {
            return Find(e => e.WorkspaceName == workspaceName).ToList();
        }

        /// <summary>
        /// Get new events by workspace, locationid and dstamp
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="locationId"></param>
        /// <param name="syncFromDstamp"></param>
        /// <param name="accountName"></param>
        /// <returns></returns>
        public override List<Event> GetNewEvents(string workspaceName, string locationId, DateTime syncFromDstamp, string accountName)
        {
            List<Event> newEvents = new List<Event>();
            List<Acl> permissions;
            // The unit of work is disposed before the event query runs; only the permission list
            // is kept.
            using (IDataOwnageUnitOfWork _uow = DbContainer.Get().Resolve<IDataOwnageUnitOfWork>())
            {
                permissions = _uow.Acls.GetPermissions(accountName, workspaceName);
            }
            if (permissions.Count == 0)
            {
                return newEvents;
            }
            else if (permissions.First().Path == null || permissions.First().Path == "/" || permissions.First().Path == String.Empty)
            {
                // Only the first Acl is checked here: if its path is null, empty or "/", no path
                // filter is added, even when later Acls are narrower. Events whose locationid
                // equals locationId are excluded.
                newEvents = Context.Database.SqlQuery<Event>("SELECT * FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid != @p2",
                workspaceName, syncFromDstamp.ToString(DSTAMP_FORMAT), locationId).ToList();
            }
            else
            {
                // @p0 to @p2 are fixed, and each Acl adds one parameter named after the current
                // list size, so names match positions. Example: Acls "/docs" and "/a_b" give
                // "(filepath LIKE @p3 OR filepath LIKE @p4 )" with values "/docs/%" and "/a\_b/%".
                List<object> parameters = new List<object> { workspaceName, syncFromDstamp.ToString(DSTAMP_FORMAT), locationId };
                String permissionClause = "(";
                for (int i = 0; i < permissions.Count(); i++)
                {
                    permissionClause += "filepath LIKE @p" + parameters.Count + " ";
                    // A backslash is put before each backslash, % and _, so they match literally
                    // under PostgreSQL's default LIKE escape; the added "/" keeps "/docs" from
                    // matching "/docsold".
                    parameters.Add(Regex.Replace(permissions[i].Path + "/", @"[\\%_]", @"\$0") + "%");
                    if (i < permissions.Count() - 1)
                    {
                        permissionClause += "OR ";
                    }
                }
                permissionClause += ")";
                // Only placeholders are concatenated into the SQL text; every value travels as a
                // parameter.
                newEvents = Context.Database.SqlQuery<Event>("SELECT * FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid != @p2 AND " + permissionClause,
                   parameters.ToArray()).ToList();
            }

            return newEvents;
        }

        public override int GetNewEventCount(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName)
        {
            int eventCount = 0;
            List<Acl> permissions;
            using (IDataOwnageUnitOfWork _uow = DbContainer.Get().Resolve<IDataOwnageUnitOfWork>())
            {
                permissions = _uow.Acls.GetPermissions(pAccountName, pWorkspaceName);
            }
            if (permissions.Count == 0)
            {
                return eventCount;
            }
            else if (permissions.First().Path == null || permissions.First().Path == "/" || permissions.First().Path == String.Empty)
            {
                // PostgreSQL's COUNT(*) returns bigint, hence SqlQuery<long> followed by the int
                // cast.
                eventCount = (int)
                Context.Database.SqlQuery<long>("SELECT COUNT(*) FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid != @p2",
                    pWorkspaceName, pSyncFromDstamp.ToString(DSTAMP_FORMAT), pLocationId).Single();
            }
            else
            {
                // Builds the same clause as GetNewEvents; keep the three methods in step when
                // changing the filter.
                List<object> parameters = new List<object> { pWorkspaceName, pSyncFromDstamp.ToString(DSTAMP_FORMAT), pLocationId };
                String permissionClause = "(";
                for (int i = 0; i < permissions.Count(); i++)
                {
                    permissionClause += "filepath LIKE @p" + parameters.Count + " ";
                    parameters.Add(Regex.Replace(permissions[i].Path + "/", @"[\\%_]", @"\$0") + "%");
                    if (i < permissions.Count() - 1)
                    {
                        permissionClause += "OR ";
                    }
                }
                permissionClause += ")";
                eventCount = (int)
                Context.Database.SqlQuery<long>("SELECT COUNT(*) FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid != @p2 AND " +permissionClause,
                    parameters.ToArray()).Single();
            }

            return eventCount;
        }

        public override int GetNewEventCountByLocationID(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName)
        {
            int eventCount = 0;
            List<Acl> permissions;
            using (IDataOwnageUnitOfWork _uow = DbContainer.Get().Resolve<IDataOwnageUnitOfWork>())
            {
                permissions = _uow.Acls.GetPermissions(pAccountName, pWorkspaceName);
            }
            if (permissions.Count == 0)
            {
                return eventCount;
            }
            else if (permissions.First().Path == null || permissions.First().Path == "/" || permissions.First().Path == String.Empty)
            {
                // Differs from GetNewEventCount only in locationid = @p2, so it counts the given
                // location's own events.
                eventCount = (int)
                Context.Database.SqlQuery<long>("SELECT COUNT(*) FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid = @p2",
                    pWorkspaceName, pSyncFromDstamp.ToString(DSTAMP_FORMAT), pLocationId).Single();
            }
            else
            {
                List<object> parameters = new List<object> { pWorkspaceName, pSyncFromDstamp.ToString(DSTAMP_FORMAT), pLocationId };
                String permissionClause = "(";
                for (int i = 0; i < permissions.Count(); i++)
                {
                    permissionClause += "filepath LIKE @p" + parameters.Count + " ";
                    parameters.Add(Regex.Replace(permissions[i].Path + "/", @"[\\%_]", @"\$0") + "%");
                    if (i < permissions.Count() - 1)
                    {
                        permissionClause += "OR ";
                    }
                }
                permissionClause += ")";
                eventCount = (int)
                Context.Database.SqlQuery<long>("SELECT COUNT(*) FROM event WHERE workspacename = @p0 AND creationdstamp >= @p1 AND locationid = @p2 AND " + permissionClause,
                    parameters.ToArray()).Single();
            }

            return eventCount;
        }

        /// <summary>
        /// Determines if a full synchronization is required by comparing locationinfo 
        /// and workspace data in the db against event data.
        /// </summary>
        /// <returns></returns>
        public override Tuple<bool, string> FullSyncRequired(string pWorkspaceName, string pLocationId, string pAccountName)
        {
            // Stays empty when no full sync is needed.
            var reason = "";

            WorkspaceLocation workspaceLoc;
            Workspace workspace;
            // GetWorkspace and GetLocation return a newly constructed object, not null, when no
            // row matches.
            using (IDataOwnageUnitOfWork _uow = DbContainer.Get().Resolve<IDataOwnageUnitOfWork>())
            {
                workspace = _uow.Workspaces.GetWorkspace(pWorkspaceName);
                workspaceLoc = _uow.WorkspaceLocations.GetLocation(pWorkspaceName, pLocationId);
            }

            // Checks run in order: no recorded sync point; then, if the last full sync is over 30
            // days old, a workspace change after SyncFromDstamp; otherwise a change at or after
            // it, followed by the event counts.
            if (workspaceLoc.SyncFromDstamp == DateTime.MinValue)
            {
                reason = "No known previous sync interval, happens on initial sync";
                return new Tuple<bool, string>(true, reason);
            }

            //a timeout period for a full index, to avoid indexing all the time in high change environments.
            if (workspaceLoc.LastFullSyncDstamp < DateTime.Now.AddSeconds(FULLSYNCEXPIRY_SECONDS * -1))
            {
                // Even with the window expired, a workspace not updated after the location's sync
                // point needs no full sync.
                if (workspace.LastUpdatedStamp > workspaceLoc.SyncFromDstamp)
                {
                    reason = "FullSync interval expired";
                    return new Tuple<bool, string>(true, reason);
                }
            }
            else if (workspace.LastUpdatedStamp >= workspaceLoc.SyncFromDstamp)
            {
                //New events count
                int eventCount = this.GetNewEventCount(workspace.Name, workspaceLoc.LocationId, workspaceLoc.SyncFromDstamp, pAccountName);

                // Counts events from other locations since SyncFromDstamp. Strictly more than 1000
                // demands a full sync: 1001 does, 1000 does not.
                if (eventCount > 1000)
                {
                    reason = "More than 1000 events";
                    return new Tuple<bool, string>(true, reason);
                }
                else if (eventCount == 0 ) 
                { // If no events from other clients, must just be local events, check if anything local not updated yet
                    // COUNT is never negative, so <= 0 means zero. The workspace changed while
                    // neither other locations nor this one logged events, so a full sync is
                    // demanded.
                    int internalEventCount = this.GetNewEventCountByLocationID(workspace.Name, workspaceLoc.LocationId, workspaceLoc.SyncFromDstamp, pAccountName);
                    if (internalEventCount <= 0) 
                    {
                        reason = "No paths to sync, but the last modified date was updated (missed paths)";
                        return new Tuple<bool, string>(true, reason);
                    }
                }

            }

            // Reached when nothing changed since SyncFromDstamp, the expired window saw no change,
            // 1 to 1000 other events exist, or none exist but local events do.
            return new Tuple<bool, string>(false, reason);
        }
        public override void Reset() { }
        public override List<Event> GetByStatusAndDirection(DB.Info.IEventInfo info)
        {
            return new List<Event>(); //Not used, only used on client
        }
        public override List<Event> GetByStatusAndDirectionWithPrio(DB.Info.IEventInfo info)
        {
            return new List<Event>(); //Not used, only used on client
        }
        /// <summary>
        /// Returns null rather than creating an event.
        /// </summary>
        public override Event CreateIfParentExists(string pFilePath) { return null; }
        public override List<Event> ClearEvents() { return new List<Event>(); }
        }
    }
