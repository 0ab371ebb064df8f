/*
 * Row pairing a location id with a workspace name, plus sync window stamps, a Stolen flag and a
 * creation time.
 */
using System;

namespace DB.Entity
{
    public class WorkspaceLocation : Entity
    {
        public string LocationId { get; set; }
        public string WorkspaceName { get; set; }
        /// <summary>
        /// Like the other stamps, this is non-nullable and defaults to DateTime.MinValue when never
        /// set.
        /// </summary>
        public DateTime SyncNextFromDstamp { get; set; }
        public DateTime SyncStartDstamp { get; set; }
        public DateTime SyncStopDstamp { get; set; }
        public DateTime SyncFromDstamp { get; set; }
        public DateTime LastFullSyncDstamp { get; set; }
        public bool Stolen { get; set; }
        public DateTime CreationDstamp { get; set; }

        public WorkspaceLocation()
        {
        }
    }
}
