/*
 * Carries an event's path, root path, event type and node type.
 */
namespace DB.Info
{
    public interface IEventInfo
    {
        string Path { get; set; }
        string RoothPath { get; set; }
        EventType EventType { get; set; }
        NodeType NodeType { get; set; }
    }
}
