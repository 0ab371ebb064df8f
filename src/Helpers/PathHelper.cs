/*
 * String helpers for path text: making a path relative to the current directory, trimming trailing
 * separators, and taking a path's parent.
 */
using System;
using System.IO;
using System.Linq;

namespace DB.Helpers
{
    public static class PathHelper
    {
        public static string NormalizeRelativePath(string pPath)
        {
            try
            {
                // always skip this
                if (pPath.EndsWith(" "))
                {
                    return pPath;
                }
                var currentDirectory = Directory.GetCurrentDirectory();
                // pPath is appended with no separator in between. For example, with a current
                // directory of C:\app, the input \docs\a.txt becomes C:\app\docs\a.txt, and after
                // removal and trimming it yields docs\a.txt.
                var fullPath = Path.GetFullPath(currentDirectory + pPath); // create full os-specific path
                var index = fullPath.IndexOf(currentDirectory);
                // If ".." climbs above the current directory, the prefix is not found and the full
                // path is kept.
                var relPath = index < 0 ? fullPath : fullPath.Remove(index, currentDirectory.Length);
                // we are root, don't trim
                if (pPath.Trim() != @"\")
                    relPath = relPath.Trim('\\', '/'); // trim leading and trailing backslashes and forward slashes
                return relPath;
            }
            catch (Exception)
            {
                // Any failure, including a null pPath, returns the input unchanged.
                return pPath;
            }
        }

        public static string NormalizeAbsolutePath(string pPath)
        {
            return pPath.TrimEnd('\\', '/');
        }

        

        public static string GetParent(string path)
        {
            var parentFolder = string.Empty;
            path = path.Replace('/', Path.DirectorySeparatorChar);
            // Trailing separators are dropped first, so "a/b/" gives "a" just as "a/b" does.
            var cleanedPath = path.TrimEnd(Path.DirectorySeparatorChar);
            if (cleanedPath.Contains(Path.DirectorySeparatorChar))
            {
                var lastIndex = cleanedPath.LastIndexOf(Path.DirectorySeparatorChar);
                parentFolder = cleanedPath.Substring(0, lastIndex);
            }
            else
            {
                parentFolder = "";
            }
            return parentFolder;
        }
    }
}
