using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    /// <summary>
    /// Gives the network (UNC) form of a path on a mapped drive, so two paths to one shared file
    /// compare equal; other paths come back as they are.
    /// </summary>
    internal sealed class MappedDriveResolver
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        public string ResolveToUNC(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || Environment.OSVersion.Platform != PlatformID.Win32NT)
                return path;
            StringBuilder remote = new StringBuilder(512);
            int length = remote.Capacity;
            // 0 is NO_ERROR; a local (not mapped) drive answers an error and keeps its path.
            if (WNetGetConnection(path.Substring(0, 2), remote, ref length) != 0)
                return path;
            return remote.ToString().TrimEnd('\\') + path.Substring(2);
        }
    }
}
