/*
 * Entity row linking an account name, workspace name, access type and path, all stored as strings.
 */
namespace DB.Entity
{
    public class Acl : Entity
    {
        public string AccountName { get; set; }
        public string WorkspaceName { get; set; }
        public string AccessType { get; set; }
        public string Path { get; set; }
        public Acl()
        {
        }
    }
}
