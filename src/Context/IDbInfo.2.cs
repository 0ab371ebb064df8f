namespace DB.Context
{
    public interface IDbInfo
    {
        string Database { get; }
        string Password { get; }

        string GetConnectionString();
    }
}
