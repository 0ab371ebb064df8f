/*
 * Marks connection info for SQLite, which BraberiaContext uses to choose the SQLite provider.
 */
namespace DB.Data.Connection
{
    public interface ISqlLiteInfo : IDbInfo
    {
    }
}
