using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Obnevio.Serialization
{
    /// <summary>
    /// This class provides the ability to have evented
    /// writing of a XML document.
    /// </summary>
    public class LfXmlTextWriter : XmlTextWriter, Obnevio.ComponentModel.IXmlProgress
    {
        #region Private Fields

        /// <summary>
        /// Only the explicit interface property reads or writes this; writing elements never
        /// changes it.
        /// </summary>
        private int totalCount;
        private EventHandler internalElementWritten;

        /// <summary>
        /// Matched against the local name only, so elements with the same local name in different
        /// namespaces are all counted.
        /// </summary>
        private List<string> countedElements = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new object of LfXmlTextWriter with the TextWriter for output.
        /// </summary>
        /// <param name="writer">The TextWriter for output.</param>
        public LfXmlTextWriter(TextWriter writer)
            : base(writer)
        {
        }

        /// <summary>
        /// Initializes a new object of LfXmlTextWriter with the specified filename
        /// and Encoding for output.
        /// </summary>
        /// <param name="filepath">The filename for output. If the file exists it is overwritten.</param>
        /// <param name="encoding">The Encoding to use.</param>
        public LfXmlTextWriter(string filepath, System.Text.Encoding encoding)
            : base(filepath, encoding)
        {
        }

        #endregion

        #region IXmlCallback Members

        /// <summary>
        /// This event is use for subscribing to know when an <see cref="XmlNodeType.Element"/> has been
        /// written.
        /// </summary>
        event EventHandler Obnevio.ComponentModel.IXmlProgress.ElementWritten
        {
            add { internalElementWritten += value; } 
            remove { internalElementWritten -= value; }            
        }

        event EventHandler Obnevio.ComponentModel.IXmlProgress.ElementRead
        {
            // This writer only reports writes, so subscribing to the read event throws.
            add { throw ER.NewNotSupportedException(); }
            remove { throw ER.NewNotSupportedException(); }
        }

        int Obnevio.ComponentModel.IXmlProgress.TotalNodeCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                // An unchanged value does not call OnTotalCountChanged.
                if (totalCount != value)
                {
                    totalCount = value;
                    OnTotalCountChanged();
                }
            }
        }

        ICollection<string> Obnevio.ComponentModel.IXmlProgress.CountedElements
        {
            get { return countedElements; }
        }
        #endregion

        #region Protected Method Overrides


        /// <summary>
        /// This method overrides the <see cref="XmlTextWriter.WriteStartElement(string, string, string)"/> method and  adds a
        /// call to the <see cref="OnElementWritten"/> method. This will alert those classes that are
        /// tied to this class.
        /// </summary>
        /// <param name="prefix">The prefix of the element.</param>
        /// <param name="localName">The local name of the element.</param>
        /// <param name="ns">The namespace URI of the element.</param>
        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            // The event fires before the element is written, so a handler sees the writer still
            // positioned on the previous node.
            if (countedElements.Contains(localName))
            {
                OnElementWritten();
            }
            // Overloads of WriteStartElement that pass through this three-argument form are
            // counted the same way.
            base.WriteStartElement(prefix, localName, ns);            
        }

        /// <summary>
        /// This method will raise the <see cref="IXmlProgress.ElementWritten"/> event.
        /// </summary>
        protected virtual void OnElementWritten()
        {
            if (internalElementWritten != null)
                internalElementWritten(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method is called when the total node count has changed.
        /// </summary>
        protected virtual void OnTotalCountChanged()
        {
        }                

        #endregion
    }
}
