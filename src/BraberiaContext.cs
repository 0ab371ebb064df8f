/*
 * Entity Framework context base class for both backends, owning a connection built from the
 * supplied info. For SQLite, construction first creates the database file and runs the bundled
 * script when the file is missing, then copies the change-tracking and validation flags from the
 * info object. PostgreSQL contexts skip both and keep Entity Framework defaults.
 */
using DB.Context;
using DB.Entity;
using DB.Repository;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Reflection;
using Npgsql;
using System.ComponentModel.DataAnnotations;

namespace DB
{
    /// <summary>
    /// EF6 builds this configuration once per application domain, so BraberiaContextConfig.SqlType
    /// must be set before any context is constructed, and later changes have no effect.
    /// </summary>
    [DbConfigurationType(typeof(BraberiaContextConfig))]
    public abstract class BraberiaContext : DbContext, IBraberiaContext
    {
        /// <summary>
        /// With contextOwnsConnection set to true, disposing the context also disposes this
        /// connection.
        /// </summary>
        public BraberiaContext(ISqlLiteInfo databaseInfo) :
            base(new SQLiteConnection { ConnectionString = databaseInfo.GetConnectionString() }, contextOwnsConnection: true)
        {
            HandleSqlDatabase(databaseInfo);
        }

        public BraberiaContext(IPostgressInfo databaseInfo) :
            base(new NpgsqlConnection { ConnectionString = databaseInfo.GetConnectionString() }, contextOwnsConnection: true)
        {

        }

        public BraberiaContext(IPostgressInfo databaseInfo, DbCompiledModel modelBuilder) :
            base(new NpgsqlConnection { ConnectionString = databaseInfo.GetConnectionString() }, modelBuilder, contextOwnsConnection: true)
        {

        }

        private void HandleSqlDatabase(ISqlLiteInfo databaseInfo)
        {
            CreateSQLiteDataBase(databaseInfo);

            Configuration.AutoDetectChangesEnabled = databaseInfo.AutoDetectChangesEnabled;
            Configuration.ValidateOnSaveEnabled = databaseInfo.ValidateOnSaveEnabled;
        }

        private void CreateSQLiteDataBase(IDbInfo databaseInfo)
        {

            // Runs only for a named file that does not yet exist, so an existing database is never
            // rescripted; an empty Database skips creation entirely. A file whose tables could not
            // be created is deleted again, so the next run starts over.
            if (!String.IsNullOrEmpty(databaseInfo.Database) && ((File.Exists(databaseInfo.Database)) == false))
            {
                SQLiteConnection.CreateFile(databaseInfo.Database);
                try
                {
                    CreateTables(databaseInfo);
                }
                catch
                {
                    File.Delete(databaseInfo.Database);
                    throw;
                }
            }
        }

        private void CreateTables(IDbInfo databaseInfo)
        {
            using (SQLiteConnection con = new SQLiteConnection()
            {
                ConnectionString = new SQLiteConnectionStringBuilder()
                {
                    DataSource = databaseInfo.Database,
                    Password = !String.IsNullOrEmpty(databaseInfo.Password) ? databaseInfo.Password : null
                }.ToString()
            })
            {
                con.Open();

                // GetEntryAssembly is null in hosts without a managed entry point; then this
                // library's own assembly is used to locate the script.
                Assembly execAssembly = Assembly.GetEntryAssembly();

                if (execAssembly == null)
                {
                    execAssembly = Assembly.GetAssembly(typeof(BraberiaContext));
                }

                // For example, an assembly in /app/bin gives /app/bin/Archive.sql, while on Unix
                // the next lines look in /app/Resources/Archive.sql instead.
                string archivePath = Path.Combine(Directory.GetParent(execAssembly.Location).FullName, "Archive.sql");

                if (Environment.OSVersion.Platform.ToString().ToLower() == "unix")
                {
                    archivePath = Path.Combine(
                        Directory.GetParent(execAssembly.Location).Parent.FullName,
                        "Resources",
                        "Archive.sql"
                    );
                }

                if (File.Exists(archivePath))
                {
                    // Each line of the script runs as its own command, so every statement must fit
                    // on one line; if the script is missing, the new file is left without tables.
                    File.ReadAllLines(archivePath)
                    .ToList()
                    .ForEach(cmdText =>
                    {
                        using (var cmd = new SQLiteCommand(cmdText, con))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    });
                }


                // On Unix, SqliteInfo leaves Password null and the file's password is not changed
                // here.
                if (Environment.OSVersion.Platform != PlatformID.Unix)
                {
                    con.ChangePassword(databaseInfo.Password);
                }

                con.Close();

            }
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keeps table names equal to class names instead of plural forms.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            base.OnModelCreating(modelBuilder);
        }
    }
}
