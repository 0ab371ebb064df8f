/*
 * Checks the shared BraberiaContext base on a SQLite file through a minimal subclass, and the
 * relative, absolute and parent path helpers.
 */
using System;
using System.IO;
using DB.Data.Connection;
using DB.Helpers;
using Xunit;

namespace DB.Client.Tests
{
    public class DataContextTests
    {
        /// <summary>
        /// BraberiaContext is subclassed only to reach its constructor that takes connection info.
        /// </summary>
        private class SqliteContext : DB.Data.BraberiaContext
        {
            public SqliteContext(ISqlLiteInfo info) : base(info) { }
        }

        [Fact]
        public void RawSqlAndCountRunOnASqliteFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                using (var context = new SqliteContext(new SqliteInfo(file, "")))
                {
                    context.RunSql("CREATE TABLE item (id TEXT PRIMARY KEY, name TEXT)");
                    // ExecuteSqlCommand fills {0} and {1} from the trailing arguments and returns
                    // the number of affected rows.
                    Assert.Equal(1, context.ExecuteSqlCommand("INSERT INTO item (id, name) VALUES ({0}, {1})", "1", "a"));
                    context.ExecuteSqlCommand("INSERT INTO item (id, name) VALUES ({0}, {1})", "2", "b");
                    Assert.Equal(2, context.CustomCountQuery("SELECT COUNT(*) FROM item"));
                    // CustomCountQuery is expected to throw a plain Exception when the query
                    // yields no count, as with this text column.
                    Assert.Throws<Exception>(() => context.CustomCountQuery("SELECT name FROM item"));
                    Assert.Equal(1, context.CustomCountQuery("SELECT COUNT(*) FROM item WHERE name = 'b'"));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PathHelperNormalizesRelativeAndAbsolutePathsAndFindsTheParent()
        {
            var sep = Path.DirectorySeparatorChar;
            // Leading and trailing separators are dropped, and .. removes the segment before it,
            // so /a/b/../c becomes a/c.
            Assert.Equal($"a{sep}b", PathHelper.NormalizeRelativePath($"{sep}a{sep}b{sep}"));
            Assert.Equal($"a{sep}c", PathHelper.NormalizeRelativePath($"{sep}a{sep}b{sep}..{sep}c"));
            // A trailing space is part of the name and is kept.
            Assert.Equal("a ", PathHelper.NormalizeRelativePath("a "));
            // For absolute paths the trailing separators go, both / and \, but the leading slash
            // stays.
            Assert.Equal("/srv/ws", PathHelper.NormalizeAbsolutePath(@"/srv/ws/\"));
            // GetParent accepts forward slashes and returns the parent with the platform
            // separator; a top-level name has the empty string as its parent.
            Assert.Equal($"a{sep}b", PathHelper.GetParent("a/b/c/"));
            Assert.Equal("", PathHelper.GetParent("top"));
        }
    }
}
