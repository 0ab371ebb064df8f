/*
 * Node row describing a file or folder in a workspace. Its fields are copied from node info along
 * with the parent path and workspace name, and the node type is stored as its enum name.
 */
using System;

namespace DB.Entity
{
    public class Node : Entity
    {
        

        public Node()
        {

        }
        public Node(Info.INodeInfo pInfo, string pParentPath, string pWorkspacename)
        {
            // A null or empty parent is stored as "", so root-level nodes have Parent "".
            Parent = string.IsNullOrEmpty(pParentPath) ? "" : pParentPath;
            Path = pInfo.RelativePath;
            ReadOnly = pInfo.ReadOnly;
            Hidden = pInfo.Hidden;
            Type = pInfo.Type.ToString();
            WorkspaceName = pWorkspacename;
            // Only files carry times, size and hash; for other types, Mtime, Ctime and Size stay 0
            // and Hash stays null. File-type info that is not an IFileNode throws
            // InvalidCastException.
            if (pInfo.Type == NodeType.File)
            {
                Mtime = ((Nodes.IFileNode)pInfo).LastWriteTimeUtc;
                Ctime = ((Nodes.IFileNode)pInfo).CreationTimeUtc;
                Size = ((Nodes.IFileNode)pInfo).Size;
                Hash = ((Nodes.IFileNode)pInfo).MD5;
            }
        }
        public string WorkspaceName { get; set; }
        public string Path { get; set; }
        public string Hash { get; set; }
        public int Mtime { get; set; }
        public int Ctime { get; set; }
        public bool Hidden { get; set; }
        public long Size { get; set; }
        public string Type { get; set; }
        public bool ReadOnly { get; set; }
        public string Parent { get; set; }
    }
}
