namespace DB.Context
{
    public interface IPostgressInfo : IDbInfo
    {        
        string Host { get; }
        int Port { get; }
        string UserName { get; }     
    }
}
