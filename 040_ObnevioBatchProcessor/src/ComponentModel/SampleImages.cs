/*
 * Keeps an ordered list of sample images, numbers them, tracks which one is the default, and reads
 * and writes them in session XML. Add and Insert parent each image and give an image still at
 * UnassignedNumber the lowest positive number not in use. The default is held by reference but
 * saved and restored by sample number. When none is chosen, the first image serves, and Remove,
 * RemoveAt and Clear drop a default that leaves the list. A static directory setting, set by
 * default to the system temp path, decides where sample files go, inside a Samples subfolder.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [BPItem]
    [Designer(typeof(SampleImagesDesigner), typeof(BPItemDesigner))]
    [SRDisplayName("SampleImages_Name")]
    [SRBitmap("SampleImagesIcon")]
    [StandardCommandSupport(SupportPaste=true)]
    public class SampleImages :
        BaseTreeItemImpl,
        ICompositeTreeItem,
        IList<SampleImage>,
        IEnumerable<ISessionItem>,
        ICollection,
        ICompositeImageItem
    {
        /// <summary>
        /// Backing list in display order; its indexes are the collection's indexes.
        /// </summary>
        private readonly List<SampleImage> images = new List<SampleImage>();
        private static string sampleImageDirectory;

        /// <summary>
        /// Runs once, before the type is first used, so the samples directory exists under the temp
        /// path before any sample file is named.
        /// </summary>
        static SampleImages()
        {
            // default the directory to use the temporary directory
            SampleImageDirectory = Path.GetTempPath();
        }

        /// <summary>
        /// Gets or sets the directory where the sample image files are stored.
        /// </summary>
        [SRDisplayName("SampleImageDirectoryDisplayName")]
        [Browsable(false)]
        public static string SampleImageDirectory
        {
            get { return sampleImageDirectory; }
            set
            {
                sampleImageDirectory = value;
                // The value gets a trailing backslash if it lacks one and then a Samples
                // subfolder, so "C:\Temp" becomes "C:\Temp\Samples\". A failure to create the
                // folder is only reported, and the path stays set.
                if (!sampleImageDirectory.EndsWith("\\"))
                    sampleImageDirectory += "\\";
                sampleImageDirectory += "Samples\\";
                if (!Directory.Exists(sampleImageDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(sampleImageDirectory);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex);
                    }
                }
            }
        }

        /// <summary>
        /// The chosen default by reference; null means none is chosen and the getter falls back to
        /// the first image.
        /// </summary>
        private SampleImage defaultSampleImage;

        public SampleImages()
        {
        }

        /// <summary>
        /// Creates a working copy that holds the same sample images and default as
        /// <paramref name="source"/>; the images keep their parent until added elsewhere.
        /// </summary>
        public SampleImages(SampleImages source)
        {
            // Adds to the list directly, so the images are neither reparented nor renumbered here,
            // unlike with AddRange.
            this.images.AddRange(source.images);
            this.defaultSampleImage = source.DefaultSampleImage;
        }

        /// <summary>
        /// Gets the numbers of the sample images in the collection.
        /// </summary>
        [Browsable(false)]
        public List<int> ExistingPageNumbers
        {
            // Builds a new list in list order on each call; changing it does not change the
            // images.
            get { return this.images.ConvertAll(image => image.SampleImageNumber); }
        }

        /// <summary>
        /// Replaces the sample images and the default with those of <paramref name="source"/>.
        /// </summary>
        public void CopySamples(SampleImages source)
        {
            // Copying the source list first matters when source is this collection itself: Clear
            // would otherwise empty the list before it is read, leaving no images.
            List<SampleImage> samples = new List<SampleImage>(source.images);
            this.images.Clear();
            // AddRange goes through Add, so each image is parented here and only images without a
            // number are given one.
            this.AddRange(samples);
            this.defaultSampleImage = source.DefaultSampleImage;
        }

        public void AddRange(IEnumerable<SampleImage> samples)
        {
            foreach (SampleImage sample in samples)
                this.Add(sample);
        }

        #region public properties

        /// <summary>
        /// Gets or sets the default sample image. If a sample image is not specified, the first one found is used.
        /// </summary>
        [DesignerVisible(false)]
        [TypeConverter("Obnevio.BatchProcessor.UI.DefaultSampleImagesTypeConverter, Obnevio.BatchProcessor.UI")]
        [SRDisplayName("DefaultSampleImage")]
        [SRInstructions("DefaultSampleImageInst")]
        [WizardIgnore]
        public virtual SampleImage DefaultSampleImage
        {
            // Falls back to the first image and caches that choice. It is cleared when that
            // image is removed.
            get
            {
                // Example: with no default chosen and images numbered 2 and 5 in that order, the
                // getter returns and keeps the image numbered 2; an empty collection gives null.
                if (this.defaultSampleImage == null && this.Count > 0)
                {
                    this.defaultSampleImage = this[0];
                }
                return this.defaultSampleImage;
            }
            set { this.defaultSampleImage = value; }
        }

        #endregion public properties

        #region ISessionItem Overrides

        [Browsable(false)]
        protected override SessionItemType ItemType
        {
            get { return SessionItemType.SampleImages; }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Reads must follow the write order: the SampleImage list, then the default's number,
            // then the base properties.
            SessionSerializeHelper.ReadList<SampleImage>(this, images, "SampleImage", reader, version, provider);
            int defaultPageId = reader.ReadElementContentAsInt();
            // The first image whose number matches becomes the default. A saved -1 or an unknown
            // number matches none and leaves the field as it was, so the first-image fallback
            // applies if it was null.
            foreach (SampleImage image in this)
            {
                if (defaultPageId == image.SampleImageNumber)
                {
                    this.defaultSampleImage = image;
                    break;
                }
            }
            base.OnReadSessionXmlProperties(reader, version, provider);
        }

        public virtual int GetNextPageNumber()
        {
            List<int> numbers = new List<int>(this.images.Count);
            foreach (SampleImage img in this.images)
            {
                numbers.Add(img.SampleImageNumber);
            }
            // Finds the lowest positive number not in use: numbers 1, 2 and 4 give 3; 1, 2 and 3
            // give 4, because the loop runs once per image; no images give 1. Entries of -1 never
            // match a tried number.
            int next = 1;
            for (int i = 0; i < numbers.Count; ++i)
            {
                if (!numbers.Contains(next))
                    break;
                ++next;
            }
            return next;
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            SessionSerializeHelper.WriteList<SampleImage>(this.images, writer, provider);
            // Read through the getter, so with no default chosen the first image is written and
            // also kept as the default; an empty collection writes UnassignedNumber.
            SampleImage defaultImage = this.DefaultSampleImage;
            int defaultNumber = defaultImage != null ? defaultImage.SampleImageNumber : SampleImage.UnassignedNumber;
            writer.WriteElementString("DefaultSampleImage", defaultNumber.ToString());
            base.OnWriteSessionXmlProperties(writer, provider);
        }

        [Browsable(false)]
        public IEnumerable<ISessionItem> Children => this;

        [Browsable(false)]
        public int ChildCount => Count;

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Copies the images into a new list and walks that copy, so the collection can change
        /// while a caller walks this enumerator; the SampleImage enumerator walks the live list
        /// instead.
        /// </summary>
        IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
        {
            List<ISessionItem> apsessions = new List<ISessionItem>();
            foreach (SampleImage item in this.images)
            {
                apsessions.Add(item);
            }
            return apsessions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.images.GetEnumerator();
        }

        #endregion

        #region IList Members

        public int IndexOf(SampleImage item)
        {
            return this.images.IndexOf(item);
        }

        public void Insert(int index, SampleImage item)
        {
            this.images.Insert(index, item);
            SetItemParent(item);
            // The image is numbered after it joins the list; its own -1 cannot match a positive
            // number, so it gets the lowest free one. An image that already has a number keeps it,
            // even if another image has the same number.
            if (item.SampleImageNumber == SampleImage.UnassignedNumber)
                item.SampleImageNumber = GetNextPageNumber();
        }

        public void RemoveAt(int index)
        {
            SampleImage removedImage = this.images[index];
            this.images.RemoveAt(index);
            // Dropping a removed default lets the getter fall back to whichever image is now
            // first.
            if (removedImage == this.defaultSampleImage)
                this.defaultSampleImage = null;
        }

        [Browsable(false)]
        public SampleImage this[int index]
        {
            get { return this.images[index]; }
            // The setter only replaces the slot: unlike Add and Insert it neither parents nor
            // numbers the image, and unlike RemoveAt it leaves the default as it is.
            set { this.images[index] = value; }
        }

        #endregion

        #region ICollection Members

        public void Add(SampleImage item)
        {
            this.images.Add(item);
            SetItemParent(item);
            if (item.SampleImageNumber == SampleImage.UnassignedNumber)
                item.SampleImageNumber = GetNextPageNumber();
        }

        public void Clear()
        {
            this.images.Clear();
            // The default goes too, so the getter yields null until images are added again.
            this.defaultSampleImage = null;
        }

        public bool Contains(SampleImage item)
        {
            return this.images.Contains(item);
        }

        public void CopyTo(SampleImage[] array, int arrayIndex)
        {
            this.images.CopyTo(array, arrayIndex);
        }

        [Browsable(false)]
        public int Count => this.images.Count;

        [Browsable(false)]
        public bool IsReadOnly => false;

        public bool Remove(SampleImage item)
        {
            bool removed = this.images.Remove(item);
            // The default is cleared only when an image was actually removed and that image was
            // the default.
            if (removed && item == this.defaultSampleImage)
                this.defaultSampleImage = null;
            return removed;
        }

        #endregion

        #region IEnumerable<SampleImage> Members

        public IEnumerator<SampleImage> GetEnumerator()
        {
            return this.images.GetEnumerator();
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.images).CopyTo(array, index);
        }

        int ICollection.Count => Count;

        bool ICollection.IsSynchronized => ((ICollection)this.images).IsSynchronized;

        object ICollection.SyncRoot => ((ICollection)this.images).SyncRoot;

        #endregion

        /// <summary>
        /// Prompts the user to select an image for the new sample image object.
        /// </summary>
        /// <returns>The new sample image object if selected; null otherwise.</returns>
        /// <summary>
        /// The sample image that holds the number, or null.
        /// </summary>
        public SampleImage FindPage(int sampleImageNumber)
        {
            // Returns the first image in list order with the number; numbers are not checked for
            // uniqueness.
            foreach (SampleImage image in this.images)
            {
                if (image.SampleImageNumber == sampleImageNumber)
                    return image;
            }
            return null;
        }

        public SampleImage ImportSampleImage()

        {
            // An empty name makes the overload below open the file dialog.
            return ImportSampleImage(string.Empty);
        }

        /// <summary>
        /// Prompts the user to select an image for the new sample image object.
        /// </summary>
        /// <param name="fileName">The sample image file name.</param>
        /// <returns>The new sample image object if selected; null otherwise.</returns>
        public virtual SampleImage ImportSampleImage(string fileName)
        {
            // The image comes from the overridable CreateSampleImage. A given file name is copied
            // in through ImageFile and skips the dialog; otherwise the user picks a file. Only
            // when one of these succeeds is the image passed with this collection to the item
            // processor's AddItem. A cancelled dialog returns null and the image is not added.
            SampleImage newImage = CreateSampleImage();
            if (!string.IsNullOrEmpty(fileName))
                newImage.ImageFile = fileName;
            if (!string.IsNullOrEmpty(fileName) || newImage.ImportSampleImage())
            {
                BPManager.Instance.ItemProcessor.AddItem(this, newImage);
                return newImage;
            }
            return null;
        }

        protected internal virtual SampleImage CreateSampleImage()
        {
            return new SampleImage();
        }

        #region ICompositeImageItem Members

        /// <summary>
        /// Exposes the live list itself, not a copy.
        /// </summary>
        [Browsable(false)]
        public IEnumerable Images => this.images;

        [Browsable(false)]
        IImageItem ICompositeImageItem.this[int index] => this.images[index];

        #endregion

        public int IndexOf(ISessionItem child)
        {
            // Anything that is not a SampleImage becomes null, which List.IndexOf reports as -1 as
            // long as the list holds no null.
            return IndexOf(child as SampleImage);
        }

        #region ICompositeTreeItem Members

        ISessionItem ICompositeTreeItem.this[int index] => this[index];

        #endregion
    }
}
