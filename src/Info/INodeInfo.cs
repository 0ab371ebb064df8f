/*
 * Describes a filesystem node by path, parent path, relative path and root, with type and hidden
 * and read-only flags, and redeclares equality and hashing for implementers to define.
 */
using DB.Nodes;
using System;

namespace DB.Info
{
    public interface INodeInfo
    {
        bool Hidden { get; set; }
        string ParentPath { get; set; }
        string Path { get; set; }
        bool ReadOnly { get; set; }       
        string RelativePath { get; set; }
        DB.Nodes.IRootNode Root { get; set; }
        NodeType Type { get; set; }

        bool Equals(INodeInfo p);
        bool Equals(object obj);
        int GetHashCode();
    }
}
