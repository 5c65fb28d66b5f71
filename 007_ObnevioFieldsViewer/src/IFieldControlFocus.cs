using System;
using Obnevio.FieldsViewer.Views;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface that supports the getting and losing of focus
    /// </summary>
    interface IFieldControlFocus
    {
        /// <summary>
        /// Event for when the control gets focus
        /// </summary>
        event EventHandler<FieldEventArgs> FieldGotFocus;

        /// <summary>
        /// Event for when the control loses focus
        /// </summary>
        event EventHandler<FieldEventArgs> FieldLostFocus;
    }
}
