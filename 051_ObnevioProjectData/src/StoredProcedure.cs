/*
 * Names a stored procedure and its parameter collection, and compares two procedures by name and
 * parameters. It can also clone a procedure. It writes or reads one as a StoredProcedure element,
 * holding a Name child followed by the parameters.
 */
using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Project.Data
{
    /// <summary>
    /// Summary description for StoredProcedure.
    /// </summary>
    [Serializable]
    public class StoredProcedure : IEquatable<StoredProcedure>, ILfSerializable, ICloneable
    {
        #region Constants

        public const string XmlElementName = "StoredProcedure";

        #endregion
        #region Member Variables

        private string fstrName;
        private StoredProcedureParameterCollection fParameters;

        #endregion
        #region Properties

        public string Name
        {
            get { return fstrName; }
            set { fstrName = value; }
        }
        public StoredProcedureParameterCollection Paramenters
        {
            get { return fParameters; }
            set { fParameters = value; }
        }

        #endregion

        #region Constructors
        public StoredProcedure()
        {
        }
        public StoredProcedure(string name)
        {
            fstrName = name;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Two nulls are equal and a single null is unequal; otherwise this defers to the instance
        /// Equals.
        /// </summary>
        public static bool Equals(StoredProcedure obj1, StoredProcedure obj2)
        {
            if (obj1 == null && obj2 == null)
                return true;
            if (obj1 == null || obj2 == null)
                return false;
            return obj1.Equals(obj2);
        }
        /// <summary>
        /// Returns null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region IEquatable<StoredProcedure> Members

        /// <summary>
        /// Names are compared ordinally and case-sensitively. Other must not be null, unlike the
        /// static overload.
        /// </summary>
        public bool Equals(StoredProcedure other)
        {
            return (String.Equals(fstrName, other.fstrName) && (StoredProcedureParameterCollection.Equals(fParameters, other.fParameters)));
        }

        #endregion

        #region ILfSerializable Members
        /// <summary>
        /// Deserializes the XmlElement
        /// </summary>
        public void ReadXml(XmlReader xmlReader, Version version, IServiceProvider provider)
        {
            if (xmlReader.Name == XmlElementName)
            {
                // Consumes the start tag so the reader lands on the Name child, which must come
                // first.
                xmlReader.ReadStartElement(XmlElementName);
                fstrName = xmlReader.ReadElementString("Name");
                // A fresh collection replaces any existing one, so reading never merges with
                // earlier parameters.
                fParameters = new StoredProcedureParameterCollection();
                // A Parameters element is read with this element's end tag; without one, the end
                // tag is consumed here.
                bool hasParameters = xmlReader.Name == StoredProcedureParameterCollection.XmlElementName;
                fParameters.ReadXml(xmlReader, version, provider);
                if (!hasParameters)
                    xmlReader.ReadEndElement();
            }
        }

        /// <summary>
        /// Serializes this object to an XmlElement
        /// </summary>
        public void WriteXml(XmlWriter xmlWriter, IServiceProvider provider)
        {
            xmlWriter.WriteStartElement(XmlElementName);
            xmlWriter.WriteElementString("Name", this.Name);
            // A null collection writes no Parameters element. ReadXml still creates a new
            // collection for such an element.
            if (fParameters != null)
            {
                fParameters.WriteXml(xmlWriter, provider);
            }
            xmlWriter.WriteEndElement();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clone
        /// </summary>
        public StoredProcedure Clone()
        {
            // Copies the name and, when one is present, the parameter collection returned by that
            // collection's Clone.
            return new StoredProcedure() { fstrName = fstrName, fParameters = Paramenters == null ? null : Paramenters.Clone() };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
