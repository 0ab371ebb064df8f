/*
 * Exposes the node, event and setting tables of an archive database, with disposal.
 */
using System;
using System.Data.Entity;

namespace DB.Context
{
    public interface IArchiveContext : IBraberiaContext, IDisposable
    {
        DbSet<Entity.Node> Nodes { get; set; }
        DbSet<Entity.Event> Events { get; set; }
        DbSet<Entity.Setting> Settings { get; set; }
    }
}
