using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.Serialization
{
    /// <summary>
    /// This class provides the ability to have evented reading
    /// of a XML document.
    /// </summary>
    public class LfXmlTextReader : XmlTextReader, IXmlProgress, ISerializationErrors
    {
        #region Private fields

        /// <summary>
        /// Stored only through the explicit interface property; reading does not change it.
        /// </summary>
        private int totalCount;
        private EventHandler internalElementRead;

        /// <summary>
        /// Element names are matched by exact, case-sensitive comparison against the reader's
        /// qualified Name, so a prefixed element must be listed with its prefix.
        /// </summary>
        private List<string> countedElements = new List<string>();
        private List<SerializationError> errors = new List<SerializationError>();

        #endregion

        #region Constructors

        /// <overload>
        /// This XML reader will have evented reading of the XML attributes.
        /// </overload>
        /// <summary>
        /// Initalizes a new object of LfXmlTextReader with the
        /// specified file path.
        /// </summary>
        /// <param name="url">The path to the file.</param>
        public LfXmlTextReader(string url)
            : base(url)
        {
            // Clearing the resolver stops external DTDs and entities from being fetched while the
            // document is read.
            XmlResolver = null;
        }

        /// <summary>
        /// Initalizes a new object of LfXmlTextReader with the given
        /// TextReader.
        /// </summary>
        /// <param name="reader">The input TextReader to read from.</param>
        public LfXmlTextReader(TextReader reader)
            : base(reader)
        {
            // Same as the file constructor: no external resources are resolved for text input
            // either.
            XmlResolver = null;
        }

        #endregion

        #region IXmlCallback Members

        /// <summary>
        /// This event is use for subscribing to know when an XmlNodeType.Element has been read
        /// </summary>
        event EventHandler IXmlProgress.ElementWritten
        {
            // This reader only reports reads, so subscribing to the write event throws instead of
            // silently never firing.
            add { throw ER.NewNotSupportedException(); }
            remove { throw ER.NewNotSupportedException(); }
        }

        /// <summary>
        /// This event is used for subscribing for knowing when an element has been read.
        /// </summary>
        event EventHandler IXmlProgress.ElementRead
        {
            add { internalElementRead += value; }
            remove { internalElementRead -= value; }
        }

        int IXmlProgress.TotalNodeCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                // Setting the same value again does not raise OnTotalCountChanged.
                if (totalCount != value)
                {
                    totalCount = value;
                    OnTotalCountChanged();
                }
            }
        }

        ICollection<string> IXmlProgress.CountedElements
        {
            get { return countedElements; }
        }
        #endregion

        #region Protected Method Overrides

        /// <summary>
        /// This method overrides <see cref="XmlTextReader.Read"/> so that the XmlNodeType.Element enums
        /// return with a OnElementRead function. This allows the application holding
        /// this object to be notified of whenever a new XmlNodeType.Element enum has been read.
        /// </summary>
        /// <returns>A <para/><see cref="true"/> if there are still nodes to read, otherwise it will return <para/><see cref="false"/>.</returns>
        public override bool Read()
        {
            // Check to see if the node is a Element type
            if (this.NodeType == XmlNodeType.Element)
            {
                // The check runs before base.Read, so it sees the node the reader is leaving. An
                // element is reported when the caller moves past it, and the last counted element
                // is reported on the following Read call.
                if (countedElements.Contains(this.Name))
                    OnElementRead();     // Notify the system that a new element has been read
            }

            return base.Read();
        }

        /// <summary>
        /// This method will raise the <see cref="IXmlProgress.ElementRead"/> event.
        /// </summary>
        protected virtual void OnElementRead()
        {
            // The delegate is read once into the check and call; with no subscribers nothing is
            // raised.
            if (internalElementRead != null)
                internalElementRead(this, EventArgs.Empty);
        }

        /// <summary>
        /// This method is called when the total node count has changed.
        /// </summary>
        protected virtual void OnTotalCountChanged()
        {
        }

        #endregion        
                    
        #region ISerializationErrors Members

        /// <summary>
        /// The errors that occured during serialization.
        /// </summary>
        public virtual ICollection<SerializationError> Errors
        {
            get { return errors; }
        }

        #endregion
    }
}
