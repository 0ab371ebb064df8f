/*
 * Declares event storage operations beyond the basic repository. These cover creating events for
 * one or many paths from shared event info, and lookups by path, workspace, parent paths, or
 * status and direction. They also cover counts of new events for a workspace location and account
 * since a timestamp, status updates, clearing and deletion.
 */
using System;
using System.Collections.Generic;
using DB.Entity;
using DB.Info;

namespace DB.Repository
{
    public interface IEventRepository : IRepository<Event>
    {
        /// <summary>
        /// One info object is shared across all the given paths.
        /// </summary>
        List<Event> Create(IEnumerable<string> paths, IEventInfo info);
        Event Create(string path, IEventInfo info);
        Event CreateIfParentExists(string filePath);
        Event GetByPath(string path);
        List<Event> GetEventsByWorkspace(string workspaceName);
        List<Event> GetByStatusAndDirection(IEventInfo info);
        List<Event> GetByStatusAndDirectionWithPrio(IEventInfo info);
        List<Event> GetNewEvents(string workspaceName, string locationId, DateTime syncFromDstamp, string accountName);
        int GetNewEventCount(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName);
        int GetNewEventCountByLocationID(string pWorkspaceName, string pLocationId, DateTime pSyncFromDstamp, string pAccountName);
        bool HasEventForPathAndTypes(List<EventType> eventTypes, string path);
        List<Event> GetParentEvents(string path);
        List<string> GetParentPaths(string path);
        /// <summary>
        /// Status updates are keyed by both the path and the root path.
        /// </summary>
        Event SetEventStatus(string path, string roothPath, SyncStatus status);
        List<Event> SetEventStatusForAll(SyncStatus status);
        List<Event> UpdateRange(List<Event> events);
        void Reset();
        /// <summary>
        /// Returns a flag paired with a string, not a bool alone.
        /// </summary>
        Tuple<bool, string> FullSyncRequired(string pWorkspaceName, string pLocationId, string pAccountName);
        Event ClearEvent(string path, string roothPath);
        List<Event> ClearEvents();
        List<Event> DeleteByStatus(SyncStatus status);
        Event DeleteByPath(string pPath);
    }
}
