/*
 * Holds two parallel lists of file names and file paths, paired by index.
 */
using System.Collections;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// FileCollection
    /// </summary>
    public class FileCollection
    {
        public ArrayList Names { get; set; }

        public ArrayList Paths { get; set; }
    }
}
