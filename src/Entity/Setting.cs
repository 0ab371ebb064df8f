/*
 * Name/value pair of strings, stored in the Settings table exactly as given to the constructor.
 */
namespace DB.Entity
{
    public class Setting : Entity
    {
        public Setting()
        {
        }

        public Setting(string name, string value)
        {
            Name = name;
            Value = value;
        }
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
