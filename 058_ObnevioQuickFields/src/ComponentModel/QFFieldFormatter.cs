using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    ///  Base formatter on which all formatters are based.
    /// </summary>
    public abstract class QFFieldFormatter
    {
        /// <summary>
        /// Returns null for every field design. Callers must handle the absence of a formatter.
        /// </summary>
        public static QFFieldFormatter GetFormatter(BPFieldDesign fieldDesign)
        {
            return null;
        }
    
        /// <summary>
        ///  FormatFieldValue is the method called during maintain fields.
        ///  This method is responsible for formatting the input value to be
        ///  stored on the given field.
        /// </summary>
        /// <param name="fieldDesign">The field design this value is being stored on</param>
        /// <param name="field">The field object (contains information such as type) this value is being stored on</param>
        /// <param name="value">The value object(s) to be formatted. Values are stored in arrays to support fields with multiple values.
        /// This array will almost always be single dimensional unless field type is a Table. The formatter is responsible for updating this
        /// input value in place.
        /// </param>
        /// <returns>
        /// Will return true if the value was formatted successfully.
        /// Will return false if the value was illegal and was rejected.
        /// </returns>
        public abstract bool FormatFieldValue(BPFieldDesign fieldDesign, FieldProperties field, object[] value);

    }
}
