/*
 * Splits, joins and walks up backslash-separated repository paths, where a lone backslash is the
 * root.
 */
using System;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    /// A Common Util for Connection Protocol
    /// </summary>
    public class ProtocolUtil
    {
        /// <summary>
        /// Get the dataitem entry name
        /// </summary>
        public static string GetLFEntryName(string path)
        {
            if (path == null)
                return "";
            // Paths not starting with a backslash come back unchanged, e.g. "doc.txt".
            if (!path.StartsWith("\\"))
                return path;
            if (path == @"\")
                return @"\";
            // Empty segments are dropped, so "\A\B\" gives "B", just like "\A\B".
            string[] splitPath = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return splitPath[splitPath.Length - 1];
        }

        /// <summary>
        /// Concat the dataitem path
        /// </summary>
        public static string CombineLFPath(string parent, string name)
        {
            // Avoids a double separator at the root: "\" and "x" give "\x", while "\A" and "x"
            // give "\A\x".
            if (parent == @"\")
                return parent + name;
            return parent + @"\" + name;
        }

        /// <summary>
        /// Get the parent path
        /// </summary>
        public static string GetLFParentPath(string path)
        {
            if (path == null)
                return "";
            if (path == @"\")
                return path;
            // Rebuilds the path from all segments but the last: "\A\B\C" gives "\A\B", and "\A"
            // gives "\" since the loop does not run.
            string[] splitPath = path.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            var parentPath = new System.Text.StringBuilder();
            parentPath.Append(@"\");
            for (int i = 0; i < splitPath.Length - 1; i++)
            {
                if (i == 0)
                {
                    parentPath.Append(splitPath[i]);
                }
                else { parentPath.Append(@"\" + splitPath[i]); }
            }
            return parentPath.ToString();
        }

       
    }
}
