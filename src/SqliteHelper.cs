/*
 * Creates a new local SQLite database file and fills it from a script stored beside the app.
 * CreateSQLiteDataBase makes the empty file, then CreateTables opens it, runs the script line by
 * line and, off Unix, sets the password as the file's key.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DB.Data;
using DB.Data.Connection;
using System.Data.SQLite;

namespace DB
{
    public class SqliteHelper
    {
        public static void CreateSQLiteDataBase(IDbInfo pDatabaseInfo, string pDatabaseName)
        {
            // Only a missing file is created and scripted, so an existing database is never
            // rebuilt; an empty path does nothing. A file whose tables could not be created is
            // deleted again, so the next call starts over.
            if (!string.IsNullOrEmpty(pDatabaseInfo.Database) && !File.Exists(pDatabaseInfo.Database))
            {
                SQLiteConnection.CreateFile(pDatabaseInfo.Database);
                try
                {
                    CreateTables(pDatabaseInfo, pDatabaseName);
                }
                catch
                {
                    File.Delete(pDatabaseInfo.Database);
                    throw;
                }
            }
        }

        private static void CreateTables(IDbInfo pDatabaseInfo, string pDatabaseName)
        {
            using (var con = new SQLiteConnection())
            {
                con.ConnectionString = new SQLiteConnectionStringBuilder
                {
                    DataSource = pDatabaseInfo.Database,
                    Password = !string.IsNullOrEmpty(pDatabaseInfo.Password) ? pDatabaseInfo.Password : null
                }.ConnectionString;

                try
                {
                    con.Open();

                    // The script is looked for next to the entry assembly, or next to this library
                    // when there is none; for the name "app" the file is "app.sql".
                    var assembly = Assembly.GetEntryAssembly();
                    if (assembly == null)
                        assembly = Assembly.GetAssembly(typeof(BraberiaContext));
                    var path = Path.Combine(Directory.GetParent(assembly.Location).FullName, pDatabaseName + ".sql");

                    // On Unix the script is read instead from a Resources folder one level above
                    // the assembly's folder.
                    if (Environment.OSVersion.Platform.ToString().ToLower() == "unix")
                    {
                        path = Path.Combine(Directory.GetParent(assembly.Location).Parent.FullName, "Resources", pDatabaseName + ".sql");
                    }

                    // Without a script the new file stays empty and no error is raised; each line
                    // must hold one whole statement.
                    if (File.Exists(path))
                    {
                        foreach (var cmd in File.ReadAllLines(path).Select(cmdText => new SQLiteCommand(cmdText, con)))
                        {
                            using (cmd)
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    if (Environment.OSVersion.Platform != PlatformID.Unix && !string.IsNullOrEmpty(pDatabaseInfo.Password))
                    {
                        con.ChangePassword(pDatabaseInfo.Password);
                    }
                }
                finally
                {
                    con.Close();
                }
            }
        }
    }
}
