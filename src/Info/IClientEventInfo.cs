/*
 * Extends event data with the sync direction, status, type and priority that a client tracks.
 */
namespace DB.Info
{
    public interface IClientEventInfo : IEventInfo
    {
        SyncDirection SyncDirection { get; set; }
        SyncStatus SyncStatus { get; set; }
        SyncType SyncType { get; set; }
        bool HighPriority { get; set; }
    }
}
