/*
 * Contract for a tar entry: its header, a directory flag, and a readable stream over its contents.
 */
#region Using directives

using System.IO;

#endregion Using directives
namespace Obnevio.DocumentServices.ZipLib.Tar
{
    internal interface ITarEntry
    {
        LfTarHeader TarHeader { get; set; }
        bool IsDirectory { get; set; }
        Stream OpenRead();
    }
}
