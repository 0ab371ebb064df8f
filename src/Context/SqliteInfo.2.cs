using System;
using System.Data.SQLite;

namespace DB.Context
{
    public class SqliteInfo : ISqlLiteInfo, IDbInfo
    {
        public string Database { get; private set; }

        public string Password { get; private set; }

        public bool AutoDetectChangesEnabled { get; set; }
        public bool ValidateOnSaveEnabled { get; set; }



        public SqliteInfo(string pDatabase)
        {
            Database = pDatabase;
        }
        public SqliteInfo(string pDatabase, string pPassword, bool pAutoDetectChanges = true, bool pValidateOnSave = true)
        {
            Database = pDatabase;
            AutoDetectChangesEnabled = pAutoDetectChanges;
            ValidateOnSaveEnabled = pValidateOnSave;
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                Password = string.IsNullOrEmpty(pPassword) ? null : pPassword;
            }
        }

        public string GetConnectionString()
        {
            return new SQLiteConnectionStringBuilder()
            {
                DataSource = Database,
                Password = Password,
                Pooling = true,
                PageSize = 8192,
                BusyTimeout = 1000,
                UseUTF16Encoding = true
            }.ConnectionString;
        }
    }
}
