/*
 * Tests for the client event repository: creating events from paths and an event info, and
 * updating an existing path instead of adding a second event. They also cover filtering by and
 * changing sync status, parent lookups on backslash-separated paths, and deletes. Each test works
 * on its own file through ClientArchive and saves with Complete; some read the stored state back
 * through a second unit of work.
 */
using System.Collections.Generic;
using System.Linq;
using DB.Info;
using Xunit;

namespace DB.Client.Tests
{
    public class EventRepositoryTests
    {
        [Fact]
        public void CreatedEventsAreSavedAndReadBackInANewUnitOfWork()
        {
            using (var archive = new ClientArchive())
            {
                using (var uow = archive.Open())
                {
                    // A list of paths creates one event per path with the same info; with the
                    // Deleted event below, Complete reports three rows.
                    uow.Events.Create(new[] { @"docs\a.txt", @"docs\b.txt" }, ClientArchive.Info(EventType.New, SyncDirection.ClientToServer));
                    // The root path given to the builder is stripped from the event path, so
                    // /root/docs\c.txt is stored as docs\c.txt.
                    uow.Events.Create(@"/root/docs\c.txt", new EventInfoBulder(EventType.Deleted, NodeType.File, roothPath: "/root/").Info);
                    Assert.Equal(3, uow.Complete());
                }
                using (var uow = archive.Open())
                {
                    var evt = uow.Events.GetByPath(@"docs\a.txt");
                    Assert.Equal("New", evt.EventType);
                    Assert.Equal("File", evt.NodeType);
                    // New events start as ToSync, and status, direction and types are stored as
                    // their enum names.
                    Assert.Equal("ToSync", evt.SyncStatus);
                    Assert.Equal("ClientToServer", evt.SyncDirection);
                    Assert.False(evt.IsHighPriority);
                    Assert.Equal("Deleted", uow.Events.GetByPath(@"docs\c.txt").EventType);
                    // GetEventsByWorkspace with "any" returns all three events created here.
                    Assert.Equal(3, uow.Events.GetEventsByWorkspace("any").Count);
                }
            }
        }

        [Fact]
        public void CreateOnAnExistingPathUpdatesItToHighPriorityToSync()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                uow.Events.Create(@"a.txt", ClientArchive.Info(EventType.New));
                uow.Complete();
                // SetEventStatus takes the path and a root prefix to strip; an empty root leaves
                // the path unchanged.
                uow.Events.SetEventStatus(@"a.txt", "", SyncStatus.Syncing);
                uow.Complete();
                // Creating on an existing path is expected to overwrite the type and direction,
                // set the status back to ToSync and raise the priority, even though this info asks
                // for none. No second event is added.
                uow.Events.Create(@"a.txt", ClientArchive.Info(EventType.DataUpdated, SyncDirection.ServerToClient));
                uow.Complete();
                var evt = uow.Events.GetByPath("a.txt");
                Assert.Equal(("DataUpdated", "ToSync", "ServerToClient", true), (evt.EventType, evt.SyncStatus, evt.SyncDirection, evt.IsHighPriority));
                Assert.Single(uow.Events.GetAll());
            }
        }

        [Fact]
        public void StatusChangesAndFiltersByStatusDirectionAndPriority()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                uow.Events.Create("a", ClientArchive.Info(EventType.New, SyncDirection.ClientToServer, true));
                uow.Events.Create("b", ClientArchive.Info(EventType.New, SyncDirection.ClientToServer));
                uow.Events.Create("c", ClientArchive.Info(EventType.New, SyncDirection.ServerToClient));
                uow.Complete();

                // toSyncUp serves as a filter with status ToSync and direction ClientToServer; the
                // casts set fields that IEventInfo does not expose.
                var toSyncUp = ClientArchive.Info(EventType.New, SyncDirection.ClientToServer);
                ((IClientEventInfo)toSyncUp).SyncStatus = SyncStatus.ToSync;
                Assert.Equal(new[] { "a", "b" }, uow.Events.GetByStatusAndDirection(toSyncUp).Select(e => e.Path).OrderBy(p => p));
                // The WithPrio query also matches the priority flag, so it returns only b while
                // the flag is false and only a once it is true.
                Assert.Equal("b", uow.Events.GetByStatusAndDirectionWithPrio(toSyncUp).Single().Path);
                ((IClientEventInfo)toSyncUp).HighPriority = true;
                Assert.Equal("a", uow.Events.GetByStatusAndDirectionWithPrio(toSyncUp).Single().Path);

                // The root prefix is stripped before the lookup, and the returned event already
                // holds the new status before Complete.
                Assert.Equal("Syncing", uow.Events.SetEventStatus("/root/a", "/root/", SyncStatus.Syncing).SyncStatus);
                uow.Complete();
                // SetEventStatusForAll returns b and c, the events that were not already Syncing.
                Assert.Equal(new[] { "b", "c" }, uow.Events.SetEventStatusForAll(SyncStatus.Syncing).Select(e => e.Path).OrderBy(p => p));
                uow.Complete();
                // No event is ToSync any more, so the filter comes back empty.
                Assert.Empty(uow.Events.GetByStatusAndDirection(toSyncUp));

                // Reset is expected to write ToSync and no priority to every event without a
                // Complete call; the fresh unit of work reads HighPriority as the text "False".
                uow.Events.Reset();
                Assert.All(archive.Open().Events.GetAll(), e => Assert.Equal(("ToSync", "False"), (e.SyncStatus, e.HighPriority)));
            }
        }

        [Fact]
        public void ParentPathsAndParentEventsFollowTheBackslashSeparatedPath()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                // GetParentPaths drops the leading backslash and returns each prefix from the top
                // down, ending with the path itself.
                Assert.Equal(new List<string> { "a", @"a\b", @"a\b\c.txt" }, uow.Events.GetParentPaths(@"\a\b\c.txt"));
                uow.Events.Create("a", ClientArchive.Info(EventType.Deleted));
                uow.Events.Create(@"x\b", ClientArchive.Info(EventType.New));
                uow.Complete();
                // Only a is a prefix of a\b\c.txt; x\b has a segment named b but is not on that
                // chain.
                Assert.Equal("a", uow.Events.GetParentEvents(@"a\b\c.txt").Single().Path);
                // The check covers the path's parents, so a Deleted event on a counts for
                // a\b\c.txt, while no New event lies on that chain.
                Assert.True(uow.Events.HasEventForPathAndTypes(new List<EventType> { EventType.Deleted }, @"a\b\c.txt"));
                Assert.False(uow.Events.HasEventForPathAndTypes(new List<EventType> { EventType.New }, @"a\b\c.txt"));
            }
        }

        [Fact]
        public void CreateIfParentExistsTakesDirectionAndPriorityFromParentsToSync()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                // Without any parent event nothing is created, and the result is null.
                Assert.Null(uow.Events.CreateIfParentExists(@"a\b\c.txt"));
                uow.Events.Create("a", ClientArchive.Info(EventType.New, SyncDirection.ServerToClient, true));
                uow.Events.Create(@"a\b", ClientArchive.Info(EventType.New, SyncDirection.ServerToClient));
                uow.Complete();

                // Forward slashes become backslashes. The new event is New and ToSync, takes
                // ServerToClient from its ToSync parents, and is high priority because a is.
                var created = uow.Events.CreateIfParentExists("a/b/c.txt");
                Assert.Equal((@"a\b\c.txt", "New", "ServerToClient", "ToSync"), (created.Path, created.EventType, created.SyncDirection, created.SyncStatus));
                Assert.True(created.IsHighPriority);
                uow.Complete();
                // Once the path has its own event, a second call returns null.
                Assert.Null(uow.Events.CreateIfParentExists(@"a\b\c.txt"));

                uow.Events.SetEventStatus(@"a\b", "", SyncStatus.Syncing);
                uow.Events.Create(@"a\d", ClientArchive.Info(EventType.New, SyncDirection.ClientToServer));
                uow.Complete();
                // With a\b now Syncing, the ToSync parents of a\d\e.txt are a (ServerToClient) and
                // a\d (ClientToServer); these disagree, so the result is TwoWay.
                Assert.Equal("TwoWay", uow.Events.CreateIfParentExists(@"a\d\e.txt").SyncDirection);

                // An event added directly as an entity has no priority value set, and a child
                // created under it is expected not to be high priority.
                uow.Events.Add(new DB.Entity.Event { Path = "p", EventType = "New", NodeType = "Directory", SyncStatus = "ToSync", SyncDirection = "TwoWay" });
                uow.Complete();
                Assert.False(uow.Events.CreateIfParentExists(@"p\f.txt").IsHighPriority);
            }
        }

        [Fact]
        public void ClearDeleteAndUpdateRangeChangeTheStoredEvents()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                uow.Events.Create(new[] { "a", "b", "c", "d" }, ClientArchive.Info(EventType.New));
                uow.Complete();
                // ClearEvent strips the root prefix and returns the event, which stays stored: a
                // is still found by status below.
                Assert.Equal("a", uow.Events.ClearEvent("/r/a", "/r/").Path);
                uow.Events.SetEventStatus("a", "", SyncStatus.Syncing);
                uow.Complete();
                // DeleteByStatus returns the events it removed, here only a, the one event that is
                // Syncing.
                Assert.Equal("a", uow.Events.DeleteByStatus(SyncStatus.Syncing).Single().Path);
                Assert.Equal("b", uow.Events.DeleteByPath("b").Path);
                // Deleting a path that has no event returns null rather than throwing.
                Assert.Null(uow.Events.DeleteByPath("zz"));
                var c = uow.Events.GetByPath("c");
                c.EventType = "Deleted";
                // UpdateRange takes the changed tracked entity, and Complete writes the change.
                uow.Events.UpdateRange(new List<DB.Entity.Event> { c });
                uow.Complete();

                // A second unit of work confirms that a and b are gone and that the new type of c
                // was stored.
                using (var other = archive.Open())
                {
                    Assert.Equal(new[] { "c", "d" }, other.Events.GetAll().Select(e => e.Path).OrderBy(p => p));
                    Assert.Equal("Deleted", other.Events.GetByPath("c").EventType);
                }
                // ClearEvents returns the two remaining events and is expected to remove them
                // without a Complete call.
                Assert.Equal(2, uow.Events.ClearEvents().Count);
                Assert.Empty(archive.Open().Events.GetAll());
            }
        }
    }
}
