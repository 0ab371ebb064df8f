/*
 * Adds server, port, user and pool size for PostgreSQL connections.
 */
namespace DB.Data.Connection
{
    public interface IPostgresInfo : IDbInfo
    {
        string Host { get; }
        int Port { get; }
        string UserName { get; }
        int MaxPoolSize { get; }
    }
}
