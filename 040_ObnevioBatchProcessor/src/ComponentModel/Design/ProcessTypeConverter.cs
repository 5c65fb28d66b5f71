using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Base class for converting process types
    /// </summary>
    public abstract class ProcessTypeConverter
    {
        /// <summary>
        /// Determines whether this converter can convert the specified type.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <returns>
        ///   <c>true</c> if this instance can convert to; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool CanConvertTo(ProcessCategoryTypes sourceType, ProcessCategoryTypes targetType);

        /// <summary>
        /// Converts the specified source item to the designated type
        /// </summary>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="targetType">Type of the target.</param>
        public abstract ProcessProxy ConvertTo(ISessionItem sourceItem, ProcessCategoryTypes targetType);
    }
}
