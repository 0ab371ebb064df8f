namespace DB.Info
{
    public class ServerEventInfo : IServerEventInfo, IEventInfo
    {
        public string Path { get; set; }
        public string RoothPath { get; set; }
        public EventType EventType { get; set; }
        public NodeType NodeType { get; set; }
        /**
         * workspace name of the target location
         * NOT the workspace of originating event
         **/
        public string WorkspaceName { get; set; }
        /**
         * The locationId where the event originated
         **/
        public string LocationId { get; set; }
        /**
         * creationDstamp of the originating timestamp
         **/
        public string CreationDstamp { get; set; } // "2019-05-13 13:02:54.517"

        public ServerEventInfo(
            EventType eventType,
            NodeType nodeType,
            string path = "",
            string roothPath = ""
        )
        {
            EventType = eventType;
            NodeType = nodeType;
            Path = path;
            RoothPath = roothPath;
        }
    }
}
