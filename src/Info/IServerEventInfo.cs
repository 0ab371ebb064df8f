/*
 * Adds the workspace name, location id and a string creation stamp to event data.
 */
namespace DB.Info
{
    public interface IServerEventInfo : IEventInfo
    {
        string WorkspaceName { get; set; }
        string LocationId { get; set; }
        string CreationDstamp { get; set; }
    }
}
