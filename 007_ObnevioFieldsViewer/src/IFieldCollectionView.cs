using System;
using System.Collections.Generic;
using Obnevio.FieldsViewer.Views;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Interface for the field collection view
    /// </summary>
    public interface IFieldCollectionView
    {
        /// <summary>
        /// Same signature as the event on IFieldControlValueChanged and IFieldView, so a change
        /// raised by a field can be passed on unchanged.
        /// </summary>
        event EventHandler<FieldChangeEventArgs> FieldValueChanged;
        /// <summary>
        /// Same signature as the focus events on IFieldControlFocus, which field controls and field
        /// views both inherit.
        /// </summary>
        event EventHandler<FieldEventArgs> FieldGotFocus;
        /// <summary>
        /// Carries the same FieldEventArgs as FieldGotFocus, so one handler can serve both.
        /// </summary>
        event EventHandler<FieldEventArgs> FieldLostFocus;

        /// <summary>
        /// Gets or sets the view's theme
        /// </summary>
        IFieldViewerTheme Theme { get; set; }

        /// <summary>
        /// Initialize the visual representation of the field collection view.
        /// </summary>
        void InitializeView();

        /// <summary>
        /// Get the current field values of the specified field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>Current field values of the specified field.</returns>
        object[] GetCurrentFieldValue(string fieldName);

        /// <summary>
        /// Get the current field value of all fields.
        /// </summary>
        /// <returns>Current field values of all fields.</returns>
        IDictionary<string, object[]> GetAllFieldValues();

        /// <summary>
        /// Refresh the state of the field.
        /// </summary>
        /// <param name="fieldName">Name of the field to refresh.</param>
        /// <param name="fieldIndex">Index of the field to refresh.</param>
        /// <param name="fieldValue">Field value to be refreshed.</param>
        void RefreshField(string fieldName, int fieldIndex, object fieldValue = null);

        /// <summary>
        /// Refresh the values of the specified collection of fields.
        /// </summary>
        /// <param name="fieldValues">Collection of fields to update.</param>
        void UpdateFields(IDictionary<string, object> fieldValues);

        /// <summary>
        /// Set the input focus to the specified field.
        /// </summary>
        /// <param name="fieldName">Name of the field to focus.</param>
        void SetFocus(string fieldName);

    }
}
