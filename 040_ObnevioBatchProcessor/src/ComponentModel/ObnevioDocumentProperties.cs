using System;
using System.ComponentModel;
using System.Xml;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Encapsulates settings for DocumentProperties process
    /// </summary>
    [SRBitmap("DocumentProperties")]
    public class ObnevioDocumentProperties : BPDocumentProperties
    {
        /// <summary>
        /// Set in the constructor with this item as its parent; the Fields getter also rebuilds it
        /// if it is null, but without setting a parent.
        /// </summary>
        BPFields bpFields;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObnevioDocumentProperties"/> class.
        /// </summary>
        public ObnevioDocumentProperties()
        {
            bpFields = new BPFields();
            // The fields object has this item as its parent.
            SetItemParent(bpFields);
        }

        /// <summary>
        /// Gets the fields of the document.
        /// </summary>
        [Browsable(false)]
        public virtual BPFields Fields
        {
            get
            {
                if (bpFields == null)
                    bpFields = new BPFields();
                return bpFields;
            }
            protected set 
            { 
                bpFields = value;
                SetItemParent(bpFields);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the name of the folder where the document will be saved.
        /// </summary>
        [EditControl("Obnevio.BatchProcessor.UI.FolderPathEditControl, Obnevio.BatchProcessor.UI",false)]
        [SRDisplayName("FolderPath")]
        [SRInstructions("FolderPath_Instructions")]
        public override string FolderPath
        {
            get
            {
                return base.FolderPath;
            }
            set
            {
                base.FolderPath = value;
            }
        }   

        #region Session Serialization

        /// <summary>
        /// Saves this item's values to the XmlWriter.
        /// </summary>
        /// <param name="writer"> <see cref="T:System.Xml.XmlWriter"/> to Write the item settings values to.</param>
        /// <param name="provider"> Parameter that may contain null or a 
        /// <see cref="T:System.IServiceProvider"/> implementation that can be used depending
        /// on the property that allows serialization.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Fields are written before the base properties, the same order the reader expects;
            // swapping one without the other breaks loading.
            ((ISessionXmlSerialize)Fields).WriteXml(writer, provider);
            base.OnWriteSessionXmlProperties(writer, provider);
        }
        /// <summary>
        /// Loads the item settings from the XmlReader.
        /// </summary>
        /// <param name="reader"><see cref="T:System.Xml.XmlReader"/> to load the item from.</param>
        /// <param name="version">The version of the Xml that is being loaded.</param>
        /// <param name="provider"> Parameter that may contain null or a 
        /// <see cref="T:System.IServiceProvider"/> implementation that can be used depending
        /// on the property that allows serialization.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Reads through the Fields getter, so a null bpFields is replaced before reading
            // instead of throwing.
            ((ISessionXmlSerialize)Fields).ReadXml(reader, version, provider);
            base.OnReadSessionXmlProperties(reader, version, provider);
        }      


        #endregion
    }
}
