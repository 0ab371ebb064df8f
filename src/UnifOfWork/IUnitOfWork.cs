/*
 * Contract for saving pending changes in one call, disposed afterwards.
 */
using System;

namespace DB.UnifOfWork
{
    public interface IUnitOfWork : IDisposable
    {
        int Complete();
    }
}
