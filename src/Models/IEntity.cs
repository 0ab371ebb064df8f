/*
 * Contract for records keyed by a settable string ID property.
 */
namespace DB.Models
{
    /// <summary>
    ///     Interface used to be able to use EntityFramework as data access layer.
    /// </summary>
    public interface IEntity
    {
        string ID { get; set; }
    }
}
