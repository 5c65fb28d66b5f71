using System;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Event arguments specific to Document Class Collection.
    /// </summary>
    public class DocumentClassEventArgs : EventArgs
    {
        private DocumentClass documentClass;

        /// <summary/>
        public DocumentClassEventArgs( DocumentClass documentClass )
        {
            this.documentClass = documentClass;
        }

        /// <summary/>
        public DocumentClass DocumentClass
        {
            get { return this.documentClass; }
        }
    }

    /// <summary>
    /// Event arguments specific to Document Class Removal from a Collection.
    /// </summary>
    public class DocumentClassRemovedEventArgs : DocumentClassEventArgs
    {
        /// <summary>
        /// Position the item held before removal. The list has already shifted, so that slot may
        /// now hold the next item.
        /// </summary>
        private int index;

        /// <summary/>
        public DocumentClassRemovedEventArgs( DocumentClass documentClass, int index )
            : base( documentClass )
        {
            this.index = index;
        }

        /// <summary/>
        public int Index
        {
            get { return this.index; }
        }
    }

}
