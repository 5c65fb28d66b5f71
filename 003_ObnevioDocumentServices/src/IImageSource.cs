using System.Collections.Generic;
using System.IO;
using Obnevio.RepositoryAccess;
using Obnevio.Imaging;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.DocumentServices
{
    internal interface IImageSource
    {
        PageRotation Rotation { get; }

        /// <summary>
        /// Indicates if there is blackout redactions or not, if "Image.BlackoutRedactions=1" 
        /// specified in commands files, this redactions will be blacked out
        /// </summary>        
        bool BlackoutRedactions { get; }

        /// <summary>
        /// Indicates the output bitmap need to be rendered to truecolor or not, default is false
        /// </summary>
        bool NeedTruecolor { get; }

        /// <summary>
        /// Indicates if there includes annotation or not, default value is false.
        /// </summary>
        bool IncludeAnnotations { get; }

        /// <summary>
        /// Gets the image data size.
        /// </summary>
        long ImageDataSize { get; }

        /// <summary>
        /// Gets the source which can be used to build or high level object.
        /// </summary>
        object Source { get; }

        /// <summary>
        /// Gets the crop rectangle.
        /// </summary>
        LfRectangle CropRectangle { get; }

        /// <summary>
        /// Gets the watermark intensity.
        /// </summary>
        int WatermarkIntensity { get; }

        /// <summary>
        /// Gets the collection of watermarks.
        /// </summary>
        IList<WatermarkSpecification> Watermarks { get; }

        /// <summary>
        /// Annotations are returned as a separate collection, so callers can honor
        /// IncludeAnnotations and BlackoutRedactions when rendering.
        /// </summary>
        ICollection<AnnotationBase> GetAnnotations();

        /// <summary>
        /// The image bytes are exposed as a stream; ImageDataSize gives its expected length.
        /// </summary>
        Stream GetStream();
    }
}
