using System;
using System.IO;
using System.Text;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents a reference to data that can contain localized information.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class MetadataAttribute : Attribute
    {
        private string? file;

        /// <summary>
        /// Starts empty; it is null only if the params constructor is called with a null array.
        /// </summary>
        private string[] metadata = new string[0];

        /// <summary>
        /// Represents a reference to data that can contain localized information.
        /// </summary>
        public MetadataAttribute()
        {
        }

        /// <summary>
        /// Represents a reference to data that can contain localized information.
        /// </summary>
        /// <param name="metadata">A <see cref="string"/> array that contains data.</param>
        public MetadataAttribute(params string[] metadata)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// Gets or sets the file that contains data.
        /// </summary>
        public virtual string? File
        {
            get
            {
                return file;
            }

            set
            {
                // Reassigning the same path does not reload the file.
                if (file != value)
                {
                    file = value;
                    ExtractMetadataFromFile(file);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="string"/> array that contains metadata.
        /// </summary>
        public virtual string[] Metadata
        {
            get
            {
                return MetadataValues;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="string"/> array that contains metadata.
        /// </summary>
        protected string[] MetadataValues
        {
            get
            {
                return metadata;
            }

            set
            {
                metadata = value;
            }
        }

        /// <summary>
        /// Attempts to read the contents of the file (if the file is not a reference) and create a string list from it.
        /// </summary>
        /// <param name="file">The file to be interpreted.</param>
        protected virtual void ExtractMetadataFromFile(string? file)
        {
            // Setting File to null keeps the existing values, including those passed to the
            // constructor.
            if (file != null)
            {
                // A value that is not an existing file path is split as literal text.
                string str = file;
                if (System.IO.File.Exists(file))
                {
                    try
                    {
                        str = System.IO.File.ReadAllText(file, Encoding.UTF8);
                    }
                    catch
                    {
                    }
                }

                // Empty entries are removed, so blank lines vanish. For example, "a\r\n\r\nb"
                // gives ["a","b"]. Where NewLine is "\n", lines ending in "\r\n" keep a trailing
                // "\r".
                metadata = str.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
