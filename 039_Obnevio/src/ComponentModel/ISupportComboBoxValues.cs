using System;
using Obnevio.Collections;
using System.Collections.ObjectModel;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// An interface for objects that support populating combo boxes for editing.
    /// </summary>
    public interface ISupportComboBoxValues
    {
        /// <summary>
        /// Gets the list of values used to populate the combo box.
        /// </summary>
        ReadOnlyCollection<Display<Object>> ComboBoxItems { get; }
        /// <summary>
        /// Gets the object type used to populate the combo box.
        /// </summary>
        Type ItemType { get; }
    }
}
