using System;
using System.IO;
using System.Text;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Represents a reference to HTML that can be displayed as hint text.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HtmlAttribute : Attribute
    {
        /// <summary>
        /// html is set from File or by subclasses through HtmlString.
        /// </summary>
        private string? file;
        private string? html;

        /// <summary>
        /// Represents a reference to HTML that can be displayed as hint text.
        /// </summary>
        public HtmlAttribute()
        {
        }

        /// <summary>
        /// Gets the unique relevant ID for this item.
        /// </summary>
        public string? FileId { get; protected set; }

        /// <summary>
        /// Gets or sets the file that contains HTML text.
        /// </summary>
        public virtual string? File
        {
            get
            {
                return file;
            }

            set
            {
                // Assigning the same path again does not reload, so later changes to the file on
                // disk are not picked up.
                if (file != value)
                {
                    file = value;
                    ExtractHtmlFromFile(file);
                }
            }
        }

        /// <summary>
        /// Gets the HTML string, if available.
        /// </summary>
        protected string? HtmlString
        {
            get
            {
                return html;
            }

            set
            {
                html = value;
            }
        }

        /// <summary>
        /// Gets the HTML string, if available.
        /// </summary>
        public virtual string? Html
        {
            get
            {
                return HtmlString;
            }
        }

        /// <summary>
        /// Attempts to read the contents of the file (if the file is not a reference) and create a string list from it.
        /// </summary>
        /// <param name="file">The file to be interpreted.</param>
        protected virtual void ExtractHtmlFromFile(string? file)
        {
            // Setting File to null leaves the previously loaded HTML in place.
            if (file != null)
            {
                // File holds either a path or literal HTML: when no such file exists, the text
                // itself becomes the HTML.
                string str = file;
                if (System.IO.File.Exists(file))
                {
                    try
                    {
                        // Read errors are swallowed, and the path text is then used as the HTML.
                        str = System.IO.File.ReadAllText(file, Encoding.UTF8);
                    }
                    catch
                    {
                    }
                }

                html = str;
            }
        }
    }
}
