/*
 * Runs the BraberiaContext base against PostgreSQL through a minimal subclass. It also checks how
 * PostgresInfo reads the pgsql: connection string, builds the Npgsql string from it and compares
 * two infos setting by setting.
 */
using System;
using DB.Data.Connection;
using Npgsql;
using Xunit;

namespace DB.Server.Tests
{
    public class DataContextTests
    {
        private class PostgresContext : DB.Data.BraberiaContext
        {
            public PostgresContext(IPostgresInfo info) : base(info) { }
        }

        [Fact]
        public void RawSqlAndCountRunOnPostgres()
        {
            // The pool size is appended to the pgsql: string as one more key=value pair.
            using (var context = new PostgresContext(new PostgresInfo(ServerArchive.Connection + ";max pool size=5")))
            {
                // Dropping the table first lets the test run on a database where an earlier run
                // left the item table.
                context.RunSql("DROP TABLE IF EXISTS item; CREATE TABLE item (id text PRIMARY KEY, name text)");
                Assert.Equal(1, context.ExecuteSqlCommand("INSERT INTO item (id, name) VALUES ({0}, {1})", "1", "a"));
                Assert.Equal(1, context.CustomCountQuery("SELECT COUNT(*) FROM item"));
                // As on SQLite, a query whose result is not a count throws a plain Exception.
                Assert.Throws<Exception>(() => context.CustomCountQuery("SELECT name FROM item"));
            }
        }

        [Fact]
        public void PostgresInfoParsesKeysWithoutCaseAndComparesAllSettings()
        {
            // Keys are matched regardless of case. TemplateDatabase is not in the string and comes
            // out as template1.
            var info = new PostgresInfo("pgsql:Host=db;port=6543;dbname=app;user=u;password=p;Max Pool Size=7;ef admin database=postgres;ssl mode=Require;");
            Assert.Equal(("db", 6543, "app", "u", 7, "postgres", "template1", SslMode.Require),
                (info.Host, info.Port, info.Database, info.UserName, info.MaxPoolSize, info.AdminDatabase, info.TemplateDatabase, info.SslMode));
            // Parsing the generated string back with Npgsql finds the admin database and pool size
            // still set.
            var builder = new NpgsqlConnectionStringBuilder(info.GetConnectionString());
            Assert.Equal(("postgres", 7), (builder.EntityAdminDatabase, builder.MaxPoolSize));

            var same = new PostgresInfo("db", 6543, "app", "u", "p") { MaxPoolSize = 7, AdminDatabase = "postgres", SslMode = SslMode.Require };
            // An info built from parts equals the parsed one when all settings match; changing
            // only TemplateDatabase breaks equality, and null is not equal.
            Assert.True(info.Equals(same));
            same.TemplateDatabase = "template0";
            Assert.False(info.Equals(same));
            Assert.False(info.Equals(null));
            // Only the first = of each pair splits the key from the value, so a password
            // containing : and = is kept whole.
            var colon = new PostgresInfo("pgsql:host=db;password=a:b=c;dbname=app");
            Assert.Equal(("a:b=c", "app"), (colon.Password, colon.Database));
            Assert.True(new PostgresInfo("pgsql:host=db").Equals(new PostgresInfo("pgsql:host=db")));
            // Any prefix other than pgsql: throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new PostgresInfo("sqlite:db"));
        }
    }
}
