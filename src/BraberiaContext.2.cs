using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using DB.Context;
using Npgsql;

namespace DB
{
    [DbConfigurationType(typeof(BraberiaContextConfig))]
    public abstract class BraberiaContext : DbContext, IBraberiaContext
    {
        public BraberiaContext(ISqlLiteInfo databaseInfo) : base(
            new SQLiteConnection {ConnectionString = databaseInfo.GetConnectionString()}, true)
        {
            HandleSqlDatabase(databaseInfo);
        }

        public BraberiaContext(IPostgressInfo databaseInfo) : base(
             new NpgsqlConnection { ConnectionString = databaseInfo.GetConnectionString() }, true)
        {
        }

        private void HandleSqlDatabase(ISqlLiteInfo databaseInfo)
        {
            CreateSQLiteDataBase(databaseInfo);

            var info = databaseInfo;
            Configuration.AutoDetectChangesEnabled = info.AutoDetectChangesEnabled; // default true
            Configuration.ValidateOnSaveEnabled = info.ValidateOnSaveEnabled; // default true
        }

        private void CreateSQLiteDataBase(IDbInfo databaseInfo)
        {
            if (!string.IsNullOrEmpty(databaseInfo.Database) && !File.Exists(databaseInfo.Database))
            {
                SQLiteConnection.CreateFile(databaseInfo.Database);
                CreateTables(databaseInfo);
            }
        }

        private void CreateTables(IDbInfo databaseInfo)
        {
            using (var con = new SQLiteConnection
            {
                ConnectionString =
                    new SQLiteConnectionStringBuilder
                    {
                        DataSource = databaseInfo.Database,
                        Password = !string.IsNullOrEmpty(databaseInfo.Password) ? databaseInfo.Password : null
                    }.ConnectionString
            })
            {
                con.Open();
                var ass = Assembly.GetEntryAssembly();
                if (ass == null)
                {
                    ass = Assembly.GetAssembly(typeof(BraberiaContext));
                }

                var sqlPath = Path.Combine(Directory.GetParent(ass.Location).FullName, "Archive.sql");
                if (Environment.OSVersion.Platform.ToString().ToLower() == "unix")
                {
                    sqlPath = Path.Combine(Directory.GetParent(Assembly.GetEntryAssembly().Location).Parent.FullName, "Resources", "Archive.sql");
                }
                if (File.Exists(sqlPath))
                {
                    foreach (var dbCommand in File.ReadAllLines(sqlPath).Select(cmdText => new SQLiteCommand(cmdText, con)))
                    {
                        dbCommand.ExecuteNonQuery();
                        dbCommand.Dispose();
                    }
                }

                if (Environment.OSVersion.Platform != PlatformID.Unix)
                {
                    con.ChangePassword(databaseInfo.Password);
                }
                
                con.Close();
            }
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            base.OnModelCreating(modelBuilder);
        }
    }
}
