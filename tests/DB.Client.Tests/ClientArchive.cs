/*
 * Test fixture that gives each test its own SQLite file in the temp folder and opens archive units
 * of work on it through the DI container, as the client program does. It also builds event info
 * for the event tests and deletes the file on dispose. Parallel test runs are off for the assembly
 * because each Open re-initialises the static DbContainer.
 */
using System;
using System.Data.SQLite;
using System.IO;
using DB.Context;
using DB.Info;
using DB.Ioc;
using DB.UnifOfWork;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DB.Client.Tests
{
    /// <summary>A fresh SQLite archive file per test, opened the way the client program does.</summary>
    public sealed class ClientArchive : IDisposable
    {
        public string File { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public IArchiveUnitOfWork Open()
        {
            // Re-initialising before registering means each Open resolves against this file's
            // SqliteInfo, whatever another test left in the container.
            DbContainer.InitClientDependencies();
            DbContainer.Get().RegisterInstance(new SqliteInfo(File));
            return DbContainer.Get().Resolve<IArchiveUnitOfWork>();
        }

        public static IEventInfo Info(EventType type, SyncDirection direction = SyncDirection.TwoWay, bool highPrio = false)
        {
            return new EventInfoBulder(type, NodeType.File).SetSyncStatus(direction).SetHighPrio(highPrio).Info;
        }

        public void Dispose()
        {
            // Pooled connections can keep the file open, so the pools are cleared before the
            // delete.
            SQLiteConnection.ClearAllPools();
            System.IO.File.Delete(File);
        }
    }
}
