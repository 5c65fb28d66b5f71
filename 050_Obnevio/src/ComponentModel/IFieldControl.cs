namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Interface that field controls must implement. Contains properties and events that the field control
    /// must expose to work with the UITable
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IFieldControl
    {
        /// <summary>Gets or sets the UI value of the field control.</summary>
        /// <value>The UI value of the field control.</value>
        object FieldValue { get; set; }

        /// <summary>Gets a value indicating whether the control supports tokens.</summary>
        /// <value><b>True</b> if it supports tokens.</value>
        bool SupportsTokens { get; }

        /// <summary>
        /// Event raised when the user has entered data in the field control.
        /// </summary>
        event System.EventHandler UserEnteredData;

        /// <summary>
        /// Validates the data.
        /// </summary>
        event System.EventHandler ValidateData;
    }
}
