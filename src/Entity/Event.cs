/*
 * Persistable event row built from client or server event info. It converts enum fields to their
 * string names and derives Parent from Path. Client info also fills the sync fields and priority,
 * while server info fills workspace, location and timestamp. Equality and hashing use the same six
 * fields, so duplicate events collapse in sets and dictionaries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DB.Entity;
using DB.Helpers;
using DB.Info;

namespace DB.Entity
{
    public class Event : Entity
    {
        public Event()
        {
        }

        public Event(IEventInfo info)
        {
            // Both checks run independently, so an object implementing both interfaces gets both
            // sets of fields. Null info, or info matching neither interface, leaves every property
            // null.
            if (info is IClientEventInfo) InitWithClientInfo(info as IClientEventInfo);
            if (info is IServerEventInfo) InitWithServerInfo(info as IServerEventInfo);
        }

        private void InitializeInfo(IEventInfo info)
        {
            EventType = info.EventType.ToString();
            NodeType = info.NodeType.ToString();
            Path = info.Path;
            // Parent is the Path text before its last separator: "docs/a.txt" gives "docs", and a
            // top-level path gives "". A null Path makes GetParent throw.
            Parent = PathHelper.GetParent(Path);
        }
        private void InitWithClientInfo(IClientEventInfo info)
        {
            InitializeInfo(info);
            SyncStatus = info.SyncStatus.ToString();
            SyncDirection = info.SyncDirection.ToString();
            SyncType = info.SyncType.ToString();
            IsHighPriority = info.HighPriority;
        }
        private void InitWithServerInfo(IServerEventInfo info)
        {
            InitializeInfo(info);

            WorkspaceName = info.WorkspaceName;
            LocationId = info.LocationId;
            CreationDstamp = info.CreationDstamp;
        }

        public string Path { get; set; }
        public string NodeType { get; set; }
        public string EventType { get; set; }
        public string Parent { get; set; }
        public string HighPriority { get; set; }
        public string SyncType { get; set; }
        public string SyncStatus { get; set; }
        public string SyncDirection { get; set; }

        public bool IsHighPriority {
            get
            {
                // An unset HighPriority reads as false. bool.Parse accepts "True" or "False" in
                // any case and throws FormatException on any other stored text.
                return HighPriority != null && bool.Parse(HighPriority);
            }
            set
            {
                HighPriority = value.ToString();
            }
        }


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

        /// <summary>
        /// Parent, SyncType and the server fields are not compared, so two events that differ only
        /// in those fields are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Event p = (Event)obj;
            return
            Equals(NodeType, p.NodeType) &&
            Equals(EventType, p.EventType) &&
            Equals(Path, p.Path) &&
            Equals(SyncStatus, p.SyncStatus) &&
            Equals(SyncDirection, p.SyncDirection) &&
            Equals(HighPriority, p.HighPriority);
        }

        public override int GetHashCode()
        {
            // Starts at 17*23 = 391 (multiplication binds tighter than XOR) and XORs in the
            // NodeType hash. It then multiplies by 23 and XORs the next field, and so on. Null
            // fields add 0, and unchecked lets the products wrap instead of throwing.
            return unchecked(
                (((((17 *
                 23 ^ (NodeType?.GetHashCode() ?? 0)) *
                 23 ^ (EventType?.GetHashCode() ?? 0)) *
                 23 ^ (Path?.GetHashCode() ?? 0)) *
                 23 ^ (SyncStatus?.GetHashCode() ?? 0)) *
                 23 ^ (SyncDirection?.GetHashCode() ?? 0)) *
                 23 ^ (HighPriority?.GetHashCode() ?? 0)
            );
        }
    }
}
