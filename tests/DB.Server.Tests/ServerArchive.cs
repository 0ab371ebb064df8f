/*
 * Fixture for the server tests on PostgreSQL. Its constructor points the static container at the
 * server database and truncates the archive and ownage tables, so each test starts empty. The
 * helpers open archive or ownage units of work, run raw SQL, add ACL grants and insert events.
 * Parallel runs are off because the container is shared static state.
 */
using System;
using DB.Context;
using DB.Entity;
using DB.Ioc;
using DB.Repository;
using DB.UnifOfWork;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DB.Server.Tests
{
    /// <summary>
    /// Empties the server tables, then opens units of work as the server program does. The
    /// database comes from ARCHIVE_PGSQL, by default the local one that .ci/run makes.
    /// </summary>
    public sealed class ServerArchive
    {
        /// <summary>
        /// The value uses the pgsql: key=value form that PostgresInfo parses.
        /// </summary>
        public static string Connection { get; } = Environment.GetEnvironmentVariable("ARCHIVE_PGSQL")
            ?? "pgsql:host=localhost;port=5432;dbname=archive;user=archive;password=archive";

        public ServerArchive()
        {
            DbContainer.InitServerDependencies(Connection);
            // PostgreSQL folds unquoted names to lower case, so the mixed-case Workspacelocation
            // table must be quoted while the others need no quotes.
            Execute("TRUNCATE event, filesystemindex, setting, acl, workspace, \"Workspacelocation\"");
        }

        /// <summary>
        /// Runs SQL through Query, outside any unit of work.
        /// </summary>
        public static void Execute(string sql) => Query.Execute(sql, new PostgresInfo(Connection));

        public IArchiveUnitOfWork Archive() => DbContainer.Get().Resolve<IArchiveUnitOfWork>();

        /// <summary>Events of a database that does not exist, so each of their queries fails.</summary>
        public static ServerEventRepository MissingDatabaseEvents()
        {
            var info = new PostgresInfo(Connection);
            // Host, port, user and password are copied from the configured connection; only the
            // database name changes.
            return new ServerEventRepository(new ServerArchiveContext(new PostgresInfo(info.Host, info.Port, "missing", info.UserName, info.Password)));
        }

        public IDataOwnageUnitOfWork Ownage() => DbContainer.Get().Resolve<IDataOwnageUnitOfWork>();

        public void Grant(string account, string workspace, string access, string path)
        {
            // Each grant is saved in its own ownage unit of work, so units of work opened later
            // see it.
            using (var uow = Ownage())
            {
                uow.Acls.Add(new Acl { AccountName = account, WorkspaceName = workspace, AccessType = access, Path = path });
                uow.Complete();
            }
        }

        public void AddEvents(params (string path, string location, string stamp)[] events)
        {
            using (var uow = Archive())
            {
                foreach (var e in events)
                {
                    // Every event is a New File in workspace ws; only the path, location and
                    // creation stamp vary.
                    uow.Events.Add(new Event { Path = e.path, WorkspaceName = "ws", LocationId = e.location, CreationDstamp = e.stamp, EventType = "New", NodeType = "File" });
                }
                uow.Complete();
            }
        }
    }
}
