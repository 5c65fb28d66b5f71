using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.FieldsViewer.Models;
using Obnevio.FieldsViewer.Views;

namespace Obnevio.FieldsViewer
{
    /// <summary>
    /// Contract for one field's view. It inherits the focus events from IFieldControlFocus and
    /// mirrors most IFieldModel properties under partly different names: IsMultivalued, FieldSize
    /// and Values stand for IsMultiValued, Size and FieldValues. Values is an object array, like
    /// FieldValues and the arrays returned by IFieldCollectionView.GetCurrentFieldValue. Beyond the
    /// model it holds layout state (RowId, IsRowStart, IsRowEnd), a read-only Mask, InitialIndex
    /// and InitialValue, and a read-only Presenter.
    /// </summary>
    interface IFieldView : IFieldControlFocus
    {
        /// <summary>
        /// Get or sets the description of this field.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Get or sets a value indicating whether this field is multi valued.
        /// </summary>
        bool IsMultivalued { get; set; }

        /// <summary>
        /// Get or sets a value indicating whether this field is a List
        /// </summary>
        bool IsList { get; set; }

        /// <summary>
        /// Gets the Input Mask
        /// </summary>
        string Mask { get;}

        /// <summary>
        /// Getorsets the value of the field as an array.
        /// </summary>
        object[] Values { get; set; }

        /// <summary>
        /// Get or sets the labels associated with this field.
        /// </summary>
        string[] Labels { get; set; }

        /// <summary>
        /// Gets or sets the fieldname.
        /// </summary>
        string FieldName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this field is hidden.
        /// </summary>
        bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this field is read only.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the type of this field.
        /// </summary>
        FieldType FieldType { get; set; }

        /// <summary>
        /// Gets or sets the row id.
        /// </summary>
        int RowId { get; set; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        string GroupName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this field is the first field at the start of a row.
        /// </summary>
        bool IsRowStart { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this field is the last field on the row.
        /// </summary>
        bool IsRowEnd { get; set; }

        /// <summary>
        /// Gets or sets the size of this field.
        /// </summary>
        /// <value>The size of the field.</value>
        int FieldSize { get; set; }

        /// <summary>
        /// Gets or sets the initial index.
        /// </summary>
        /// <value>The initial index.</value>
        int? InitialIndex { get; set; }

        /// <summary>
        /// Gets or sets the initial value.
        /// </summary>
        /// <value>The initial value.</value>
        object InitialValue { get; set; }

        /// <summary>
        /// Gets the presenter.
        /// </summary>
        IFieldCollectionPresenter Presenter { get; }
        
        /// <summary>
        /// Event that is raised when the value of the field is changed.
        /// </summary>
        event EventHandler<FieldChangeEventArgs> FieldValueChanged;

        /// <summary>
        /// Event that is raised when the key is pressed.
        /// </summary>
        event EventHandler KeyDownEvent;

        /// <summary>
        /// Refresh the state of the field.
        /// </summary>
        /// <param name="index">Index of the field to refresh.</param>
        /// <param name="fieldValue">Field value to be refreshed.</param>
        void RefreshFieldValue(int index, object fieldValue = null);

        /// <summary>
        /// Update the value of the field.
        /// </summary>
        void InitializeFieldValue();

        /// <summary>
        /// Update the value of the field.
        /// </summary>
        /// <param name="fieldValue">Field value to be updated.</param>
        void UpdateFieldValue(object fieldValue);
    }
}
