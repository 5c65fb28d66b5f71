using System;

namespace Obnevio.UI
{
    /// <summary>
    /// The buttons of a message box.
    /// </summary>
    [Flags]
    public enum LfMessageBoxButtons
    {
        /// <summary>
        /// No button.
        /// </summary>
        None = 0,
        /// <summary>
        /// The first button.
        /// </summary>
        Button1 = 1,
        /// <summary>
        /// The second button.
        /// </summary>
        Button2 = 2,
        /// <summary>
        /// The third button.
        /// </summary>
        Button3 = 4
    }

    /// <summary>
    /// The button configuration of a message box.
    /// </summary>
    public enum LfMessageBoxConfiguration
    {
        /// <summary>
        /// Yes, No and Cancel.
        /// </summary>
        YesNoCancel = 0,
        /// <summary>
        /// Yes and No.
        /// </summary>
        YesNo = 1,
        /// <summary>
        /// OK and Cancel.
        /// </summary>
        OKCancel = 2,
        /// <summary>
        /// OK only.
        /// </summary>
        OK = 3,
        /// <summary>
        /// Cancel only.
        /// </summary>
        Cancel = 4,
        /// <summary>
        /// Cancel only, for a wait box that its owner closes when the wait is over; Cancel
        /// stops waiting.
        /// </summary>
        DelayedCancel = 5
    }

    /// <summary>
    /// The icon of a message box.
    /// </summary>
    public enum LfMessageBoxIcon
    {
        /// <summary>
        /// No icon.
        /// </summary>
        None = 0,
        /// <summary>
        /// Exclamation icon.
        /// </summary>
        Exclamation = 1,
        /// <summary>
        /// Error icon.
        /// </summary>
        Error = 2,
        /// <summary>
        /// Question icon.
        /// </summary>
        Question = 3,
        /// <summary>
        /// Information icon.
        /// </summary>
        Information = 4,
        /// <summary>
        /// A custom icon.
        /// </summary>
        Custom = 5
    }
}
