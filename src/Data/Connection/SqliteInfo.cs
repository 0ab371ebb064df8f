/*
 * Holds a SQLite file path and optional password and renders them as a Microsoft.Data.Sqlite
 * connection string.
 */
using System;
using Microsoft.Data.Sqlite;

namespace DB.Data.Connection
{
    public class SqliteInfo : ISqlLiteInfo
    {
        public string Database { get; private set; }

        public string Password { get; private set; }

        public SqliteInfo(string pDatabase)
        {
            Database = pDatabase;
        }

        public SqliteInfo(string pDatabase, string pPassword)
        {
            Database = pDatabase;

            // On Unix the password is dropped, so the connection string has none, in line with the
            // helper that sets no key there; an empty password also becomes null.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                Password = string.IsNullOrEmpty(pPassword) ? null : pPassword;
            }
        }

        public string GetConnectionString()
        {
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = Database,
                Password = Password
            };

            return builder.ConnectionString;
        }
    }
}
