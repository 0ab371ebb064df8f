/*
 * Chooses the Entity Framework provider registration from the static SqlType. The application must
 * set SqlType before the first context is created, because EF reads this configuration only once.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite.EF6;
using Npgsql;
using System.Data.SQLite;

namespace DB.Context
{
    public class BraberiaContextConfig : DbConfiguration
    {
        public static SqlConfigurationType SqlType { get; set; }

        public BraberiaContextConfig()
        {
            // SqlType defaults to Unknown, the first enum member, so leaving it unset makes
            // construction throw.
            switch (SqlType)
            {
                case SqlConfigurationType.Postgesql:
                    ConfigNpgsql();
                    break;

                case SqlConfigurationType.Sqlite:
                    ConfigSqlite();
                    break;

                case SqlConfigurationType.Unknown:
                default:
                    throw new InvalidOperationException("The DbContainers is not initialized. Unity will not be able to resolve");
            }
        }

        private void ConfigNpgsql()
        {
            // Contexts built from a name rather than a connection also get Npgsql connections.
            this.SetDefaultConnectionFactory(new NpgsqlConnectionFactory());
            this.SetProviderFactory("Npgsql", NpgsqlFactory.Instance);
            this.SetProviderServices("Npgsql", NpgsqlServices.Instance);
        }

        private void ConfigSqlite()
        {
            // Both SQLite invariant names map to factories, and the provider services come from
            // the EF6 SQLite factory.
            this.SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            this.SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            this.SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }
}
