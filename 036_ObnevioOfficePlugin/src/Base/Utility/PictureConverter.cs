// Turns a ribbon button picture into the OLE picture Office's ribbon callbacks (getImage) take.
using System.Drawing;
using System.Windows.Forms;
using stdole;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public static class PictureConverter
    {
        /// <summary>
        /// The picture of the button from the plug-in's image resources, or null when there is none.
        /// </summary>
        public static IPictureDisp GetImage(ButtonIcons icon)
        {
            object resource = Resources.ResourceManager.GetObject(icon.ToString(), Resources.Culture);
            Image image = resource as Image ?? (resource as Icon)?.ToBitmap();
            return image == null ? null : ImageToPictureConverter.Convert(image);
        }

        /// <summary>AxHost holds the framework's Image to IPictureDisp conversion, for subclasses only.</summary>
        private sealed class ImageToPictureConverter : AxHost
        {
            private ImageToPictureConverter() : base(string.Empty)
            {
            }

            public static IPictureDisp Convert(Image image)
            {
                return (IPictureDisp)GetIPictureDispFromPicture(image);
            }
        }
    }
}
