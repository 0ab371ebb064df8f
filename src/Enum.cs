/*
 * Shared enums for event kinds, sync status, direction and type, access level and node kind.
 */
namespace DB
{
    /// <summary>
    /// Numbered from 1, so default(EventType) is 0 and matches no named member.
    /// </summary>
    public enum EventType      
    { 
        Conflict = 1,
        DataUpdated = 2,
        Deleted = 3,
        New = 4,
        PropertiesUpdated = 5,
        FailedPath = 6
    }
    public enum ReplicaEventType { DataUpdated, Deleted, New, UnisonRename }
    public enum SyncStatus { ToSync, Syncing, WaitingForSync }
    public enum SyncDirection { TwoWay, ServerToClient, ClientToServer }
    public enum SyncType { FailedPath, LocalChange, RemoteChange }
    public enum RequiredAccess { ReadOnly, ReadWrite }
    public enum NodeType { Directory, File }
}
