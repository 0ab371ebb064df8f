/*
 * Connection settings contract: the base gives the file or database name, the password and the
 * connection string. The SQLite variant adds settable Entity Framework flags, and the PostgreSQL
 * one adds server details.
 */
using System;

namespace DB.Context
{
    public interface IDbInfo
    {
        String Database { get; }

        String Password { get; }

        string GetConnectionString();
    }

    public interface IPostgressInfo : IDbInfo
    {
        String Host { get; }

        int Port { get; }

        String UserName { get;  }
    }

    public interface ISqlLiteInfo : IDbInfo
    {
        bool AutoDetectChangesEnabled { get; set; }

        bool ValidateOnSaveEnabled { get; set; }
    }
}
