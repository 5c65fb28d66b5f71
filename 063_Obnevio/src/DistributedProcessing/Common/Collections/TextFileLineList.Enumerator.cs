using System;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.DistributedProcessing.Common.Collections
{
    public partial class TextFileLineList
    {
        /// <summary>
        /// The lines of the file, read as they are enumerated; no file yet means no lines.
        /// </summary>
        public IEnumerator<String> GetEnumerator()
        {
            IEnumerable<String> fileLines = fileName != null && File.Exists(fileName) ? File.ReadLines(fileName) : new String[0];
            return fileLines.GetEnumerator();
        }
    }
}
