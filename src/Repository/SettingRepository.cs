/*
 * Reads and writes named settings over an ArchiveContext. SetByName looks a setting up with
 * GetByName, then updates the found row or adds a new one, and either way returns that entity.
 */
using DB.Context;
using DB.Entity;
using System.Linq;

namespace DB.Repository
{
    public class SettingRepository : Repository<Setting>, ISettingRepository
    {
        protected ArchiveContext _archiveContext
        {
            get { return _context as ArchiveContext; }
        }

        public SettingRepository(ArchiveContext context) : base(context) { }

        public Setting GetByName(string name)
        {
            // If several rows share a name, the first row returned is used.
            return Find(s => s.Name == name).FirstOrDefault();
        }

        public Setting SetByName(string name, object value)
        {
            var setting = GetByName(name);
            if (setting != null)
            {
                // The value is stored as its ToString text, so a null value throws
                // NullReferenceException before any change.
                setting.Value = value.ToString();
                Update(setting);
            }
            else
            {
                setting = new Setting(name, value.ToString());
                Add(setting);
            }

            return setting;
        }
    }
}
