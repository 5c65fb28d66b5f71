using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Defines an interface that we can use to identify individual field controls by name.
    /// </summary>
    public interface IFieldControl
    {
        /// <summary>
        /// Boxed value of the field; the concrete type depends on the control.
        /// </summary>
        object FieldValue
        {
            get;
            set;
        }

        /// <summary>
        /// UserEnteredData is separate from ValidateData, so typing and validation can be told
        /// apart.
        /// </summary>
        event EventHandler UserEnteredData;

        event EventHandler ValidateData;

        bool SupportsTokens
        {
            get;
        }
    }
}
