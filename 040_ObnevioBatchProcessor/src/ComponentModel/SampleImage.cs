using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents a sample image in the Batch Processor configuration.
    /// </summary>
    [BPItem]
    [Designer(typeof(SampleImageDesigner), typeof(BPItemDesigner))]
    [StandardCommandSupport(SupportCopy=true,SupportCut=true,SupportPaste=true,SupportDelete=true)]
    [SRBitmap("SampleImageIcon")]
    public class SampleImage : BaseTreeItemImpl, INamedItem, IDisposable,IImageItem, ISampleImage
    {
        private string thumbnailKey;

        public const int UnassignedNumber = -1;

        /// <summary>
        /// Stores the file name of the temporary sample image.
        /// </summary>
        private string tempFile;

        /// <summary>
        /// File name built from the current tick count with no extension. Two calls within the same
        /// tick give the same name.
        /// </summary>
        protected static string GenerateSampleImageFile()
        {
            DateTime now = DateTime.Now;
            return SampleImages.SampleImageDirectory + now.Ticks.ToString();
        }

        /// <summary>
        /// A new file path, without extension, in the sample image directory.
        /// </summary>
        public static string GenerateSampleFilePath()
        {
            return GenerateSampleImageFile();
        }

        /// <summary>
        /// The installed image encoder for the MIME type (such as "image/tiff"), or null.
        /// </summary>
        public static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageEncoders())
            {
                if (string.Equals(encoder.MimeType, mimeType, StringComparison.OrdinalIgnoreCase))
                    return encoder;
            }
            return null;
        }

        private int number = UnassignedNumber;
        private string testedName;
        private Size cachedSize = Size.Empty;

        /// <summary>
        /// Default constructors.
        /// </summary>
        public SampleImage()
        {
            this.tempFile = GenerateSampleImageFile();
        }

        /// <summary>
        /// A temporary sample is registered with the manager's TemporarySamples list. The
        /// parameterless constructor does not register the sample.
        /// </summary>
        public SampleImage(bool temporary)
        {
            this.tempFile = GenerateSampleImageFile();
            if (temporary)
                BPManager.Instance.TemporarySamples.Add(this);
        }

        /// <summary>
        /// Copies the given file into this sample's temp file through the ImageFile setter.
        /// </summary>
        public SampleImage(string file) : this()
        {
            ImageFile = file;
        }

        /// <summary>
        /// Creates a sample image from an image file with the engine's OCR text and location files.
        /// </summary>
        public SampleImage(string imageFile, string textFile, string locFile, bool temporary) : this(temporary)
        {
            ImageFile = imageFile;
            TextFile = textFile;
            LocFile = locFile;
        }

        /// <summary>
        /// Creates a temporary sample image that refers to the given image, text and location
        /// files themselves rather than to copies of them.
        /// </summary>
        public SampleImage(string imageFile, string textFile, string locFile) : this(true)
        {
            this.tempFile = imageFile;
            TextFile = textFile;
            LocFile = locFile;
        }

        /// <summary>Gets or sets whether the image file is kept when the sample is disposed (it is not the sample's own copy).</summary>
        [Browsable(false)]
        public bool KeepImage { get; set; }

        /// <summary>Gets or sets the page that testing processes on this sample produced.</summary>
        [Browsable(false)]
        public Page TestedPage { get; set; }

        /// <summary>Gets whether this sample holds the result of a process test.</summary>
        [Browsable(false)]
        public bool IsTestedSample
        {
            get { return TestedPage != null; }
        }

        /// <summary>Gets or sets the key of the item whose processes were tested on this sample.</summary>
        [Browsable(false)]
        public string TestContextKey { get; set; }

        /// <summary>Gets or sets the sample image a tested sample was made from.</summary>
        [Browsable(false)]
        public ISampleImage ParentImage { get; set; }

        /// <summary>Gets or sets the repository ids of the stored image, text and location files.</summary>
        [Browsable(false)]
        public int RemoteId { get; set; }

        [Browsable(false)]
        public int TextRemoteId { get; set; }

        [Browsable(false)]
        public int LocRemoteId { get; set; }

        /// <summary>
        /// Deletes the sample's files: its OCR text, its word locations and its image.
        /// </summary>
        public void Delete()
        {
            DeleteText();
            Dispose();
        }

        /// <summary>Gets or sets the OCR text file of the sample image.</summary>
        [Browsable(false)]
        public string TextFile { get; set; }

        /// <summary>Gets or sets the location file (text positions) of the sample image.</summary>
        [Browsable(false)]
        public string LocFile { get; set; }

        /// <summary>Gets the OCR text of the sample image; empty without a text file.</summary>
        [Browsable(false)]
        public string Text
        {
            get { return !String.IsNullOrEmpty(TextFile) && File.Exists(TextFile) ? File.ReadAllText(TextFile) : String.Empty; }
        }

        /// <summary>Gets whether the sample's image file exists.</summary>
        [Browsable(false)]
        public bool HasImage
        {
            get { return !String.IsNullOrEmpty(ImageFile) && File.Exists(ImageFile); }
        }

        /// <summary>Gets whether the sample's OCR text file exists.</summary>
        [Browsable(false)]
        public bool HasText
        {
            get { return !String.IsNullOrEmpty(TextFile) && File.Exists(TextFile); }
        }

        /// <summary>
        /// Deletes the sample's OCR text and its word locations (they belong to an image that is
        /// being replaced).
        /// </summary>
        public void DeleteText()
        {
            foreach (string file in new[] { TextFile, LocFile })
            {
                try
                {
                    if (!String.IsNullOrEmpty(file) && File.Exists(file))
                        File.Delete(file);
                }
                catch (IOException ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
            }
            TextFile = null;
            LocFile = null;
        }

        /// <summary>Gets whether the sample is an electronic document that is converted to an image; an image file is not.</summary>
        [Browsable(false)]
        public virtual bool IsConvertible
        {
            get { return false; }
        }

        [Obsolete]
        [Browsable(false)]
        public static string SampleImageDirectory
        {
            get { return SampleImages.SampleImageDirectory; }
            set { SampleImages.SampleImageDirectory = value; }
        }

        /// <summary>
        /// An empty size is used as "not read yet", so an image that cannot be read is read again
        /// on every access.
        /// </summary>
        [Browsable(false)]
        public Size Size
        {
            get
            {
                if (this.cachedSize != Size.Empty)
                    return this.cachedSize;

                ReadImageSize();
                return this.cachedSize;
            }
        }

        /// <summary>
        /// Leaves the cached size empty when the file is missing or zero bytes long. Only
        /// IOException is caught, so other load failures propagate.
        /// </summary>
        protected virtual void ReadImageSize()
        {
            try
            {
                if (File.Exists(this.ImageFile))
                {
                    FileInfo f = new FileInfo(this.ImageFile);
                    if (f.Length > 0)
                    {
                        using (Image i = Image.FromFile(this.ImageFile))
                        {
                            this.cachedSize = i.Size;
                        }
                    }
                }
            }
            catch (IOException ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Returns null when the temp file does not exist yet. The setter creates or overwrites the
        /// temp file.
        /// </summary>
        [Browsable(false)]
        public byte[] ImageBytes
        {
            get
            {
                if (!File.Exists(this.tempFile))
                    return null;
                return File.ReadAllBytes(this.tempFile);
            }
            set
            {
                File.WriteAllBytes(this.tempFile, value);
            }
        }

        /// <summary>
        /// The setter copies the source into the sample directory and gives the temp file the
        /// source's extension, so the image type can be told from the file name. A source path that
        /// does not exist is silently ignored.
        /// </summary>
        [Browsable(false)]
        public string ImageFile
        {
            get { return this.tempFile; }
            set
            {
                try
                {
                    if (File.Exists(value))
                    {
                        string inputExtension = Path.GetExtension(value);
                        // An extension on the temp file means an earlier copy exists. The name is
                        // kept, the extension is swapped, and the old file is removed.
                        if (Path.HasExtension(this.tempFile))
                        {
                            // delete the old temp file if it has a different extension
                            string oldTempFile = this.tempFile;
                            // update the extension on the new temp file
                            this.tempFile = SampleImages.SampleImageDirectory +
                                Path.GetFileNameWithoutExtension(this.tempFile) + inputExtension;
                            // start the delete
                            if (File.Exists(oldTempFile))
                            {
                                try
                                {
                                    File.Delete(oldTempFile);
                                }
                                catch (IOException) { } // do nothing - not a big deal
                            }
                        }
                        else
                        {
                            this.tempFile += inputExtension;
                        }
                        // Clears the cached size so the next read measures the new image.
                        this.cachedSize = Size.Empty;
                        // copy the file
                        File.Copy(value, this.tempFile, true);
                        // remove any possible read only settings
                        File.SetAttributes(this.tempFile, FileAttributes.Normal);
                    }
                }
                catch (IOException ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                    // After an IO failure the copy is retried into a random file in the system
                    // temp folder. An exception in that retry is not caught.
                    this.tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    File.Copy(value, this.tempFile, true);
                }
            }
        }

        [Browsable(false)]
        public Image Image
        {
            // Returns a new Bitmap on each call, and the caller must dispose it.
            get { return new Bitmap(this.tempFile); }
        }

        [WizardIgnore]
        [EditControl("Obnevio.BatchProcessor.UI.SampleImageEditControl, Obnevio.BatchProcessor.UI", false)]
        [SRDisplayName("SampleImageNumber")]
        [SRInstructions("SampleImageNumberInstructions")]
        public int SampleImageNumber
        {
            get { return this.number; }
            set { this.number = value; }
        }

        [Browsable(false)]
        public bool IsDefault
        {
            get
            {
                SampleImages s = ((ISessionItem)this).Parent as SampleImages;
                return s != null && this == s.DefaultSampleImage;
            }
        }

        /// <summary>
        /// Returns the string representation of this sample image object.
        /// </summary>
        /// <returns>The string representation of the sample image object.</returns>
        public override string ToString()
        {
            return String.Format(Resources.PageNumberFormat, this.number);
        }

        #region INamedItem Members

        /// <summary>
        /// Gets the friendly name of the sample image object. If the sample image is the default one, the "default" tag is included.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                if (this.testedName != null)
                    return this.testedName;

                if (this.IsDefault)
                    return String.Format(Resources.DefaultSampleImageFormat, this.number);

                return String.Format(Resources.PageNumberFormat, this.number);
            }
            set
            {
                // A tested sample is named after its test.
                if (this.IsTestedSample)
                {
                    this.testedName = value;
                    return;
                }

                // Names are derived from the number and default status, so renaming is not
                // supported.
                throw ER.NewNotSupportedException();
            }
        }

        bool INamedItem.CanRename => false;

        #endregion

        #region ISessionItem Overrides

        protected override SessionItemType ItemType
        {
            get { return SessionItemType.SampleImage; }
        }

        /// <summary>
        /// Reads the Base64 image in 1024-byte chunks until none remain, then reads the number.
        /// This order must match OnWriteSessionXmlProperties.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            byte[] data = new byte[1024];
            // The writer leaves Image out when there are no image bytes.
            if (reader.Name == "Image")
            using (MemoryStream ms = new MemoryStream())
            {
                int got = reader.ReadElementContentAsBase64(data, 0, data.Length);
                while (got != 0)
                {
                    ms.Write(data, 0, got);
                    got = reader.ReadElementContentAsBase64(data, 0, data.Length);
                }

                ImageBytes = ms.ToArray();
            }

            this.SampleImageNumber = reader.ReadElementContentAsInt();

            base.OnReadSessionXmlProperties(reader, version, provider);
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The Image element is omitted when there is no temp file. The reader still expects it
            // before Id, so the two methods must stay in matching order.
            byte[] data = ImageBytes;
            if (data != null)
                writer.WriteElementString("Image", Convert.ToBase64String(data));
            writer.WriteElementString("Id", this.SampleImageNumber.ToString());
            base.OnWriteSessionXmlProperties(writer, provider);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Deletes the temp file. Reading ImageBytes or Image afterwards fails or returns null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!this.KeepImage && File.Exists(this.tempFile))
                    File.Delete(this.tempFile);
            }
            catch (IOException ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }

        #endregion

        #region IImageItem Members

        string IImageItem.FileName
        {
            get { return this.ImageFile; }
        }

        #endregion

        /// <summary>
        /// Prompts the user to select an image for this sample image object. The selected image is stored as a
        /// temporary file. The temporary file is either checked out when the session is open or exported with the
        /// session depending on how the configuration is saved.
        /// </summary>
        /// <returns>True if the selection completed successfully; false otherwise.</returns>
        public virtual bool ImportSampleImage()
        {
            return ImportSampleImage((IWin32Window)null);
        }

        /// <summary>
        /// Prompts the user to select an image for this sample image object. The selected image is stored as a
        /// temporary file. The temporary file is either checked out when the session is open or exported with the
        /// session depending on how the configuration is saved.
        /// </summary>
        /// <param name="window">The optional parent window for the prompt. If a parent window is not specified,
        /// the Batch Processor main form is used instead.</param>
        /// <returns>True if the selection completed successfully; false otherwise.</returns>
        public virtual bool ImportSampleImage(IWin32Window window)
        {
            using (OpenFileDialog folderDialog = new OpenFileDialog())
            {
                folderDialog.AddExtension = true;
                folderDialog.DefaultExt = Resources.ImportSampleImageDefaultExt;
                folderDialog.CheckFileExists = true;
                folderDialog.Title = Resources.ImportSampleImageTitle;
                folderDialog.Filter = this.ImportFilter;
                // With no owner window given, the dialog uses the main form as its owner.
                if (window == null)
                    window = BPManager.Instance.MainForm;

                if (folderDialog.ShowDialog(window) == DialogResult.OK)
                {
                    this.ImageFile = folderDialog.FileName;
                    return true;
                }
            }
            return false;
        }

        protected virtual string ImportFilter
        {
            get { return Resources.ImportSampleImageFilter; }
        }

        /// <summary>
        /// Set this sample image as the default.
        /// </summary>
        public virtual void SetAsDefault()
        {
            // Nothing happens when the sample is not inside a SampleImages collection.
            SampleImages i = this.SampleImagesCollection;
            if (i != null)
            {
                i.DefaultSampleImage = this;
                BPManager.Instance.ItemProcessor.UpdateItem(i);
            }
        }

        protected virtual SampleImages SampleImagesCollection
        {
            get { return ((ISessionItem)this).Parent as SampleImages; }
        }

        #region IImageItem Members

        [Browsable(false)]
        public string ThumbnailKey
        {
            // Creates a GUID key on first use and keeps it stable after that.
            get
            {
                if (this.thumbnailKey == null)
                    this.thumbnailKey = Guid.NewGuid().ToString();
                return this.thumbnailKey;
            }
            set => this.thumbnailKey = value;
        }

        #endregion
    }
}
