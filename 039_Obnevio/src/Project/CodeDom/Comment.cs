using System;
using System.CodeDom;
using System.Diagnostics;
using System.Text;
namespace Obnevio.Project.CodeDom
{
    /// <summary>
    /// Represents notes inserted as comments into the code by developers.
    /// </summary>
    public class Comment
    {
        private CommentType type;
        private string comment;
        private string attributeName;
        private string attribute;

        /// <summary>
        /// Initializes a new instance of a Comment.
        /// </summary>
        /// <param name="type">The type of the comment.</param>
        /// <param name="comment">The message content of the comment.</param>
        /// <param name="attributeName">The attribute associated with the comment.</param>
        /// <param name="attribute">The value of the attribute.</param>
        public Comment(CommentType type, string comment, string attributeName, string attribute)
        {
            Type = type;
            Value = comment;
            AttributeName = attributeName;
            Attribute = attribute;
        }

        /// <summary>
        /// Gets or sets the type of the comment.
        /// </summary>
        public CommentType Type
        {
            [DebuggerStepThrough]
            get 
            { 
                return this.type; 
            }
            [DebuggerStepThrough]
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Value
        {
            [DebuggerStepThrough]
            get 
            {
                return this.comment; 
            }
            set 
            {
                // Every assignment is normalized, so Value never contains tab or newline
                // characters or runs of spaces. A null value throws.
                this.comment = RemoveWhitespace(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the attribute associated with the comment.
        /// </summary>
        public string AttributeName
        {
            [DebuggerStepThrough]
            get 
            { 
                return this.attributeName; 
            }
            [DebuggerStepThrough]
            set 
            { 
                this.attributeName = value; 
            }
        }

        /// <summary>
        /// Gets or sets the attribute value of the comment.
        /// </summary>
        public string Attribute
        {
            [DebuggerStepThrough]
            get 
            {
                return this.attribute; 
            }
            [DebuggerStepThrough]
            set 
            { 
                this.attribute = value; 
            }
        }

        /// <summary>
        /// Converts the comment to a string.
        /// </summary>
        /// <returns>A string representing the comment.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<");
            // The element name is the CommentType member name in lower case, for example
            // "summary".
            builder.Append(this.type.ToString().ToLowerInvariant());

            // The attribute is written only when both name and value are set. Neither is escaped,
            // so a quote in the value breaks the markup.
            if(this.attributeName != null && this.attribute != null)
            {
                builder.Append(" ");
                builder.Append(this.attributeName);
                builder.Append("=");
                builder.Append("\"");
                builder.Append(this.attribute);
                builder.Append("\"");
            }

            builder.Append(">");
            builder.Append(this.comment);
            builder.Append("</");
            builder.Append(this.type.ToString().ToLowerInvariant());
            builder.Append(">");
            return builder.ToString();
        }

        private string RemoveWhitespace(string value)
        {
            StringBuilder builder = new StringBuilder(value);
            builder.Replace("\t", string.Empty);
            builder.Replace("\r", string.Empty);
            builder.Replace("\n", string.Empty);

            // Each pass halves runs of spaces, so four spaces become two and then one.
            while(builder.ToString().Contains("  "))
            {
                // Condences back-to-back spaces to one single space.
                builder.Replace("  ", " ");
            }

            return builder.ToString();
        }
    }
}
