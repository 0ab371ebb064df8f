/*
 * Exercises the server's event repository through ServerArchive units of work: reading events by
 * workspace, saving an event built from an EventInfoBulder, filtering new events by an account's
 * grants, and deciding whether a location needs a full sync. ServerArchive seeds events and
 * grants, and its Ownage unit of work writes workspace rows; each test then opens Archive and
 * queries uow.Events. MissingDatabaseEvents supplies a repository that the tests expect to throw.
 */
using System;
using System.Linq;
using DB.Entity;
using DB.Info;
using Xunit;

namespace DB.Server.Tests
{
    public class ServerEventTests
    {
        /// <summary>
        /// Cut-off for the new-event queries; of the seeded events, docs/old.txt falls just before
        /// it and the other three after it.
        /// </summary>
        private static readonly DateTime From = new DateTime(2026, 12, 1, 10, 0, 0);

        private static ServerArchive WithEvents()
        {
            var server = new ServerArchive();
            // Each tuple is path, location id and creation stamp, and all four land in workspace
            // ws; only mine.txt comes from location here, the location the permission test asks
            // about.
            server.AddEvents(("docs/a.txt", "other", "2026-12-01 11:00:00.000"), ("pics/b.png", "other", "2026-12-02 09:30:00.500"),
                ("docs/old.txt", "other", "2026-11-30 23:59:59.999"), ("docs/mine.txt", "here", "2026-12-03 08:00:00.000"));
            return server;
        }

        [Fact]
        public void EventsOfAWorkspaceAreSavedAndReadBack()
        {
            var server = WithEvents();
            using (var uow = server.Archive())
            {
                var events = uow.Events.GetEventsByWorkspace("ws");
                Assert.Equal(4, events.Count);
                Assert.Equal("2026-12-01 11:00:00.000", events.Single(e => e.Path == "docs/a.txt").CreationDstamp);
                // 'other' is a location id rather than a workspace, so this finds nothing.
                Assert.Empty(uow.Events.GetEventsByWorkspace("other"));
            }
        }

        [Fact]
        public void EventCreatedFromAServerInfoIsSavedWithItsWorkspaceLocationAndStamp()
        {
            var server = new ServerArchive();
            var info = new EventInfoBulder(EventType.New, NodeType.Directory, "", "/srv/ws/")
                .SetWorkspaceName("ws").SetLocationId("loc2").SetCreationDstamp("2026-12-25 09:00:00.000").Info;
            using (var uow = server.Archive())
            {
                // The event's path is stored relative to the info's root /srv/ws/, giving docs/new
                // as read back below.
                Assert.NotNull(uow.Events.Create("/srv/ws/docs/new", info));
                // Complete reports the one saved row.
                Assert.Equal(1, uow.Complete());
            }
            using (var uow = server.Archive())
            {
                var e = uow.Events.GetEventsByWorkspace("ws").Single();
                // NodeType is read back as the enum member's name.
                Assert.Equal(("docs/new", "loc2", "2026-12-25 09:00:00.000", "Directory"), (e.Path, e.LocationId, e.CreationDstamp, e.NodeType));
            }
        }

        [Fact]
        public void NewEventsFromOtherLocationsFollowTheAccountsPermissions()
        {
            var server = WithEvents();
            using (var uow = server.Archive())
            {
                // Without any grant, ann sees no new events and the count is zero.
                Assert.Empty(uow.Events.GetNewEvents("ws", "here", From, "ann"));
                Assert.Equal(0, uow.Events.GetNewEventCount("ws", "here", From, "ann"));

                // Grants made on the server are seen by later queries on the already open unit of
                // work.
                server.Grant("ann", "ws", "ReadOnly", "docs");
                // The docs grant leaves only a.txt: old.txt is before From, b.png is outside docs,
                // and mine.txt comes from here, the asking location.
                Assert.Equal("docs/a.txt", uow.Events.GetNewEvents("ws", "here", From, "ann").Single().Path);
                Assert.Equal(1, uow.Events.GetNewEventCount("ws", "here", From, "ann"));
                Assert.Equal(1, uow.Events.GetNewEventCountByLocationID("ws", "here", From, "ann"));

                server.Grant("ann", "ws", "ReadWrite", "/");
                Assert.Equal(new[] { "docs/a.txt", "pics/b.png" }, uow.Events.GetNewEvents("ws", "here", From, "ann").Select(e => e.Path).OrderBy(p => p));
                Assert.Equal(2, uow.Events.GetNewEventCount("ws", "here", From, "ann"));
                // Two events qualify but this count stays 1, since both come from the single
                // location other.
                Assert.Equal(1, uow.Events.GetNewEventCountByLocationID("ws", "here", From, "ann"));
            }
            // '_' in the granted path is not matched as a one-character wildcard, so docs files
            // stay hidden from bob.
            server.Grant("bob", "ws", "ReadOnly", "do_s");
            using (var uow = server.Archive())
            {
                Assert.Empty(uow.Events.GetNewEvents("ws", "here", From, "bob"));
            }
            Assert.ThrowsAny<Exception>(() => ServerArchive.MissingDatabaseEvents().GetNewEvents("ws", "here", From, "ann"));
        }

        /// <summary>
        /// Sets up workspace ws and its location here with the given stamps, grants ann the root,
        /// and returns FullSyncRequired's verdict and reason; withEvents adds one event from here a
        /// minute after syncFrom, and missingEvents queries the repository without events.
        /// </summary>
        private static Tuple<bool, string> FullSync(DateTime syncFrom, DateTime lastFullSync, DateTime workspaceUpdated, bool withEvents = false, bool missingEvents = false)
        {
            var server = new ServerArchive();
            server.Grant("ann", "ws", "ReadWrite", "/");
            if (withEvents)
            {
                // The stamp uses the same text format as the stored creation stamps.
                server.AddEvents(("docs/a.txt", "here", syncFrom.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss.fff")));
            }
            using (var uow = server.Ownage())
            {
                var now = DateTime.Now;
                uow.Workspaces.Add(new Workspace { Name = "ws", LastUpdatedStamp = workspaceUpdated, CreationDstamp = now, DiskUsageDstamp = now, IndexStatus = "Indexed" });
                uow.WorkspaceLocations.Add(new WorkspaceLocation { WorkspaceName = "ws", LocationId = "here", SyncFromDstamp = syncFrom, LastFullSyncDstamp = lastFullSync,
                    SyncNextFromDstamp = now, SyncStartDstamp = now, SyncStopDstamp = now, CreationDstamp = now });
                uow.Complete();
            }
            if (missingEvents)
            {
                return ServerArchive.MissingDatabaseEvents().FullSyncRequired("ws", "here", "ann");
            }
            using (var uow = server.Archive())
            {
                return uow.Events.FullSyncRequired("ws", "here", "ann");
            }
        }

        [Fact]
        public void FullSyncRequiredAppliesEachRule()
        {
            var now = DateTime.Now;
            Assert.Equal(Tuple.Create(true, "No known previous sync interval, happens on initial sync"), FullSync(DateTime.MinValue, now, now));
            // This case and the next both last fully synced 31 days ago; only here does the
            // workspace's last update fall after syncFrom, and only here is a full sync required.
            Assert.Equal(Tuple.Create(true, "FullSync interval expired"), FullSync(now.AddDays(-2), now.AddDays(-31), now.AddDays(-1)));
            Assert.Equal(Tuple.Create(false, ""), FullSync(now.AddDays(-1), now.AddDays(-31), now.AddDays(-2)));
            Assert.Equal(Tuple.Create(true, "No paths to sync, but the last modified date was updated (missed paths)"), FullSync(now.AddDays(-2), now, now.AddDays(-1)));
            // One event from the location's own id, after syncFrom, is enough to clear the
            // missed-paths rule.
            Assert.Equal(Tuple.Create(false, ""), FullSync(now.AddDays(-2), now, now.AddDays(-1), withEvents: true));
            Assert.ThrowsAny<Exception>(() => FullSync(now.AddDays(-2), now, now.AddDays(-1), missingEvents: true));
        }
    }
}
