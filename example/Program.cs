// Example: records events, a node and a setting in a client archive on a temporary SQLite file, or, with
// an argument such as "pgsql:host=localhost;port=5432;dbname=archive;user=archive;password=archive",
// stores a setting in the server archive on PostgreSQL and lists its settings and events. EF6 takes one provider per
// process, so each run uses one of the two.
using System;
using System.IO;
using DB;
using DB.Context;
using DB.Info;
using DB.Ioc;
using DB.UnifOfWork;
using Unity;

if (args.Length > 0)
{
    DbContainer.InitServerDependencies(args[0]);
    using (var uow = DbContainer.Get().Resolve<IArchiveUnitOfWork>())
    {
        uow.Settings.SetByName("ExampleRun", DateTime.Now);
        uow.Complete();
        foreach (var setting in uow.Settings.GetAll())
        {
            Console.WriteLine($"setting {setting.Name} = {setting.Value}");
        }
        foreach (var evt in uow.Events.GetAll())
        {
            Console.WriteLine($"event {evt.EventType} {evt.Path} in {evt.WorkspaceName} at {evt.CreationDstamp}");
        }
    }
    return;
}

var file = Path.Combine(Path.GetTempPath(), "example-archive.db");
File.Delete(file);
DbContainer.InitClientDependencies();
DbContainer.Get().RegisterInstance(new SqliteInfo(file));

using (var uow = DbContainer.Get().Resolve<IArchiveUnitOfWork>())
{
    uow.Events.Create(@"docs", new EventInfoBulder(EventType.New, NodeType.Directory).SetSyncStatus(SyncDirection.ClientToServer).Info);
    uow.Events.Create(@"docs\report.txt", new EventInfoBulder(EventType.DataUpdated, NodeType.File).SetHighPrio(true).Info);
    uow.Nodes.Add(new DB.Entity.Node { Path = "docs", Parent = "", Type = "Directory", WorkspaceName = "home" });
    uow.Settings.SetByName("LastSync", "2026-12-24 12:00:00");
    uow.Complete();
}

using (var uow = DbContainer.Get().Resolve<IArchiveUnitOfWork>())
{
    foreach (var evt in uow.Events.GetAll())
    {
        Console.WriteLine($"event {evt.EventType} {evt.Path} {evt.SyncStatus} {evt.SyncDirection} high priority {evt.IsHighPriority}");
    }
    foreach (var node in uow.Nodes.GetByParent("", "home"))
    {
        Console.WriteLine($"node {node.Type} {node.Path} in {node.WorkspaceName}");
    }
    Console.WriteLine($"setting LastSync = {uow.Settings.GetByName("LastSync").Value}");
}
Console.WriteLine($"archive file: {file}");
