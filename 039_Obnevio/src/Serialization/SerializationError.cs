using System;
using System.Text;
using System.Xml;
using Obnevio.Properties;

namespace Obnevio.Serialization
{
    /// <summary>
    /// This class will vague encompass errors that occur during the serialization process.
    /// </summary>
    public abstract class SerializationError
    {
        /// <summary>
        /// The exception that occured.
        /// </summary>
        public Exception Error
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the error was fatal leading to a discard of the current object
        /// being serialized. If this setting is null then the serialization handler will assume
        /// an appropriate value.
        /// </summary>
        public bool? IsFatal
        {
            get;
            set;
        }

        /// <summary>
        /// This method will generate an error report to be displayed to the user.
        /// </summary>
        /// <param name="logger">The logger that will be containing the data</param>
        public virtual void GenerateErrorReport(System.Text.StringBuilder logger)
        {
            // With no exception attached the base report writes nothing.
            if (Error != null)
            {
                // ToString includes the stack trace and inner exceptions, not only the message.
                logger.Append(Error.ToString());
                logger.AppendLine();   // Insert newline
            }
        }
    }

    /// <summary>
    /// This class will contain errors that are produced during serialization and deserialization
    /// of a SerializationDictionary.
    /// </summary>
    public sealed class XmlSerializationError : SerializationError
    {
        #region Public Constructors

        /// <summary>
        /// This constructor will accept data from the reading mechanism. It requires writting to an object.
        /// </summary>
        /// <param name="error">The exception that was thrown by error.</param>
        /// <param name="valueName">The name of the reference that we will be setting.</param>
        /// <param name="valueType">The type of the object that we will be setting.</param>
        /// <param name="expectedType">The element node that we are expecting to get.</param>
        /// <param name="fatal">Whether the error is fatal.</param>
        /// <param name="reader">The XmlReader that will reference the ReferenceNode.</param>
        /// <remarks>
        /// This constructor, it is assume that the SerialziationDictionary will attempt to set
        /// a value after the exception has occured.
        /// </remarks>
        public XmlSerializationError(Exception error, string valueName, string valueType, XmlNodeType expectedType, bool fatal, XmlReader reader)
        {
            this.Error = error;
            this.ValueName = valueName;
            this.ValueType = valueType;
            this.ExpectedType = expectedType;
            // The bool is always stored, so this constructor never leaves IsFatal null.
            this.IsFatal = fatal;

            // Get the current position of the current error
            this.NodeType = reader.NodeType;
            this.NodeName = reader.Name;
            this.NodeLevel = reader.Depth;

            // Readers without line info leave LineNumber at zero, which the report treats as
            // unknown.
            if (reader is IXmlLineInfo)
            {
                IXmlLineInfo info = (IXmlLineInfo)reader;
                if (info.HasLineInfo())
                {
                    this.LineNumber = info.LineNumber;
                    this.LinePosition = info.LinePosition;
                }
            }
        }

        /// <summary>
        /// This constructor will accept data from the reading mechanism. It doesn't require writting to an object.
        /// </summary>
        /// <param name="error">The exception that was thrown by error.</param>
        /// <param name="fatal">Whether the error is fatal.</param>
        /// <param name="reader">The XmlReader that will reference the ReferenceNode.</param>
        /// <remarks>
        /// This constructor, it is assume that the SerialziationDictionary will attempt to set
        /// a value after the exception has occured.
        /// </remarks>
        public XmlSerializationError(Exception error, bool fatal, XmlReader reader)
        {
            // This overload records no node type, name or depth, so those fields stay null or zero
            // and are left out of the report.
            this.Error = error;            
            this.IsFatal = fatal;

            if (reader is IXmlLineInfo)
            {
                IXmlLineInfo info = (IXmlLineInfo)reader;
                if (info.HasLineInfo())
                {
                    this.LineNumber = info.LineNumber;
                    this.LinePosition = info.LinePosition;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The line number that the error occured on.
        /// </summary>
        public int LineNumber
        {
            get;
            set;
        }

        /// <summary>
        /// The line position that the error occured on.
        /// </summary>
        public int LinePosition
        {
            get;
            set;
        }

        /// <summary>
        /// The value name that was being parsed for.
        /// </summary>
        public string ValueName
        {
            get;
            set;
        }

        /// <summary>
        /// The expected node type that was being expected.
        /// </summary>
        public XmlNodeType? ExpectedType
        {
            get;
            set;
        }

        /// <summary>
        /// The type of the value that we were intializing.
        /// </summary>
        public string ValueType
        {
            get;
            set;
        }

        /// <summary>
        /// The type of xml node that caused the error. This value
        /// can be retrived if a XmlReader was available during the
        /// construction of this object.
        /// </summary>
        public XmlNodeType? NodeType
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the current Xml node. This value
        /// can be retrived if a XmlReader was available during the
        /// construction of this object.
        /// </summary>
        public string NodeName
        {
            get;
            set;
        }

        /// <summary>
        /// The depth of the current Xml node. This value
        /// can be retrived if a XmlReader was available during the
        /// construction of this object.
        /// </summary>
        public int NodeLevel
        {
            get;
            set;
        }

        /// <summary>
        /// This string contains more information about what occured to issue the error. This is derived either
        /// implicitly by the object that creates the error or explicitly by assigning this property
        /// to a value;
        /// </summary>
        public string DetailedInfo
        {
            get;
            set;
        }

        /// <summary>
        /// This override of <see cref="SerializationError.GenerateErrorReport"/> prepends the base implementation
        /// with a more description note of the error.
        /// </summary>
        /// <param name="logger">The logger that will be containing the data</param>
        public override void GenerateErrorReport(System.Text.StringBuilder logger)
        {
            // The exception text comes first, then the detail lines, then a separator that splits
            // consecutive errors in one log.
            base.GenerateErrorReport(logger);
            logger.AppendLine(Resources.XmlError_Details);
            if (this.IsFatal != null)
                logger.AppendLine(string.Format(Resources.XmlError_Fatal, IsFatal.Value ? Resources.True : Resources.False));
            if (!string.IsNullOrEmpty(this.ValueName))
                logger.AppendLine(string.Format(Resources.XmlError_ValueName, ValueName));
            if (this.ExpectedType != null)
                logger.AppendLine(string.Format(Resources.XmlError_ExpectedType, ExpectedType));
            if (!string.IsNullOrEmpty(ValueType))
                logger.AppendLine(string.Format(Resources.XmlError_ValueType, ValueType));
            if (NodeType != null)
                logger.AppendLine(string.Format(Resources.XmlError_NodeType, NodeType));
            if (!string.IsNullOrEmpty(NodeName))
                logger.AppendLine(string.Format(Resources.XmlError_NodeName, NodeName));
            // A depth of zero is the root level and is omitted, so errors on top-level nodes print
            // no level.
            if (this.NodeLevel > 0)
                logger.AppendLine(string.Format(Resources.XmlErrors_NodeLevel, this.NodeLevel));
            // A zero line number means no line info was captured; the position is printed only
            // together with the line.
            if (LineNumber != 0)
                logger.AppendLine(string.Format(Resources.XmlErrors_Line, LineNumber, LinePosition));
            if (!string.IsNullOrEmpty(DetailedInfo))
                logger.AppendLine(DetailedInfo);
            logger.AppendLine();
            logger.AppendLine("----------------");
        }

        #endregion
    }
}
