/*
 * Workspace row holding its name, paths for its storage areas, quota and disk-usage figures, and
 * index status. It has no behaviour of its own.
 */
using System;

namespace DB.Entity
{
    public class Workspace : Entity
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string RevisionPath { get; set; }
        public string TrashPath { get; set; }
        public string QuarantinePath { get; set; }
        public string ArchivePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string RootAlias { get; set; }
        /// <summary>
        /// DateTime fields are non-nullable, so an unset stamp holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime LastUpdatedStamp { get; set; }
        public DateTime CreationDstamp { get; set; }
        public long DiskUsage { get; set; }
        public DateTime DiskUsageDstamp { get; set; }
        /// <summary>
        /// Sizes and quotas are longs that default to 0 when unset.
        /// </summary>
        public long Quota { get; set; }
        public long QuotaWarningLevel { get; set; }
        public string ImagePath { get; set; }
        public string TempPath { get; set; }
        public string StorageBackend { get; set; }
        public string IndexStatus { get; set; }

        public Workspace()
        {

        }

    }
}
