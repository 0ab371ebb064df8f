/*
 * Answers permission questions from the Acl table through the base repository's Find.
 * GetPermissions lists one user's usable rules for a workspace, and collapses them to a single
 * rule when one covers the whole workspace. HasAccessOnWorkspace checks a set of accounts against
 * a path and a required access level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB.Context;
using DB.Entity;

namespace DB.Repository
{
    public class AclRepository : Repository<Acl>, IAclRepository
    {
        public AclRepository(BraberiaContext context) : base(context)
        {
        }

        public List<Acl> GetPermissions(string pAccountName, string pWorkspaceName)
        {
            var ret = new List<Acl>();

            // Rows whose AccessType is "LicenseExpired" or "None" never count, so a user who holds
            // only those gets the no-access result below.
            var perms = Find(a => a.AccountName == pAccountName && a.WorkspaceName == pWorkspaceName && a.AccessType != "LicenseExpired" && a.AccessType != "None").ToList();

            if (perms.Count() == 0)
            {
                Console.WriteLine("USER " + pAccountName + " has NO ACCESS on WORKSPACE: " + pWorkspaceName);
                return ret;
            }

            foreach (var a in perms)
            {
                // A null, empty or "/" path marks a workspace-wide rule. It drops the rules
                // gathered so far and is returned alone.
                if (a.Path == null || a.Path == "/" || a.Path == string.Empty)
                {
                    Console.WriteLine("USER " + pAccountName + " has FULL ACCESS on WORKSPACE: " + pWorkspaceName);
                    ret.Clear();
                    ret.Add(a);
                    return ret;
                }

                ret.Add(a);
            }
            return ret;
        }

        public bool HasAccessOnWorkspace(string pWorkspaceName, List<string> pAccounts, string pPath, RequiredAccess pRequiredAccess)
        {
            try
            {
                List<Acl> perms;
                // With no path, rules on any path in the workspace count; otherwise only rules on
                // exactly pPath match.
                if (string.IsNullOrEmpty(pPath))
                {
                    perms = Find(a => pAccounts.Contains(a.AccountName) && a.WorkspaceName == pWorkspaceName).ToList();
                }
                else
                {
                    perms = Find(a => pAccounts.Contains(a.AccountName) && a.WorkspaceName == pWorkspaceName && a.Path == pPath).ToList();
                }
                if (perms.Count == 0) { return false; }
                foreach (var perm in perms)
                {
                    // The first granting row wins. ReadWrite meets any request, ReadOnly meets
                    // ReadOnly or PreviewOnly, and PreviewOnly meets only PreviewOnly. Other types
                    // are skipped, so a ReadOnly row with ReadWrite required falls through.
                    switch (perm.AccessType)
                    {
                        case "ReadWrite":
                            return true;
                        case "ReadOnly":
                            {
                                if (pRequiredAccess.ToString() == "ReadOnly" || pRequiredAccess.ToString() == "PreviewOnly") { return true; }
                                break;
                            }
                        case "PreviewOnly":
                            {
                                if (pRequiredAccess.ToString() == "PreviewOnly") { return true; }
                                break;
                            }
                    }
                }
            }
            catch (Exception) { }
            // Reached when no row grants access, and also when the query throws, because the
            // exception is caught and dropped.
            return false;
        }
    }

    public class ServerAclRepository : AclRepository
    {
        /// <summary>
        /// `as` gives null rather than throwing if the stored context is another type.
        /// </summary>
        protected ServerDataOwnageContext Context { get { return _context as ServerDataOwnageContext; } }

        public ServerAclRepository(ServerDataOwnageContext context) : base(context)
        {
        }
    }
}
