using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DB.Context;

namespace DB
{
    public static class Query
    {
        internal class DirectContext : BraberiaContext
        {
            public DirectContext(ISqlLiteInfo databaseInfo) : base(databaseInfo)
            {

            }

            public DirectContext(IPostgressInfo databaseInfo) : base(databaseInfo)
            {

            }
        }

        public static List<T> Select<T>(string pSql, ISqlLiteInfo databaseInfo)
        {
            using (var cont = new DirectContext(databaseInfo))
            {
                return cont.Database.SqlQuery<T>(pSql).ToList();
            }
        }

        public static List<T> Select<T>(string pSql, IPostgressInfo databaseInfo)
        {
            using (var cont = new DirectContext(databaseInfo))
            {
                return cont.Database.SqlQuery<T>(pSql).ToList();
            }
        }

        public static void Execute(string pSql, ISqlLiteInfo databaseInfo)
        {
            using (var cont = new DirectContext(databaseInfo))
            {
                cont.Database.ExecuteSqlCommand(pSql);
            }
        }

        public static void Execute(string pSql, IPostgressInfo databaseInfo)
        {
            using (var cont = new DirectContext(databaseInfo))
            {
                cont.Database.ExecuteSqlCommand(pSql);
            }
        }
    }
}
