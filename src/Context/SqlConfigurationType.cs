/*
 * Unknown is the default value, which BraberiaContextConfig rejects on construction.
 */
namespace DB.Context
{
    /// <summary>
    /// Database provider configuration for the context.
    /// </summary>
    public enum SqlConfigurationType
    {
        Unknown, Postgesql, Sqlite
    }
}
