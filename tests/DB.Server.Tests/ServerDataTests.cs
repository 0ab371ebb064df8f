/*
 * Tests the server repositories on PostgreSQL: nodes per workspace, new nodes read from a
 * per-workspace index table and limited to ACL paths, settings, permissions and access checks, and
 * lookups of workspaces and locations. Each test first builds a ServerArchive, which empties the
 * tables, then works through its units of work. Raw SQL creates the per-workspace index tables,
 * which no unit of work makes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB.Context;
using DB.Entity;
using Xunit;

namespace DB.Server.Tests
{
    public class ServerDataTests
    {
        /// <summary>
        /// Size 5 lets the test tell a node that was read back from one with default values.
        /// </summary>
        private static Node NewNode(string path, string parent, string workspace = "ws") => new Node { Path = path, Parent = parent, WorkspaceName = workspace, Type = "File", Size = 5 };

        [Fact]
        public void NodesAreFoundPerWorkspaceAndDeletedAsFileOrTree()
        {
            var sep = System.IO.Path.DirectorySeparatorChar;
            var server = new ServerArchive();
            using (var uow = server.Archive())
            {
                // e exists both in ws and in other, so lookups must filter by workspace; a_b and
                // axb differ only where a_b has an underscore, which SQL LIKE treats as a
                // one-character wildcard.
                uow.Nodes.AddRange(new[] { NewNode("d", ""), NewNode($"d{sep}a", "d"), NewNode("e", ""), NewNode("e", "", "other"), NewNode($"a_b{sep}c", "a_b"), NewNode($"axb{sep}c", "axb") });
                uow.Complete();
                Assert.Equal($"d{sep}a", uow.Nodes.GetByParent("d", "ws").Single().Path);
                Assert.Equal(5, uow.Nodes.GetFirstByPath("e", "ws").Size);
                // e has no children, so GetFirstByParent returns null.
                Assert.Null(uow.Nodes.GetFirstByParent("e", "ws"));
                Assert.Single(uow.Nodes.GetByPath("e", "ws"));

                // The deletes are saved without a Complete call; the second unit of work below
                // reads the result.
                uow.Nodes.DeleteNode("e", "ws", NodeType.File);
                uow.Nodes.DeleteNode("d", "ws", NodeType.Directory);
                uow.Nodes.DeleteNode("a_b", "ws", NodeType.Directory);
            }
            using (var uow = server.Archive())
            {
                // Deleting the a_b tree leaves axb/c, so the underscore is matched literally; only
                // the ws copy of e was removed.
                Assert.Equal(new[] { $"axb{sep}c", "e" }, uow.Nodes.GetAll().Select(n => n.Path).OrderBy(p => p));
                Assert.Equal("other", uow.Nodes.GetAll().Single(n => n.Path == "e").WorkspaceName);
            }
        }

        [Fact]
        public void NewNodesComeFromTheWorkspaceIndexWithinThePermittedPaths()
        {
            var server = new ServerArchive();
            // New-node lookups read a table named after the workspace, cloned from filesystemindex
            // with its columns, defaults, constraints and indexes.
            ServerArchive.Execute("DROP TABLE IF EXISTS filesystemindex_ws; CREATE TABLE filesystemindex_ws (LIKE filesystemindex INCLUDING ALL)");
            ServerArchive.Execute("INSERT INTO filesystemindex_ws (id, workspacename, path, parent, type) VALUES ('1', 'ws', 'docs', '', 'Directory'), ('2', 'ws', 'pics', '', 'Directory')");
            using (var uow = server.Archive())
            {
                // With no ACL entry for ann, no node is visible.
                Assert.Empty(uow.Nodes.GetNewNodes("", "ann", "ws"));
                server.Grant("ann", "ws", "ReadOnly", "docs");
                // A ReadOnly grant on docs exposes only docs; it was saved in another unit of work
                // and is still seen here.
                Assert.Equal("docs", uow.Nodes.GetNewNodes("", "ann", "ws").Single().Path);
                // A workspace name that carries a second statement returns nothing, and the grant
                // that follows can still write to acl.
                Assert.Empty(uow.Nodes.GetNewNodes("", "ann", "ws; DROP TABLE acl"));
                // A ReadWrite grant on / opens the whole index, so both directories come back.
                server.Grant("ann", "ws", "ReadWrite", "/");
                Assert.Equal(2, uow.Nodes.GetNewNodes("", "ann", "ws").Count);
            }
        }

        [Fact]
        public void ContextWithAWorkspaceNameReadsItsWorkspaceIndexAfterAPlainContext()
        {
            var server = new ServerArchive();
            var info = new PostgresInfo(ServerArchive.Connection);
            // A context built without a workspace name reads the plain filesystemindex, which the
            // fixture has emptied.
            using (var plain = new ServerArchiveContext(info))
            {
                Assert.Empty(plain.Nodes.ToList());
            }
            // IF NOT EXISTS keeps the table between runs and TRUNCATE empties it, so it holds only
            // the row inserted next.
            ServerArchive.Execute("CREATE TABLE IF NOT EXISTS filesystemindex_nm (LIKE filesystemindex INCLUDING ALL); TRUNCATE filesystemindex_nm");
            ServerArchive.Execute("INSERT INTO filesystemindex_nm (id, workspacename, path, parent, type) VALUES ('1', 'nm', '/only-in-nm', '', 'File')");
            // Given a workspace name, the context reads filesystemindex_nm instead, even though a
            // plain context was built earlier in the same process.
            using (var context = new ServerArchiveContext(info, "nm"))
            {
                Assert.Equal("/only-in-nm", context.Nodes.Single().Path);
            }
        }

        [Fact]
        public void SettingsAreAddedThenUpdated()
        {
            var server = new ServerArchive();
            using (var uow = server.Archive())
            {
                uow.Settings.SetByName("quota", 1);
                uow.Complete();
                uow.Settings.SetByName("quota", 2);
                uow.Complete();
            }
            using (var uow = server.Archive())
            {
                Assert.Equal("2", uow.Settings.GetByName("quota").Value);
                // Raw SQL on the setting table confirms that one row holds the updated value.
                Assert.Equal("2", Query.Select<Setting>("SELECT id, name, value FROM setting", new PostgresInfo(ServerArchive.Connection)).Single().Value);
            }
        }

        [Fact]
        public void PermissionsSkipExpiredAndNoneAndCollapseToFullAccess()
        {
            var server = new ServerArchive();
            server.Grant("ann", "ws", "ReadOnly", "docs");
            server.Grant("ann", "ws", "LicenseExpired", "pics");
            server.Grant("ann", "ws", "None", "music");
            using (var uow = server.Ownage())
            {
                // The LicenseExpired and None grants are expected to be left out, leaving only
                // docs.
                Assert.Equal("docs", uow.Acls.GetPermissions("ann", "ws").Single().Path);
                // An account with no grants gets an empty list.
                Assert.Empty(uow.Acls.GetPermissions("bob", "ws"));
            }
            // A ReadWrite grant on the empty path is expected to collapse the permissions into one
            // full-access entry with an empty path.
            server.Grant("ann", "ws", "ReadWrite", "");
            using (var uow = server.Ownage())
            {
                Assert.Equal("", uow.Acls.GetPermissions("ann", "ws").Single().Path);
            }
        }

        [Fact]
        public void AccessOnWorkspaceDependsOnTheAccessTypeAndPath()
        {
            var server = new ServerArchive();
            server.Grant("ann", "ws", "ReadOnly", "docs");
            server.Grant("team", "ws", "ReadWrite", "pics");
            using (var uow = server.Ownage())
            {
                var ann = new List<string> { "ann" };
                // ReadOnly on docs meets a ReadOnly need but not a ReadWrite one, and gives
                // nothing on pics.
                Assert.True(uow.Acls.HasAccessOnWorkspace("ws", ann, "docs", RequiredAccess.ReadOnly));
                Assert.False(uow.Acls.HasAccessOnWorkspace("ws", ann, "docs", RequiredAccess.ReadWrite));
                Assert.False(uow.Acls.HasAccessOnWorkspace("ws", ann, "pics", RequiredAccess.ReadOnly));
                // The accounts are checked together, so the ReadWrite grant of team covers the
                // list when no path is given.
                Assert.True(uow.Acls.HasAccessOnWorkspace("ws", new List<string> { "ann", "team" }, null, RequiredAccess.ReadWrite));
                // No grant in workspace "other" means no access.
                Assert.False(uow.Acls.HasAccessOnWorkspace("other", ann, null, RequiredAccess.ReadOnly));
            }
        }

        [Fact]
        public void WorkspacesAndLocationsAreFoundByName()
        {
            var server = new ServerArchive();
            // A fixed whole-second time is used so that the stamps read back can be compared with
            // Equal.
            var now = new DateTime(2026, 12, 24, 12, 0, 0);
            using (var uow = server.Ownage())
            {
                uow.Workspaces.Add(new Workspace { Name = "ws", IndexStatus = "Indexing", LastUpdatedStamp = now, CreationDstamp = now, DiskUsageDstamp = now, Quota = 10 });
                uow.WorkspaceLocations.Add(new WorkspaceLocation { WorkspaceName = "ws", LocationId = "here", Stolen = true, SyncFromDstamp = now,
                    SyncNextFromDstamp = now, SyncStartDstamp = now, SyncStopDstamp = now, LastFullSyncDstamp = now, CreationDstamp = now });
                uow.Complete();
            }
            using (var uow = server.Ownage())
            {
                Assert.Equal(10, uow.Workspaces.GetWorkspace("ws").Quota);
                // An unknown workspace gives a Workspace object with a null Name, not null itself.
                Assert.Null(uow.Workspaces.GetWorkspace("none").Name);
                Assert.Equal("Indexing", uow.Workspaces.GetWorkspaceIndexstatus("ws"));
                // The index status of an unknown workspace is the empty string.
                Assert.Equal("", uow.Workspaces.GetWorkspaceIndexstatus("none"));
                var location = uow.WorkspaceLocations.GetLocation("ws", "here");
                Assert.True(location.Stolen);
                Assert.Equal(now, location.SyncFromDstamp);
                // An unknown location likewise returns an object whose LocationId is null.
                Assert.Null(uow.WorkspaceLocations.GetLocation("ws", "gone").LocationId);
            }
        }

        [Fact]
        public void PostgresInfoParsesThePgsqlStringAndRejectsOtherPrefixes()
        {
            // Only the five basic keys are given, and the port is parsed into an int.
            var info = new PostgresInfo("pgsql:host=db;port=6543;dbname=app;user=u;password=p");
            Assert.Equal(("db", 6543, "app", "u", "p"), (info.Host, info.Port, info.Database, info.UserName, info.Password));
            // The Npgsql connection string uses its own key names, such as Port.
            Assert.Contains("Port=6543", info.GetConnectionString());
            // A mysql: prefix is rejected, as is any prefix other than pgsql:.
            Assert.Throws<NotSupportedException>(() => new PostgresInfo("mysql:host=db"));
        }
    }
}
