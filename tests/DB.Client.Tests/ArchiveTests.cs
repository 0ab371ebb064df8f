/*
 * Tests for the client archive on SQLite. Each test gets a fresh temporary file through
 * ClientArchive, writes through an archive unit of work and calls Complete to save. Reads often go
 * through a second unit of work on the same file, so checks hit the database rather than entities
 * the first context already tracks. The last tests call Query, SqliteHelper and DbContainer
 * directly instead of going through a unit of work.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DB.Context;
using DB.Entity;
using DB.Ioc;
using Xunit;

namespace DB.Client.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Every node is a File in workspace "ws"; tests vary only the path and the parent, which
        /// is passed separately from the path.
        /// </summary>
        private static Node NewNode(string path, string parent) => new Node { Path = path, Parent = parent, Type = "File", WorkspaceName = "ws" };

        [Fact]
        public void NodesAreFoundByPathAndParentAndDeletedAsFileOrTree()
        {
            // The tree is d with children d/a and d/b, plus a lone top-level e; child paths are
            // joined with the platform separator.
            var sep = Path.DirectorySeparatorChar;
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                uow.Nodes.AddRange(new[] { NewNode("d", ""), NewNode($"d{sep}a", "d"), NewNode($"d{sep}b", "d"), NewNode("e", "") });
                uow.Complete();

                // GetByParent matches the parent column, so it counts the two children of d but
                // not d itself.
                Assert.Equal(2, uow.Nodes.GetByParent("d", "ws").Count());
                Assert.Equal("d", uow.Nodes.GetFirstByParent("d", "ws").Parent);
                Assert.Equal("e", uow.Nodes.GetFirstByPath("e", "ws").Path);
                Assert.Single(uow.Nodes.GetByPath("e", "ws"));
                // On the client, GetNewNodes with path e, account "user" and workspace ws is
                // expected to return the single e node.
                Assert.Single(uow.Nodes.GetNewNodes("e", "user", "ws"));

                // Deleting e as a File removes one node, and deleting d as a Directory is expected
                // to take d and both children, leaving nothing.
                uow.Nodes.DeleteNode("e", "ws", NodeType.File);
                uow.Nodes.DeleteNode("d", "ws", NodeType.Directory);
                // No Complete follows the deletes, yet a fresh unit of work reading the file finds
                // no nodes, so DeleteNode saves on its own.
                Assert.Empty(archive.Open().Nodes.GetAll());
            }
        }

        [Fact]
        public void SetByNameAddsThenUpdatesOneSetting()
        {
            using (var archive = new ClientArchive())
            {
                using (var uow = archive.Open())
                {
                    // The first SetByName adds the row and the second is expected to update that
                    // same row; the int is stored as text, so 10 reads back as "10".
                    uow.Settings.SetByName("interval", 5);
                    uow.Complete();
                    uow.Settings.SetByName("interval", 10);
                    uow.Complete();
                }
                using (var uow = archive.Open())
                {
                    Assert.Equal("10", uow.Settings.GetByName("interval").Value);
                    Assert.Single(uow.Settings.GetAll());
                    // An unknown name gives null rather than throwing.
                    Assert.Null(uow.Settings.GetByName("missing"));
                    // Vacuum runs on an open unit of work after reads; the test only requires that
                    // it does not throw.
                    uow.Vacuum();
                }
            }
        }

        [Fact]
        public void CompleteRecoversWhenAnotherUnitOfWorkDeletedTheUpdatedRow()
        {
            using (var archive = new ClientArchive())
            using (var uow = archive.Open())
            {
                uow.Settings.SetByName("a", 1);
                uow.Complete();
                var setting = uow.Settings.GetByName("a");
                // A second unit of work on the same file deletes the row and saves it, so the
                // setting tracked by uow now stands for a row that is gone.
                using (var other = archive.Open())
                {
                    other.Settings.Remove(other.Settings.GetByName("a"));
                    Assert.Equal(1, other.Complete());
                }
                setting.Value = "2";
                uow.Settings.Update(setting);
                // Complete on the update of the deleted row is expected to report 0 rows instead
                // of throwing, and the row stays deleted.
                Assert.Equal(0, uow.Complete());
                Assert.Empty(archive.Open().Settings.GetAll());
            }
        }

        [Fact]
        public void GetBeforeTheContainerIsInitialisedThrows()
        {
            // Init takes a factory for the container; with one that returns null, Get is expected
            // to throw ArgumentNullException.
            DbContainer.Init(() => null);
            Assert.Throws<ArgumentNullException>(() => DbContainer.Get());
        }

        [Fact]
        public void QueryRunsRawSqlOnTheSqliteFile()
        {
            using (var archive = new ClientArchive())
            {
                DbContainer.InitClientDependencies();
                var info = new SqliteInfo(archive.File);
                // The alias id AS ID matches the Setting property name, so Select can map each row
                // onto a Setting.
                Query.Execute("INSERT INTO Settings (id, Name, Value) VALUES ('1', 'a', 'b')", info);
                Assert.Equal("b", Query.Select<Setting>("SELECT id AS ID, Name, Value FROM Settings", info).Single().Value);
            }
        }

        [Fact]
        public void SqliteHelperCreatesTheTablesFromTheNamedScript()
        {
            using (var archive = new ClientArchive())
            {
                // This SqliteInfo comes from DB.Data.Connection. The script named "Archive" is
                // expected to create exactly three tables, counted in sqlite_master.
                SqliteHelper.CreateSQLiteDataBase(new DB.Data.Connection.SqliteInfo(archive.File), "Archive");
                using (var con = new SQLiteConnection("Data Source=" + archive.File))
                {
                    con.Open();
                    var cmd = new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'", con);
                    // SQLite returns COUNT(*) as a long, hence 3L.
                    Assert.Equal(3L, cmd.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void AFailingScriptLineLeavesNoFileSoTheNextRunCreatesTheTables()
        {
            // The script is read from a Resources folder one level above the test binaries, edited
            // in place, and restored in finally.
            var script = Path.Combine(AppContext.BaseDirectory, "..", "Resources", "Archive.sql");
            var good = File.ReadAllText(script);
            using (var archive = new ClientArchive())
            {
                try
                {
                    // An appended invalid line makes table creation in the context constructor
                    // fail, and the test expects a SQLiteException with no file left behind.
                    File.WriteAllText(script, good + "NOT A STATEMENT\n");
                    DbContainer.InitClientDependencies();
                    Assert.Throws<SQLiteException>(() => new ClientArchiveContext(new SqliteInfo(archive.File)));
                    Assert.False(File.Exists(archive.File));
                    // A copy named Archive.broken.sql lets the same failure be checked through
                    // SqliteHelper by script name.
                    File.Copy(script, Path.ChangeExtension(script, ".broken.sql"), true);
                    Assert.Throws<SQLiteException>(() => SqliteHelper.CreateSQLiteDataBase(new DB.Data.Connection.SqliteInfo(archive.File), "Archive.broken"));
                    Assert.False(File.Exists(archive.File));
                }
                finally
                {
                    // Restoring the good script and deleting the copy runs even when an assert
                    // fails, so later tests read the real script.
                    File.WriteAllText(script, good);
                    File.Delete(Path.ChangeExtension(script, ".broken.sql"));
                }
                // With the good script back, opening the same path builds the tables, so neither
                // failed run left a half-made file.
                using (var uow = archive.Open())
                {
                    Assert.Empty(uow.Events.GetAll());
                }
            }
        }
    }
}
