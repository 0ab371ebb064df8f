/*
 * Client-side event description with settable fields. New instances default to waiting for sync as
 * a local change.
 */
using Unity;

namespace DB.Info
{
    public class ClientEventInfo : IClientEventInfo, IEventInfo
    {
        public SyncStatus SyncStatus { get; set; } = SyncStatus.WaitingForSync;

        public SyncType SyncType { get; set; } = SyncType.LocalChange;
        public ClientEventInfo()
        {
        }

        /// <summary>
        /// Sets only the four core fields, so SyncDirection keeps its enum default and HighPriority
        /// stays false.
        /// </summary>
        public ClientEventInfo(EventType eventType ,  NodeType nodeType, string path = "", string roothPath = "")
        {
            EventType = eventType;
            NodeType = nodeType;
            Path = path;
            RoothPath = roothPath;
        }

        public string Path { get; set; }
        public string RoothPath { get; set; }
        public EventType EventType { get; set; }
        public NodeType NodeType { get; set; }
        public SyncDirection SyncDirection { get; set; }
        public bool HighPriority { get; set; }
    }
}
