/*
 * Collection of text lines stored in a file. Add appends lines to the file named by fileName, and
 * the untyped enumerator forwards to the typed GetEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.DistributedProcessing.Common.Collections
{
    public partial class TextFileLineList : IEnumerable<String>
    {
        private List<String> lines = new List<String>();
        private String fileName;
        private int maxNumLinesToKeepInMemory = 50;

        public void Add( IEnumerable<String> lines )
        {
            // The lines are appended straight to the file and are not kept in the in-memory list.
            File.AppendAllLines( fileName, lines );
        }

        public void Remove( Func<string, bool> condition )
        {
            
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
