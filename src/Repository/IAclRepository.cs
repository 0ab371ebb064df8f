/*
 * Checks a list of accounts against a required access level on a workspace path, and lists one
 * account's permissions in a workspace.
 */
using System.Collections.Generic;

namespace DB.Repository
{
    public interface IAclRepository : IRepository<Entity.Acl>
    {
        bool HasAccessOnWorkspace(string pWorkspaceName, List<string> pAccounts, string pPath, RequiredAccess pRequiredAccess);
        List<Entity.Acl> GetPermissions(string pAccountName, string pWorkspaceName);
    }
}
