/*
 * Holds the sample electronic document used while designing pre-classification processing. It
 * copies a chosen file to a fresh sample path, shows it in the item designer and stores it in the
 * item's XML. On write, the file is embedded as base64 with its extension and display name. On
 * read, embedded content is extracted to a new sample path.
 */
using System.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel.Design;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Resources = Obnevio.QuickFields.ComponentModel.Resources;

namespace Obnevio.QuickFields.ComponentModel
{
    [Designer(typeof(QFPreProcessingDesigner), typeof(BPItemDesigner))]
    [HelpTopic(Keyword = "Pre-Classification Processing")]
    public class QFPreProcessing : PreProcessing
    {
        /// <summary>
        /// Backing field: OnWriteXmlProperties and DisplaySampleEDoc read it directly, so they
        /// don't trigger the getter's default load.
        /// </summary>
        private QFElectronicDocument sampleEDoc;

        [DesignerVisible(false)]
        [Browsable(false)]
        public QFElectronicDocument SampleEDoc
        {
            get
            {
                // The first read with no sample loads the bundled Sample.pdf; if that file doesn't
                // exist, SetSampleEDoc does nothing and null is returned.
                if (this.sampleEDoc == null)
                {
                    // Only use the default test eDoc if one hasn't been specified,
                    // use the null electronic file option after that.
                    SetSampleEDoc(Cultures.FindExternalResourceFile("Sample.pdf"));
                }
                return this.sampleEDoc;
            }
            private set
            {
                this.sampleEDoc = value;
            }
        }

        /// <summary>
        /// Does nothing for a path that doesn't exist. Otherwise it copies the file to a new unused
        /// sample path, names the document with the source file name, and marks the session
        /// modified; exceptions are shown as an error message.
        /// </summary>
        public void SetSampleEDoc(string edocPath)
        {
            if (File.Exists(edocPath))
            {
                try
                {
                    // Copy the new eDoc over to the current session working directory
                    // so that it gets copied over when the session is saved.
                    string newPath = GetNewEDocPath(Path.GetExtension(edocPath));
                    File.Copy(edocPath, newPath);
                    this.sampleEDoc = new QFElectronicDocument(newPath);
                    // Set the name to the name of the file without the extension
                    this.sampleEDoc.Name = Path.GetFileName(edocPath);
                    BPManager.Instance.CurrentSession.MarkModified(this);
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex.Message);
                }
            }
        }

        public void DisplaySampleEDoc()
        {
            // The designer's current sample image is cleared so this document is what stays shown.
            BPViewerOptions viewOpts = BPViewerOptions.CreateItemOptions(this.sampleEDoc);
            viewOpts.ImageOptions.RefreshDisplay = true;
            BPManager.Instance.CurrentItemDesigner.ViewItem(this.sampleEDoc, viewOpts);
            BPManager.Instance.CurrentItemDesigner.CurrentSampleImage = null;
        }

        public void ImportEDoc()
        {
            using (FileDialog fDialog = new OpenFileDialog())
            {
                fDialog.Title = Resources.ImportSampleEDocTitle;
                fDialog.Filter = string.Format("{0}|{1}", Resources.FileFilter_All, "*.*");
                fDialog.InitialDirectory = SampleImageImporter.DefaultImportPath;
                fDialog.CheckFileExists = true;
                if (fDialog.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                {
                    SetSampleEDoc(fDialog.FileName);
                    // Runs even if SetSampleEDoc failed, showing whatever sample is held.
                    DisplaySampleEDoc();
                }
            }
        }

        /// <summary>
        /// Draws candidate paths until one doesn't exist, since File.Copy without overwrite throws
        /// on an existing target.
        /// </summary>
        private string GetNewEDocPath(string extension)
        {
            string newEDocPath = null;
            while (newEDocPath == null || File.Exists(newEDocPath))
            {
                newEDocPath = SampleImage.GenerateSampleFilePath() + extension;
            }
            return newEDocPath;
        }

        protected override void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // RemoteId is optional and defaults to 0; Extension and Name follow. Without a
            // FilePath attribute and with content, the base64 is written to a new sample path;
            // otherwise the reader steps past the node and the attribute's path is used.
            if (reader.Name == "SampleEDoc")
            {
                if (reader.IsEmptyElement)
                {
                    Obnevio.Serialization.XmlUtility.ReadEmptyElement(reader, null);
                }
                else
                {
                    reader.ReadStartElement();
                    int remoteId = 0;
                    if (reader.Name == "RemoteId")
                    {
                        remoteId = reader.ReadElementContentAsInt();
                    }
                    // only the extension is taken, so the sample file stays in the sample folder
                    string extension = Path.GetExtension(reader.ReadElementString("Extension"));
                    string name = reader.ReadElementString("Name");
                    string filePath = reader.GetAttribute("FilePath");
                    if (string.IsNullOrEmpty(filePath) && !reader.IsEmptyElement)
                    {
                        // 3.5+
                        filePath = GetNewEDocPath(extension);
                        Serialization.XmlUtility.ReadBase64ElementToFile(reader, "SampleEDoc", filePath);
                    }
                    else
                    {
                        // 3.0
                        reader.Read();
                    }

                    this.SampleEDoc = new QFElectronicDocument(filePath);
                    this.SampleEDoc.Name = name;
                    this.SampleEDoc.RemoteId = remoteId;
                    reader.ReadEndElement();
                }
            }

            // Read the rest of the properties after FileName
            base.OnReadXmlProperties(reader, version, provider);
        }

        protected override void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // SampleEDoc is always written, empty when no sample is held, which the reader handles
            // through IsEmptyElement.
            writer.WriteStartElement("SampleEDoc");
            if (this.sampleEDoc != null)
            {
                // The real RemoteId is written only during remote publishing through a BPManager
                // provider; otherwise 0 is written.
                if (provider is BPManager && ((BPManager)provider).IsRemotePublishing)
                {
                    Obnevio.Serialization.XmlUtility.WriteElementString(writer, "RemoteId", SampleEDoc.RemoteId);
                }
                else
                {
                    Obnevio.Serialization.XmlUtility.WriteElementString(writer, "RemoteId", 0);
                }
                writer.WriteElementString("Extension", Path.GetExtension(SampleEDoc.ElectronicFile));
                writer.WriteElementString("Name", this.SampleEDoc.Name);
                Serialization.XmlUtility.WriteFileToBase64Element(writer, "SampleEDoc", this.SampleEDoc.ElectronicFile, true);
            }
            writer.WriteEndElement();
            base.OnWriteXmlProperties(writer, provider);
        }
    }
}
