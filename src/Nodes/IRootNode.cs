/*
 * A read-only root path, with equality against objects and other roots.
 */
namespace DB.Nodes
{
    public interface IRootNode
    {
        string Path { get; }

        bool Equals(object obj);
        bool Equals(IRootNode p);
    }
}
