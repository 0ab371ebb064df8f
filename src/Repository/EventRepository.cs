/*
 * Shared event logic for client and server archives, with store-specific queries left abstract.
 * Events are keyed by a relative backslash path. GetParentPaths expands that path into cumulative
 * prefixes, which GetParentEvents and HasEventForPathAndTypes match against. Create and the status
 * setters cut a root prefix off the path before lookup. Create then either inserts an Event built
 * from the info, or, for client info, re-queues the existing one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB.Context;
using DB.Entity;
using DB.Helpers;
using DB.Info;

namespace DB.Repository
{
    public abstract class EventRepository : Repository<Event>, IEventRepository
    {
        public abstract List<Event> GetEventsByWorkspace(string workspaceName);
        public abstract List<Event> GetNewEvents(string workspaceName, string locationId, DateTime syncFromDstamp, string accountName);
        public abstract int GetNewEventCount(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName);
        public abstract int GetNewEventCountByLocationID(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName);
        public abstract Tuple<bool, string> FullSyncRequired(string pWorkspaceName, string pLocationId, string pAccountName);
        public abstract void Reset();
        public abstract List<Event> GetByStatusAndDirection(IEventInfo info);
        public abstract List<Event> GetByStatusAndDirectionWithPrio(IEventInfo info);
        public abstract Event CreateIfParentExists(string pFilePath);
        public abstract List<Event> ClearEvents();

        /// <summary>
        /// `as` gives null if the stored context is not an ArchiveContext.
        /// </summary>
        protected ArchiveContext _archiveContext { get { return _context as ArchiveContext; } }

        protected EventRepository(ArchiveContext context) : base(context)
        {
        }

        public Event GetByPath(string path)
        {
            // If several rows share a path, only the first is seen; null when none exists.
            return _archiveContext.Events.Where(e => e.Path == path).FirstOrDefault();
        }

        public Event DeleteByPath(string path)
        {
            var ret = Find(e => e.Path == path).FirstOrDefault();
            if (ret != null)
            {
                Remove(ret);
            }
            return ret;
        }

        public bool HasEventForPathAndTypes(List<EventType> eventTypes, string path)
        {
            var paths = GetParentPaths(path);

            paths.Add(path);

            // Event types are compared by enum name because the column holds strings; a match on
            // the path or on any ancestor counts.
            var newEventTypes = new List<string>();

            foreach (var eventType in eventTypes)
            {
                newEventTypes.Add(eventType.ToString());
            }

            return _archiveContext.Events.Any(o => newEventTypes.Contains(o.EventType) && paths.Contains(o.Path));
        }

        /// <summary>
        /// Returns all parent events regardless of status
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public List<Event> GetParentEvents(string path)
        {
            var lstPaths = GetParentPaths(path);
            return _archiveContext.Events.Where(o => lstPaths.Contains(o.Path)).ToList();
        }

        /// <summary>
        /// Builds cumulative prefixes that include the path itself and skip empty segments:
        /// "\a\\b\c.txt" gives "a", "a\b", "a\b\c.txt". A path with only forward slashes yields a
        /// single entry.
        /// </summary>
        public List<string> GetParentPaths(string path)
        {
            var ret = new List<string>();
            var tmppath = "";

            var pathList = path.Split('\\');
            foreach (var folder in pathList)
            {
                if (folder == "")
                {
                    continue;
                }

                tmppath += !string.IsNullOrEmpty(tmppath) ? "\\" + folder : folder;
                ret.Add(tmppath);
            }
            return ret;
        }

        public List<Event> Create(IEnumerable<string> paths, IEventInfo info)
        {
            var ret = new List<Event>();
            foreach (var path in paths)
            {
                ret.Add(Create(path, info));
            }

            return ret;
        }

        public Event Create(string path, IEventInfo info)
        {
            // The ordinal, case-sensitive cut keeps the last character of the root: root
            // "C:\data\" and path "C:\data\a\b.txt" give "\a\b.txt", which is then normalized. A
            // path not starting with the root is used unchanged.
            if (!string.IsNullOrEmpty(info.RoothPath) && path.StartsWith(info.RoothPath, StringComparison.Ordinal))
            {
                path = path.Substring(info.RoothPath.Length - 1);
            }

            path = PathHelper.NormalizeRelativePath(path);

            var ret = GetByPath(path);

            if (ret == null)
            {
                // New client events are always files queued as ToSync. The info object itself is
                // modified before the Event is built from it.
                if (info is IClientEventInfo)
                {
                    info.NodeType = NodeType.File;
                    info.Path = path;
                    (info as IClientEventInfo).SyncStatus = SyncStatus.ToSync;
                    ret = new Event(info);
                    Add(ret);
                }
                else if (info is IServerEventInfo)
                {
                    // Server info keeps its own node type and status; only the normalized path is
                    // written back.
                    info.Path = path;
                    ret = new Event(info);
                    Add(ret);
                }

                // Info of any other kind adds nothing and returns null.
                return ret;
            }

            // An existing event changes only for client info. It is re-queued as ToSync, takes the
            // new type and direction, and is marked high priority whatever the info says. For
            // server info it is returned unchanged.
            if (info is IClientEventInfo)
            {
                var clientInfo = info as IClientEventInfo;
                ret.SyncStatus = SyncStatus.ToSync.ToString();
                ret.EventType = clientInfo.EventType.ToString();
                ret.SyncDirection = clientInfo.SyncDirection.ToString();
                ret.IsHighPriority = true;
                Update(ret);
            }
            return ret;
        }

        public Event ClearEvent(string path, string roothPath)
        {
            if (!string.IsNullOrEmpty(roothPath) && path.StartsWith(roothPath, StringComparison.Ordinal))
            {
                path = path.Substring(roothPath.Length - 1);
            }
            // No normalization is applied here. The separator left by the root cut is trimmed from
            // both ends, so "\a\b.txt" looks up "a\b.txt" where the platform separator is a
            // backslash.
            path = path.Trim(Path.DirectorySeparatorChar);
            return GetByPath(path);
        }

        public Event SetEventStatus(string path, string roothPath, SyncStatus status)
        {
            if (!string.IsNullOrEmpty(roothPath) && path.StartsWith(roothPath, StringComparison.Ordinal))
            {
                path = path.Substring(roothPath.Length - 1);
            }
            path = path.Trim(Path.DirectorySeparatorChar);
            var ret = GetByPath(path);
            if (ret != null)
            {
                ret.SyncStatus = status.ToString();
                Update(ret);
            }
            return ret;
        }

        /// <summary>
        /// Sets the sync status of all events in the table
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<Event> SetEventStatusForAll(SyncStatus status)
        {
            var ret = new List<Event>();
            foreach (var eve in GetAll())
            {
                // Rows already in the target status are skipped, so the result holds only the
                // events actually changed.
                if (eve.SyncStatus == status.ToString())
                {
                    continue;
                }
                eve.SyncStatus = status.ToString();
                Update(eve);
                ret.Add(eve);
            }
            return ret;
        }

        public List<Event> DeleteByStatus(SyncStatus status)
        {
            // The matches are materialized first. Each is then removed through DeleteByPath, which
            // looks its path up again and removes the first event it finds.
            var ret = Find(e => e.SyncStatus == status.ToString()).ToList();
            foreach (var eve in ret)
            {
                DeleteByPath(eve.Path);
            }
            return ret;
        }

        public List<Event> UpdateRange(List<Event> events)
        {
            foreach (var eve in events)
            {
                Update(eve);
            }
            return events;
        }
    }
}
