/*
 * Holds the SQLite file path, an optional password and two Entity Framework flags, and builds the
 * connection string from them.
 */
using System;
using DB.Context;
using System.Data.SQLite;

namespace DB.Context
{
    public class SqliteInfo : ISqlLiteInfo
    {
        public string Database { get; private set; }

        public string Password { get; private set; }

        public bool AutoDetectChangesEnabled { get; set; }

        public bool ValidateOnSaveEnabled { get; set; }

        /// <summary>
        /// Leaves Password null and both flags false, so contexts built from this info run without
        /// automatic change detection or save validation.
        /// </summary>
        public SqliteInfo(string pDatabase)
        {
            Database = pDatabase;
        }

        public SqliteInfo(string pDatabase, string pPassword, bool pAutoDetectChanges = true, bool pValidateOnSave = true)
        {
            Database = pDatabase;
            AutoDetectChangesEnabled = pAutoDetectChanges;
            ValidateOnSaveEnabled = pValidateOnSave;

            // On Unix the password is dropped, so connections there carry none.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                Password = String.IsNullOrEmpty(pPassword) ? null : pPassword;
            }

        }

        public String GetConnectionString()
        {
            // BusyTimeout waits up to 1000 ms on a locked file; PageSize and UTF-16 encoding take
            // effect when a new file is first written.
            var connectionString = new SQLiteConnectionStringBuilder
            {
                DataSource = Database,
                Password = Password,
                Pooling = true,
                PageSize = 8192,
                BusyTimeout = 1000,
                UseUTF16Encoding = true
            };

            return connectionString.ToString();
        }
    }
}
