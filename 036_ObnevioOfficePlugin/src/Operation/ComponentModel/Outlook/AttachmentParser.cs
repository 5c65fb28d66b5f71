/*
 * Wraps a mail attachment as read-only part properties, built either from stored
 * AttachmentProperties or from a live OutlookStorage attachment, which is saved to the temp folder
 * when it can be separated. Attachments that are themselves messages get a MessageParser over the
 * saved file, and Dispose either releases that parser or deletes the saved file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.ComponentModel;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    /// <summary>
    /// Provide Attachment handling by OutlookStorage
    /// </summary>
    [System.CLSCompliant(false)]
    public class AttachmentParser : IAttachmentParser, IDisposable
    {
        /// <summary>
        /// Temporary folder for save embedded MSG
        /// </summary>
        private string tempFolder;

        /// <summary>
        /// Copies every property from the stored description; no file is written here, and the
        /// embedded parser reads the existing StorePath.
        /// </summary>
        public AttachmentParser(Obnevio.OfficePlugin.Base.AttachmentProperties attachment, string tempFolder)
        {
            this.tempFolder = tempFolder;
            this.Name = attachment.Name;
            this.Extension = attachment.Extension;
            this.StorePath = attachment.StorePath;
            this.EmbeddedMSG = attachment.EmbeddedMSG;
            this.CanBeDeleted = attachment.CanBeDeleted;
            this.CanBeSeparated = attachment.CanBeSeparated;
            if (EmbeddedMSG) {
                EmbeddedMSGParser = new MessageParser(StorePath, this.tempFolder);
            }
        }

        public AttachmentParser(OutlookStorage.IGenericAttachment att, string tempFolder)
        {
            string fileName = att.FileName;
            // The extension is taken from the name with illegal path characters removed, then cut
            // from the raw name by its length, so report.xlsx gives Name report and Extension
            // .xlsx.
            string ext = LongPath.GetExtension(Base.Utility.IOUtil.ReplaceIllegalPathChar(fileName, ""));
            if (!string.IsNullOrEmpty(ext)) {
                fileName = fileName.Substring(0, fileName.Length - ext.Length);
            }

            this.Name = fileName;
            this.Extension = ext;
            this.EmbeddedMSG = att is OutlookStorage.Message;
            this.CanBeDeleted = att.CanBeDeleted;
            this.CanBeSeparated = att.CanBeSeparated;

            this.tempFolder = tempFolder;
            if (this.CanBeSeparated) {
                // A fresh GUID name plus the original extension keeps saves in the shared temp
                // folder from colliding; attachments that cannot be separated keep an empty
                // StorePath and get no parser.
                this.StorePath = Path.Combine(this.tempFolder, Guid.NewGuid().ToString() + this.Extension);
                att.Save(this.StorePath);
                if (EmbeddedMSG) {
                    EmbeddedMSGParser = new MessageParser(StorePath, this.tempFolder);
                }
            }
        }

        #region IPartProperties
        public string Name { get; } = string.Empty;

        public string Extension { get; } = string.Empty;

        public string StorePath { get; } = string.Empty;

        public bool CanBeDeleted { get; } = true;

        public bool CanBeSeparated { get; } = true;
        #endregion

        #region IMailPartProperties
        public bool EmbeddedMSG { get; }
        #endregion

        #region IAttachmentPartProperties
        public IMessageParser EmbeddedMSGParser { get; private set; }

        public void Dispose()
        {
            // The parser is set to null after disposal so that a repeated Dispose does not dispose
            // it twice.
            if (EmbeddedMSG && EmbeddedMSGParser != null) {
                EmbeddedMSGParser.Dispose();
                EmbeddedMSGParser = null;
            }

            if (!EmbeddedMSG) {
                // perform final cleanup as the IAttachmentPart deconstructs. Embedded MSG cleans up its own path.
                Base.Utility.IOUtil.DeleteFile(StorePath);
            }

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
