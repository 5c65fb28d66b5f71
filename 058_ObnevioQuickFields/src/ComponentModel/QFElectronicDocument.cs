using System.ComponentModel;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// This represents a document in Quick Fields that is electronic.  Instead of contain pages, this document holds the
    /// path to the electronic file.
    /// </summary>
    [BPItem(AdminItem=false)]
    [SRBitmap("ElectronicDocumentImage")]
    [Designer(typeof(QFElectronicDocumentDesigner), typeof(BPItemDesigner))]
    public class QFElectronicDocument : QFDocument, IElectronicDocument
    {
        /// <summary>
        /// Path to the backing file that stands in for the pages. It may be null when the
        /// parameterless constructor is used.
        /// </summary>
        string electronicFile;

        public QFElectronicDocument()
        {
        }

        public int RemoteId { get; set; }

        public QFElectronicDocument(string filename) : base()
        {
            this.electronicFile = filename;
            // Only the filename constructor sets the Electronic state. An instance built with the
            // parameterless constructor lacks it until something else sets it.
            this.SetState(QFDocumentState.Electronic, true);
        }

        public string ElectronicFile
        {
            get { return this.electronicFile; }
            set { this.electronicFile = value; }
        }


        /// <summary>
        /// Electronic documents cannot be droped on other documents.
        /// </summary>
        /// <param name="targetDoc"></param>
        /// <returns></returns>
        public override bool CanDrop(IDocument targetDoc)
        {
            return false;
        }

        protected override void OnDelete()
        {
            base.OnDelete();
            // Deleting the document also deletes its backing file from disk, after the base
            // delete. An empty path or a file that no longer exists is skipped.
            if (!string.IsNullOrEmpty(this.ElectronicFile) && System.IO.File.Exists(this.ElectronicFile))
            {
                System.IO.File.Delete(this.ElectronicFile);
            }
        }

        protected override IDocument CreateCopyDocumentObject()
        {
            // The copy gets its own copy of the backing file, so deleting either document leaves
            // the other one's file in place.
            string copyFile = this.ElectronicFile;
            if (!string.IsNullOrEmpty(copyFile) && System.IO.File.Exists(copyFile))
            {
                copyFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.ElectronicFile) ?? string.Empty,
                    System.Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(this.ElectronicFile));
                System.IO.File.Copy(this.ElectronicFile, copyFile);
            }
            return new QFElectronicDocument(copyFile);
        }
    }
}
