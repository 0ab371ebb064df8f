/*
 * Entity Framework context that picks SQLite or PostgreSQL from the connection info it was given,
 * and adds raw SQL helpers. OnConfiguring reads the stored info to choose the provider; the
 * options constructor leaves that info null, so only the passed options apply then.
 */
using System;
using System.Data.Common;
using DB.Data.Connection;
using Microsoft.EntityFrameworkCore;

namespace DB.Data
{
    /// <inheritdoc />
    /// <summary>
    ///     SQLite or Postgres DB context
    /// </summary>
    public abstract class BraberiaContext : DbContext, IBraberiaContext
    {
        /// <summary>
        /// Set only by the two info constructors and read in OnConfiguring.
        /// </summary>
        private readonly IDbInfo DBInfo;

        public BraberiaContext(DbContextOptions options)
            : base(options)
        {
        }

        public BraberiaContext(ISqlLiteInfo pDBInfo)
        {
            DBInfo = pDBInfo;
        }

        public BraberiaContext(IPostgresInfo pDBInfo)
        {
            DBInfo = pDBInfo;
        }

        /// <inheritdoc />
        /// <summary>
        /// This should not be used unless we really have do. Its to execute script without parameters.
        /// If do have have to use this; ensure that you santitize any foundation data etc.
        /// </summary>
        /// <param name="pSql"></param>
        public void RunSql(string pSql)
        {
            Database.ExecuteSqlRaw(pSql);
        }
        
        /// <inheritdoc />
        /// <summary>
        /// This should not be used unless we really have do. Its to execute script without parameters.
        /// If do have have to use this; ensure that you santitize any foundation data etc.
        /// </summary>
        /// <param name="pSql"></param>
        public int ExecuteSqlCommand(string sql, params object[] parameters) => 
            Database.ExecuteSqlRaw(sql, parameters);
        
        protected override void OnConfiguring(DbContextOptionsBuilder pOptionsBuilder)
        {
            // Postgres is tested first, so info that implements both interfaces goes to Npgsql;
            // null info matches no case and adds no provider.
            switch (DBInfo)
            {
                case IPostgresInfo _:
                    pOptionsBuilder.UseNpgsql(DBInfo.GetConnectionString());
                    break;
                case ISqlLiteInfo _:
                    pOptionsBuilder.UseSqlite(DBInfo.GetConnectionString());
                    break;
            }
        }

        /// <summary>
        /// Custom query to Count the number rows. This is useful for checking whether or not data needs to be seeded. 
        /// </summary>
        /// <param name="pSql"></param>
        /// <returns></returns>
        public int CustomCountQuery(string pSql)
        {
            // The context's own connection is opened and closed by hand around the command, and is
            // also closed when the query fails or throws.
            var conn = Database.GetDbConnection();
            conn.Open();

            try
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = pSql;
                    // The scalar goes through ToString, so any numeric type works: a SQLite COUNT
                    // giving 42 becomes the int 42, while a non-integer or missing result throws.
                    if (!int.TryParse(cmd.ExecuteScalar()?.ToString(), out var res))
                    {
                        throw new Exception("Failed to run query " + pSql);
                    }

                    return res;
                }
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
