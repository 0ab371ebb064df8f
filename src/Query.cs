/*
 * Runs raw SQL against either backend without a repository: each call builds a throwaway context
 * from the given connection info, runs the statement and disposes the context. Results are mapped
 * by column name onto T and are not tracked by any context.
 */
using DB.Context;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
    public static class Query
    {
        /// <summary>
        /// Concrete subclass needed only because BraberiaContext is abstract; for SQLite, creating
        /// it still builds the file and tables on first use.
        /// </summary>
        internal class DirectContext : BraberiaContext
        {
            public DirectContext(ISqlLiteInfo databaseInfo) : base(databaseInfo) { }
            public DirectContext(IPostgressInfo databaseInfo) : base(databaseInfo) { }
        }

        public static List<T> Select<T>(string pSql, ISqlLiteInfo databaseInfo)
        {
            using (DirectContext ctx = new DirectContext(databaseInfo))
            {
                // ToList runs the query before the using block disposes the context and its
                // connection; a deferred result would fail when enumerated later.
                return ctx.Database.SqlQuery<T>(pSql).ToList();
            }
        }

        public static List<T> Select<T>(string pSql, IPostgressInfo databaseInfo)
        {
            using (DirectContext ctx = new DirectContext(databaseInfo))
            {
                return ctx.Database.SqlQuery<T>(pSql).ToList();
            }
        }

        public static void Execute(string pSql, ISqlLiteInfo databaseInfo)
        {
            using (DirectContext ctx = new DirectContext(databaseInfo))
            {
                ctx.Database.ExecuteSqlCommand(pSql);
            }
        }

        public static void Execute(string pSql, IPostgressInfo databaseInfo)
        {
            using (DirectContext ctx = new DirectContext(databaseInfo))
            {
                ctx.Database.ExecuteSqlCommand(pSql);
            }
        }


    }
}
