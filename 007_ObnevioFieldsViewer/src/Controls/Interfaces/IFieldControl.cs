using System;

namespace Obnevio.FieldsViewer.Controls.Interfaces
{
    // to simply all field controls into one common way
    internal interface IFieldControl
    {
        /// <summary>
        /// Typed as object so every field control can expose its value the same way.
        /// </summary>
        object FieldValue { get; set; }

        bool SupportsTokens { get; set; }

        event EventHandler UserEnteredData;

        event EventHandler ValidateData;
    }
}
