/*
 * Reads a setting by name, and writes one by name from a value of any type.
 */
using DB.Entity;

namespace DB.Repository
{
    public interface ISettingRepository : IRepository<Setting>
    {
        Setting GetByName(string name);
        Setting SetByName(string name, object value);
    }
}
