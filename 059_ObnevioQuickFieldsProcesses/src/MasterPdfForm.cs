/*
 * A master form backed by a PDF file. It keeps the PDF fields, field groups and password in one
 * PDFProperties object and renders its image from the first page, using the password when one is
 * set. Session XML holds the base properties, RemoteId, Name, the PDF properties and then the PDF
 * itself, and is read back in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.PDF;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.BatchProcessor.UI;
using System.IO;



namespace Obnevio.QuickFields.Processes
{
	public class MasterPdfForm : MasterForm
	{
		/// <summary>
		/// All PDF-specific state; the accessors below forward to it, and it is written and read as
		/// one block.
		/// </summary>
		PDFProperties properties = new PDFProperties();

		public MasterPdfForm()
		{
		}

		public PDFFieldProxyCollection PDFFields
		{
			get { return properties.PDFFields; }
			set { properties.PDFFields = value; }
		}
        public List<PDFFieldGroup> PDFGroups
        {
            get { return properties.PDFGroups; }
            set { properties.PDFGroups = value; }
        }

        public SecureString Password
        {
            get { return properties.Password; }
            set { properties.Password = value; }
        }

        public bool HasPassword
        {
            get
            {
                return properties.Password != null;
            }
        }

        /// <summary>
        /// Null without a password. Characters outside ASCII become '?' under Encoding.ASCII.
        /// </summary>
        internal byte[] PasswordBytes
        {
            get
            {
                if (HasPassword)
                {
                    return System.Text.Encoding.ASCII.GetBytes(properties.Password.Decrypt());
                }
                return null;
            }
        }

        public override Image Image
        {
            get
            {
                return PDFUtility.GetFirstPageImage(Filename, PasswordBytes);
            }
        }

        /// <summary>
        /// Name becomes the file name without its extension, so "invoice.pdf" gives "invoice".
        /// </summary>
        protected override void SetMasterImage(string fileName)
        {
            Name = Path.GetFileNameWithoutExtension(fileName);
            base.SetMasterImage(fileName);
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
	     
            // Publish Remote Id
            RemoteId = 0;
		    // RemoteId is optional: it is read only when the reader is on a RemoteId element, and
		    // a value that fails to parse leaves 0.
		    if (reader.Name == "RemoteId")
		    {
		        try { RemoteId = reader.ReadElementContentAsInt(); }
		        catch { }
		    }

            Name = reader.ReadElementString("Name");
            properties.ReadXml(reader);

            // Without a FilePath attribute, the embedded PdfFile is written to a newly generated
            // file name that does not exist yet. With the attribute, the form uses that path and
            // the reader moves past the element.
            string filePath = reader.GetAttribute("FilePath");
            if (string.IsNullOrEmpty(filePath))
            {
                string newFile = MasterForm.GenerateMasterImageFile();
                while (File.Exists(newFile))
                {
                    newFile = MasterForm.GenerateMasterImageFile();
                }
                XmlUtility.ReadBase64ElementToFile(reader, "PdfFile", newFile);
                Filename = newFile;
                return;
            }
            Filename = filePath;
            reader.Read();
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The real RemoteId is stored only for remote publishing through a BPManager;
            // otherwise 0 is written.
            bool isPublish = provider is BPManager && ((BPManager)provider).IsRemotePublishing;

            base.OnWriteSessionXmlProperties(writer, provider);
			
            // Publish Remote Id
			XmlUtility.WriteElementString(writer, "RemoteId", (isPublish) ? RemoteId : 0);

            writer.WriteElementString("Name", Name);
            properties.WriteXml(writer, provider);

            XmlUtility.WriteFileToBase64Element(writer, "PdfFile", Filename, true);
        }

        public void PublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            properties.WriteXml(writer, provider);
        }

        /// <summary>
        ///	Creates a simple (shallow) copy of this master form including it's parent and id.
        /// </summary>
        public MasterPdfForm Copy()
        {
            // PDFFields and PDFGroups are not copied, so the copy starts with new PDFProperties.
            // The password is cloned so the copy holds its own object.
            MasterPdfForm masterForm = new MasterPdfForm();
            masterForm.Name = Name;
            masterForm.ImageFile = Filename;
            masterForm.Id = Id;
            masterForm.Parent = Parent;
            if (Password != null)
            {
                masterForm.Password = Password.Clone();
            }

            return masterForm;
        }

        internal MasterPdfForm Clone()
        {
            // Adds clones of the field proxies and groups to the Copy result.
            MasterPdfForm clonedObject = Copy();
            clonedObject.PDFFields = PDFFields.Clone();
            clonedObject.PDFGroups = this.PDFGroups.Clone();

            return clonedObject;
        }
	}
}
