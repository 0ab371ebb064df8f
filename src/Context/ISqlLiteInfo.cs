namespace DB.Context
{
    public interface ISqlLiteInfo : IDbInfo
    {
        bool AutoDetectChangesEnabled { get; set; }
        bool ValidateOnSaveEnabled { get; set; }
    }
}
