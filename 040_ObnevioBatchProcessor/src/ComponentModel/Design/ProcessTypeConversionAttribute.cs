using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Attribute describing the capability to convert between specific ProcessCategoryTypes using the
    /// ProcessTypeConverter class with the ConvertProcess class's Execute method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ProcessTypeConversionAttribute : Attribute
    {
        /// <summary>
        /// With no argument, every category counts as supported.
        /// </summary>
        ProcessCategoryTypes types = ProcessCategoryTypes.All;

        /// <summary>
        /// Initializes a new instance of the ProcessTypeConversionAttribute with all ProcessCategoryTypes.
        /// </summary>
        public ProcessTypeConversionAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProcessTypeConversionAttribute.
        /// </summary>
        /// <param name="types">The ProcessCategoryTypes this ProcessProxy can convert.</param>
        public ProcessTypeConversionAttribute(ProcessCategoryTypes types)
        {
            this.types = types;
        }

        /// <summary>
        /// Determines whether the specified ProcessCategoryTypes are contained by the current attribute.
        /// </summary>
        /// <param name="type">The ProcessCategoryTypes to test for.</param>
        public bool ContainsType(ProcessCategoryTypes type)
        {
            // True only if every flag in type is present; for example, types A|B contains A, but
            // does not contain A|C. A zero value is always contained.
            return (this.types & type) == type;
        }
    }
}
