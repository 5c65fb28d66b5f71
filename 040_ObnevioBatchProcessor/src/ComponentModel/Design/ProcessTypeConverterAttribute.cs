using System;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Specifies the ProcessTypeConverter class that is used by the ConvertProcess class's Execute
    /// method to convert to and from a specified type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ProcessTypeConverterAttribute : Attribute
    {
        string converterTypeName;
        /// <summary>
        /// Null unless set; presumably handed to the converter when it is created.
        /// </summary>
        object [] activationArgs;

        /// <summary>
        /// Initializes a new instance of the ProcessTypeConverterAttribute class
        /// </summary>
        /// <param name="assemblyQualifiedTypeName">The assembly qualified name of the converter type</param>
        public ProcessTypeConverterAttribute (string assemblyQualifiedTypeName)
        {
            // The type is stored by name and not resolved here, so a bad name only shows up when
            // someone loads the converter.
            this.converterTypeName = assemblyQualifiedTypeName;
        }

        /// <summary>
        /// Initializes a new instance of the ProcessTypeConverterAttribute class
        /// </summary>
        /// <param name="converterType">The type of the converter</param>
        public ProcessTypeConverterAttribute(Type converterType)
        {
            // Throws NullReferenceException if converterType is null.
            this.converterTypeName = converterType.AssemblyQualifiedName;
        }

        /// <summary>
        /// Gets the name of the converter type of this ProcessTypeConverterAttribute
        /// </summary>
        public string ConverterTypeName
        {
            get { return this.converterTypeName; }
        }

        /// <summary>
        /// Gets or sets the activation args for the converter
        /// </summary>
        public object [] ActivationArgs
        {
            get { return this.activationArgs; }
            set { this.activationArgs = value; }
        }

        /// <summary>
        /// Returns the converter type name of this instance.
        /// </summary>
        /// <returns>The converter type name.</returns>
        public override string ToString()
        {
            return this.converterTypeName;
        }
    }
}
