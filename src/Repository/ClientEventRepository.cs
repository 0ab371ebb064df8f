/*
 * Implements the client side of the event store on the client archive database. Workspace,
 * location, account and timestamp arguments are ignored: listings return every event, and the
 * count and full-sync checks return fixed values. Status queries compare enum names stored as
 * strings, and Reset rewrites every row with raw SQL. CreateIfParentExists queues a file event
 * only when some folder above it is already waiting to sync, and the file takes that folder's
 * direction and priority.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using DB.Context;
using DB.Entity;
using DB.Info;

namespace DB.Repository
{
    public class ClientEventRepository : EventRepository
    {
        protected ClientArchiveContext Context { get { return _context as ClientArchiveContext; } }

        public ClientEventRepository(ClientArchiveContext context) : base(context)
        {
        }

        public override List<Event> GetEventsByWorkspace(string workspaceName)
        {
            // The workspace name is not used; every event in the table is returned.
            return GetAll().ToList();
        }

        public override int GetNewEventCount(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName)
        {
            return 0;
        }

        public override int GetNewEventCountByLocationID(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName)
        {
            return 0;
        }

        public override Tuple<bool, string> FullSyncRequired(string pWorkspaceName, string pLocationId, string pAccountName)
        {
            return new Tuple<bool, string>(false, "no");

        }

        public override List<Event> GetNewEvents(string workspaceName, string locationId, DateTime syncFromDstamp, string accountName)
        {
            return GetAll().ToList();
        }

        public override void Reset()
        {
            // Both updates touch every row: HighPriority becomes the string "False" and SyncStatus
            // the ToSync name, so every event is queued again at normal priority.
            Context.Database.ExecuteSqlCommand("UPDATE Event Set HighPriority = @p0", new SQLiteParameter(@"@p0", "False"));
            Context.Database.ExecuteSqlCommand("UPDATE Event Set SyncStatus = @p0", new SQLiteParameter(@"@p0", SyncStatus.ToSync.ToString()));
        }

        public override List<Event> GetByStatusAndDirection(IEventInfo info)
        {
            var ret = new List<Event>();

            // Only client event info carries status and direction; any other info yields an empty
            // list.
            if (info is IClientEventInfo)
            {
                var clientInfo = info as IClientEventInfo;
                ret = Context.Events.Where(e => e.SyncStatus == clientInfo.SyncStatus.ToString() && e.SyncDirection == clientInfo.SyncDirection.ToString()).ToList();
            }
            return ret;
        }

        public override List<Event> GetByStatusAndDirectionWithPrio(IEventInfo info)
        {
            var ret = new List<Event>();

            if (info is IClientEventInfo)
            {
                var clientInfo = info as IClientEventInfo;
                ret = Context.Events.Where(e =>
                                e.SyncStatus == clientInfo.SyncStatus.ToString() &&
                                e.SyncDirection == clientInfo.SyncDirection.ToString() &&
                                e.HighPriority == clientInfo.HighPriority.ToString()).ToList();
            }
            return ret;
        }

        public override Event CreateIfParentExists(string pFilePath)
        {
            // GetParentPaths splits only on backslashes, so forward slashes are converted before
            // any lookup.
            pFilePath = pFilePath.Replace("/", @"\");
            var foundParentEvent = false;
            var syncDir = SyncDirection.TwoWay;
            var hasHighPrio = false;
            Event fileEvent = GetByPath(pFilePath);
            if (fileEvent != null)
            {
                //If the new event for the file already exist
                if (fileEvent.SyncStatus == SyncStatus.ToSync.ToString())
                {
                    return null;
                }
            }
            // GetParentPaths also returns the file's own path, but an event for it cannot be
            // ToSync at this point. So only ancestors that are waiting to sync shape the result.
            foreach (var parentEvent in GetParentEvents(pFilePath))
            {
                if (parentEvent.SyncStatus != SyncStatus.ToSync.ToString())
                {
                    continue;
                }

                if (parentEvent.IsHighPriority)
                {
                    hasHighPrio = true;
                }
                // If every waiting ancestor has the same direction, that direction is kept. Any
                // disagreement gives TwoWay: the first ancestor sets its direction, and a second
                // one with a different direction lands here and forces TwoWay, which later
                // ancestors cannot undo.
                if (foundParentEvent && parentEvent.SyncDirection != syncDir.ToString())
                {
                    syncDir = SyncDirection.TwoWay;
                }
                else
                {
                    syncDir = (SyncDirection)Enum.Parse(typeof(SyncDirection), parentEvent.SyncDirection);
                }

                foundParentEvent = true;
            }

            // Create either adds a new ToSync file event, or re-queues an existing non-ToSync
            // event for this path with the merged direction.
            if (foundParentEvent)
            {
                var clientEventInfo = new ClientEventInfo { Path = pFilePath, EventType = EventType.New, SyncDirection = syncDir, HighPriority = hasHighPrio };
                return Create(pFilePath, clientEventInfo);
            }
            return null;
        }

        /// <summary>
        /// Returns all events and truncates the event table
        /// </summary>
        /// <returns></returns>
        public override List<Event> ClearEvents()
        {
            var evts = GetAll();
            Context.Database.ExecuteSqlCommand("DELETE FROM Event");
            return evts.ToList();
        }
    }
}
