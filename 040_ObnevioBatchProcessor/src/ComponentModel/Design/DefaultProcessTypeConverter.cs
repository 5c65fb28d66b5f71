using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// ProcessTypeConverter that allows conversion to any ProcessCategoryType
    /// </summary>
    public class DefaultProcessTypeConverter : ProcessTypeConverter
    {
        /// <summary>
        /// Always returns true
        /// </summary>
        public override bool CanConvertTo(ProcessCategoryTypes sourceType, ProcessCategoryTypes targetType)
        {
            // Any source category may be converted to any target category.
            return true;
        }

        /// <summary>
        /// Converts the sourceItem to a ProcessProxy
        /// </summary>
        /// <param name="sourceItem"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public override ProcessProxy ConvertTo(ISessionItem sourceItem, ProcessCategoryTypes targetType)
        {
            // No conversion takes place: a ProcessProxy is returned as is, and any other item
            // yields null.
            return sourceItem as ProcessProxy;
        }
    }
}
