using System;
using System.Drawing;
using Obnevio.Project;

namespace Obnevio
{
    /// <summary>
    /// A text given by resource id: with Lookup set it is read from the project's resources
    /// (the default ones or the external set ResourceID names), otherwise the id is the text.
    /// </summary>
    [Serializable]
    public class ResourceString
    {
        public ResourceString()
        {
            ID = string.Empty;
            ResourceID = ProjectResourceManager.DefaultResourceID;
        }

        public string ID { get; set; }

        public Guid ResourceID { get; set; }

        public bool Lookup { get; set; }

        public override string ToString()
        {
            if (Lookup && !string.IsNullOrEmpty(ID) && BaseProject.ResourceManager != null)
            {
                string text = BaseProject.ResourceManager.GetString(ID, ResourceID);
                if (text != null)
                {
                    return text;
                }
            }
            return ID ?? string.Empty;
        }

        public static explicit operator string(ResourceString value)
        {
            return value == null ? null : value.ToString();
        }
    }

    /// <summary>
    /// An image given by resource id and size, read from the project's resources; an image set
    /// directly is used as it is.
    /// </summary>
    [Serializable]
    public class ResourceImage
    {
        [NonSerialized]
        private Image image;

        public ResourceImage()
        {
            ResourceID = ProjectResourceManager.DefaultResourceID;
            Size = 16;
        }

        public string ID { get; set; }

        public Guid ResourceID { get; set; }

        /// <summary>
        /// The edge in pixels of the icon to read (16 or 32).
        /// </summary>
        public int Size { get; set; }

        public Image Image
        {
            get
            {
                if (image != null)
                {
                    return image;
                }
                if (!string.IsNullOrEmpty(ID) && BaseProject.ResourceManager != null)
                {
                    return BaseProject.ResourceManager.GetIconImage(ID, Size, ResourceID);
                }
                return null;
            }
            set { image = value; }
        }
    }
}
