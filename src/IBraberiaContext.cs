/*
 * Contract of the Entity Framework 6 context base class, which the archive and data ownage
 * context contracts extend.
 */
using System;

namespace DB
{
    public interface IBraberiaContext : IDisposable
    {
    }
}
