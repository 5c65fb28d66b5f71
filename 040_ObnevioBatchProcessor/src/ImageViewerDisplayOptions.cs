using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents image details.
    /// </summary>
    public struct ImageDetails
    {
        #region Private Static Members

        // Statuc Empty Member
        private static ImageDetails empty;

        /// <summary>
        /// Fields not set here, such as dpi and file size, stay zero in Empty.
        /// </summary>
        static ImageDetails()
        {
            empty.imageSize = Size.Empty;
            empty.filePath = string.Empty;
            empty.generatedTime = default(DateTime);
        }

        #endregion

        #region Private Members

        // Image Size
        private Size imageSize;

        // Image Resolution in Horizontal Direction
        private int dpiX;

        // Image Resolution in Vertical Direction
        private int dpiY;

        // File Size in kilo bytes.
        private float fileSize;

        // Image File Path.
        private string filePath;

        // Generated Time.
        private DateTime generatedTime;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a detail information on an image.
        /// </summary>
        /// <param name="imageSize">Image size in pixels.</param>
        /// <param name="dpiX">Horizontal resolution in DPI.</param>
        /// <param name="dpiY">Vertical resolution in DPI.</param>
        /// <param name="filePath">Image file path of which the detail information is retrieved.
        /// The file's length (FileSize) will be determined automatically by computing the actual
        /// size of the file in kilobytes.
        /// </param>
        public ImageDetails(Size imageSize, int dpiX, int dpiY, string filePath)
        {
            this.imageSize = imageSize;
            this.dpiX = dpiX;
            this.dpiY = dpiY;
            // Each instance is stamped with its creation time, which is part of equality; two
            // details of the same file are equal only if made at the same moment.
            this.generatedTime = DateTime.Now;
            this.filePath = filePath;

            if (System.IO.File.Exists(filePath))
            {
                System.IO.FileInfo finfo = new System.IO.FileInfo(filePath);
                // Length in bytes divided by 1024 as a float: 1536 bytes gives 1.5 KB.
                this.fileSize = (finfo.Length / 1024.0f);
            }
            else
            {
                // A missing file gives an empty path and a default time, so the result equals
                // Empty even if size and dpi are set.
                this.fileSize = 0;
                this.generatedTime = default(DateTime);
                this.filePath = string.Empty;
            }
        }


        #endregion

        #region Public Static Properties

        /// <summary>
        /// Gets an empty instance of the ImageDetails type.
        /// </summary>
        public static ImageDetails Empty
        {
            get
            {
                return empty;
            }
        }



        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the size of the image.
        /// </summary>
        public Size ImageSize
        {
            get
            {
                return (imageSize);
            }
        }

        /// <summary>
        /// Gets the horizontal resolution in DPI (dots per inch).
        /// </summary>
        public int DpiX
        {
            get
            {
                return (dpiX);
            }
        }

        /// <summary>
        /// Gets the vertical resolution in DPI (dots per inch).
        /// </summary>
        public int DpiY
        {
            get
            {
                return (dpiY);
            }
        }

        /// <summary>
        /// Gets the size of the file in kilobyte (KB).
        /// </summary>
        public float FileSize
        {
            get
            {
                return (fileSize);
            }
        }

        /// <summary>
        /// Gets the file path of the image.
        /// </summary>
        public string FilePath
        {
            get
            {
                return (filePath);
            }
        }

        #endregion

        #region Public Static Operators

        /// <summary>
        /// Checks the equality of two instances of the ImageDetails type.
        /// </summary>
        /// <param name="left">First operand of the equality operator.</param>
        /// <param name="right">Second operand of the equality operator.</param>
        /// <returns>True if both operands are equal; otherwise false.</returns>
        public static bool operator ==(ImageDetails left, ImageDetails right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Checks the inequality of two instances of the ImageDetails type.
        /// </summary>
        /// <param name="left">First operand of the equality operator.</param>
        /// <param name="right">Second operand of the equality operator.</param>
        /// <returns>True if both operands are not equal; otherwise false.</returns>
        public static bool operator !=(ImageDetails left, ImageDetails right)
        {
            return !left.Equals(right);
        }

        #endregion

        #region Public Overridden Methods

        /// <summary>
        /// Compares this instance against the right operand of the equality operator.
        /// </summary>
        /// <param name="obj">The right operand of the equality operator.</param>
        /// <returns>True if the right operand is of same type with the same values as this instance; otherwise false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is ImageDetails)
            {
                ImageDetails ida = (ImageDetails)obj;

                // Only the path and the generation time are compared; size, dpi and file size are
                // ignored.
                return
                    String.Equals(ida.filePath, this.filePath)
                    &&
                    DateTime.Equals(ida.generatedTime, this.generatedTime)
                    ;
            }

            return (false);
        }

        /// <summary>
        /// Gets the hashcode of this instance.
        /// </summary>
        /// <returns>The hashcode of this instance.</returns>
        public override int GetHashCode()
        {
            // Based only on the time, which is consistent with Equals because equal instances
            // share that time.
            return (generatedTime.GetHashCode());
        }

        /// <summary>
        /// Returns the file path of this instance.
        /// </summary>
        /// <returns>File path of this instance.</returns>
        public override string ToString()
        {
            return (filePath);
        }

        /// <summary>
        /// Gets a string containing the combined image properties.
        /// </summary>
        public string ToSizeString()
        {
            return ToSizeString(null);
        }

        /// <summary>
        /// Gets a string containing the combined image properties.
        /// </summary>
        public string ToSizeString(string imageName)
        {
            // Details that compare equal to Empty, including those made for a missing file, give
            // an empty string.
            if (Equals(ImageDetails.empty))
            {
                return (string.Empty);
            }

            float fsize = 0;

            // The file size is read again here, so the string shows the size on disk now, not the
            // stored FileSize.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.FileInfo finfo = new System.IO.FileInfo(filePath);
                fsize = (finfo.Length / 1024.0f);
            }

            if (imageName == null)
                imageName = Resources.DefaultImageName;

            // The format fills in width, height, dpi X and Y, size in KB to one decimal place, and
            // the name, in that order.
            return (
                string.Format(
                Resources.ImageDetailsStatusMessageEx,
                this.imageSize.Width,
                this.imageSize.Height,
                this.dpiX,
                this.dpiY,
                fsize.ToString("N01"), 
                imageName)
                ).Trim();
        }

        #endregion
    }

    /// <summary>
    /// A special collection that describes the display options for an image viewer.
    /// </summary>
    public class ImageViewerDisplayOptions : PropertyBag
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ImageViewerDisplayOptions()
        {
        }

        /// <summary>
        /// Constructor that takes in ImageViewerEx.
        /// </summary>
        /// <param name="viewerEx"></param>
        public ImageViewerDisplayOptions(IImageViewerEx viewerEx)
            : this(viewerEx.CurrentOptions)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="options">Source of copied options.</param>
        public ImageViewerDisplayOptions(ImageViewerDisplayOptions options)
        {
            if (options != null)
            {
                foreach (string key in options.Keys)
                {
                    // The values are copied by reference from the source bag into this one.
                    base[key] = options[key];
                }
            }
        }

        #region Properties


        private string refreshDisplay = "RefreshDisplay";

        private ISessionItem item;
        /// <summary>
        /// Session item whose display image is to be displayed.
        /// </summary>
        public ISessionItem Item
        {
            get
            {
                return item;
            }
            set
            {
                this.item = value;
            }
        }

        private BPItemDesigner itemDesigner;
        /// <summary>
        /// Item designer kind of which is to displayed in viewer.
        /// </summary>
        public BPItemDesigner ItemDesigner
        {
            get
            {
                return itemDesigner;
            }
            set
            {
                this.itemDesigner = value;
            }
        }

        /// <summary>
        /// Property represents whether the viewer needs to be forcefully refreshed.
        /// </summary>
        public bool RefreshDisplay
        {
            get
            {
                // A missing key reads as false; the stored value must be a bool or the cast
                // throws.
                return ContainsKey(refreshDisplay)
                    &&
                    (bool)this[refreshDisplay]
                    ;
            }
            set
            {
                this[refreshDisplay] = value;
            }
        }


        #endregion

    }
}
