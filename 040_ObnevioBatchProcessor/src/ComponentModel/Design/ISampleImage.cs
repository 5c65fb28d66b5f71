using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Contains members allowing an object to behave as a sample image.
    /// </summary>
    public interface ISampleImage : ISessionItem
    {
        /// <summary>
        /// Gets the local respresentation of the sample image.
        /// </summary>
        string ImageFile { get; set;}

        /// <summary>
        /// Gets an image object of the image file.
        /// </summary>
        Image Image { get; }

        /// <summary>
        /// Gets the local respresentation of the text file.
        /// </summary>
        string TextFile { get; set;}

        /// <summary>
        /// Gets the local respresentation of the loc file.
        /// </summary>
        string LocFile { get; set;}

        /// <summary>
        /// Gets the text data of the text file.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets a display name of the SampleImage.
        /// </summary>
        string Name { get; set;}

        /// <summary>
        /// Gets the size of the image file.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Gets or sets the image bytes.
        /// </summary>
        byte[] ImageBytes { get; set; }

        /// <summary>
        /// Gets a value indicating whether this image is convertible to binary.
        /// </summary>
        bool IsConvertible { get; }
    }
}
