using System;
using System.Data.Entity;

namespace DB.UnifOfWork
{
    public interface IUnitOfWork : IDisposable
    {
        int Complete();
    }
}
