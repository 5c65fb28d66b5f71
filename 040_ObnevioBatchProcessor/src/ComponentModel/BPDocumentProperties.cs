/*
 * Holds a document's name and folder path as a session tree item and saves them to the session XML
 * and reads them back. On save, the two values are written as DocumentName and FolderPath elements
 * ahead of whatever the base class writes. On load, they are read back in that same order before
 * the base class reads its own part.
 */
using System;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Stores configuration information such as document name and folder path
    /// </summary>
    [BPItem]
    [SRDisplayName("DocumentPropertiesDisplayName")]
    [SRBitmap("DocumentProperties")]
    public class BPDocumentProperties : BaseTreeItemImpl
    {
        #region Variables
        private string name;
        private string folder;
        #endregion


        #region IBPTreeItem Members

        protected override SessionItemType ItemType
        {
            get
            {
                return SessionItemType.DocumentProperties;
            }
        }

        [Sortable(10)]
        [SRDisplayName("DocumentNameProperty")]
        public virtual string DocumentName
        {
            get { return name; }
            set { name = value; }
        }

        [Sortable(15)]
        [SRDisplayName("FolderPath")]
        [SRInstructions("FolderPath_Instructions")]
        public virtual string FolderPath
        {
            get { return folder; }
            set { folder = value; }
        }

        protected override void OnWriteSessionXmlProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // This order has to match the read order in OnReadSessionXmlProperties, because
            // reading goes by position and not by element name.
            writer.WriteElementString("DocumentName", DocumentName);
            writer.WriteElementString("FolderPath", FolderPath);
            base.OnWriteSessionXmlProperties(writer, provider);
        }

        protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            // This overload of ReadElementContentAsString does not check the element's name. The
            // first element's text becomes DocumentName and the next becomes FolderPath, and the
            // reader moves past each one.
            DocumentName = reader.ReadElementContentAsString();
            FolderPath = reader.ReadElementContentAsString();
            base.OnReadSessionXmlProperties(reader, version, provider);
        }
        #endregion
    }
}
