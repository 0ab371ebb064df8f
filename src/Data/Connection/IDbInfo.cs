/*
 * Connection settings common to SQLite and PostgreSQL, rendered as a connection string.
 */
namespace DB.Data.Connection
{
    public interface IDbInfo
    {
        string Database { get; }
        string Password { get; }
        string GetConnectionString();
    }
}
