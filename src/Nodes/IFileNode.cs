/*
 * Extends node info with int-valued creation and write times, an MD5 string and a size, plus
 * file-typed equality and a hiding GetHashCode.
 */
using DB.Info;

namespace DB.Nodes
{
    public interface IFileNode : INodeInfo
    {
        int CreationTimeUtc { get; set; }
        int LastWriteTimeUtc { get; set; }
        string MD5 { get; set; }
        long Size { get; set; }

        bool Equals(IFileNode p);
        bool Equals(object obj);
        new int GetHashCode();
    }
}
