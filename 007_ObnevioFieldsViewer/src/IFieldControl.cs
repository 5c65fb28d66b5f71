using System;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Views;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface for field controls
    /// </summary>
    interface IFieldControl : IFieldControlValueChanged, IFieldControlNavigation, IFieldValidation, IFieldControlFocus
    {
        /// <summary>
        /// Determines whether this instance contains the specified field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns><b>true</b> if this instance contains the specified field, <b>false</b> otherwise.</returns>
        bool ContainsField(string fieldName);

        /// <summary>
        /// Refresh the state of the control.
        /// </summary>
        /// <param name="fieldName">Name of the field to refresh.</param>
        /// <param name="index">Index of the field to refresh.</param>
        /// <param name="fieldValue">Field value to be refreshed.</param>
        void RefreshField(string fieldName, int index, object fieldValue);

        /// <summary>
        /// Update the value of the control.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <param name="fieldValue">Field value to be updated.</param>
        void UpdateFieldValue(string fieldName, object fieldValue);
    }
}
