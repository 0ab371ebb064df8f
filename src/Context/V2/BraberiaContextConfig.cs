/*
 * Registers EF6 ADO.NET provider factories and provider services for either Npgsql or SQLite. The
 * choice comes from the static DbContainer.SqlType when the configuration is constructed, so
 * DbContainer must be set up before any context using this configuration is first created.
 */
using DB.Ioc;
using Npgsql;
using System;
using System.Data.Entity;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace DB.Context.V2
{
    public class BraberiaContextConfig : DbConfiguration
    {
        public BraberiaContextConfig()
        {
            switch (DbContainer.SqlType)
            {
                case DbContainer.SqlConfigurationType.Postgesql:
                    ConfigNpgsql(); break;
                case DbContainer.SqlConfigurationType.Sqlite:
                    ConfigSqlite(); break;
                case DbContainer.SqlConfigurationType.Unknown:
                default:
                    // Unknown, or any other value, stops EF configuration with an exception
                    // instead of leaving no provider registered.
                    throw new InvalidOperationException("The DbContainers is not initialized. Unity will not be able to resolve");
            }
        }

        private void ConfigNpgsql()
        {
            SetDefaultConnectionFactory(new NpgsqlConnectionFactory());
            SetProviderFactory("Npgsql", NpgsqlFactory.Instance);
            SetProviderServices("Npgsql", NpgsqlServices.Instance);
        }

        private void ConfigSqlite()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // Provider services come from the EF6 SQLite factory's service lookup and are
            // registered under the base invariant name.
            SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
        }
    }
}
