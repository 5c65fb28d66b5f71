using System;
using Obnevio.FieldsViewer.Views;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// An inferface that exposes some basic events for setting field's label visibility
    /// </summary>
    interface IFieldControlValueChanged
    {
        /// <summary>
        /// Event for when the value of the field changes
        /// </summary>
        event EventHandler<FieldChangeEventArgs> FieldValueChanged;
    }
}
