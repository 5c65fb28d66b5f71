using System.Windows.Forms;
using System.Globalization;

namespace Obnevio.UI
{
    /// <summary>
    /// Provides a message box model that can operate in silent mode, where no modal dialog actually appears.
    /// </summary>
    public static class RtlMessageBox
    {
        #region Fields

        /// <summary>
        /// All state is static and process-wide, so silent mode and suppression affect every caller
        /// on every thread.
        /// </summary>
        private static bool suppressValidationErrors;
        private static bool isSilentMode;
        private static bool messageBoxShowing;
        private static ShowMessageBoxCallback silentModeCallback;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates whether validation error message boxes should be automatically dismissed.
        /// </summary>
        public static bool SuppressValidationErrors
        {
            get { return suppressValidationErrors; }
            set { suppressValidationErrors = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a message box is currently being shown.
        /// </summary>
        public static bool MessageBoxShowing
        {
            get { return messageBoxShowing; }
            set { messageBoxShowing = value; }
        }

        /// <summary>
        /// Gets a value indicating whether silent mode is currently engaged.
        /// </summary>
        public static bool IsSilentMode
        {
            get { return isSilentMode; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Engages silent mode by directing all calls to any member of the RtlMessageBox class to
        /// a designated ShowMessageBoxCallback. A null value disengages the silent mode.
        /// </summary>
        /// <param name="callback">The callback to be used in silent mode.</param>
        public static void EngageSilentMode(ShowMessageBoxCallback callback)
        {
            // Silent mode is on exactly when a callback is present; passing null turns it off.
            isSilentMode = callback != null;
            silentModeCallback = callback;
        }

        /// <summary>
        /// Disengages RtlMessageBox silent mode.
        /// </summary>
        public static void DisengageSilentMode()
        {
            EngageSilentMode(null);
        }

        /// <summary>
        /// Shows a message box with specified text, caption, buttons, icon, default button, and options.
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box. </param>
        /// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">One of the MessageBoxDefaultButton values that specifies the default button for the message box.</param>
        /// <param name="options">One of the MessageBoxOptions values that specifies which display and association options will be used for the message box. You may pass in 0 if you wish to use the defaults.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon,
                                        MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            if (IsRightToLeft(owner))
            {
                // Right-to-left options are added to whatever the caller passed, never removed.
                options |= (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
            }

            // In silent mode the default button and the options, including the right-to-left flags
            // just added, are not passed to the callback.
            if (isSilentMode && silentModeCallback != null)
            {
                return silentModeCallback(owner, text, caption, buttons, icon);
            }
            else
            {
                try
                {
                    // The finally block resets the flag even if showing the box throws; nested
                    // boxes would clear it early.
                    MessageBoxShowing = true;
                    return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);
                }
                finally
                {
                    MessageBoxShowing = false;
                }
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, and style.
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box. </param>
        /// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Zero means no options; the right-to-left flags are added below when they apply.
            var options = (MessageBoxOptions)0;
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;

            if (IsRightToLeft(owner))
            {
                options |= (MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
            }

            if (isSilentMode && silentModeCallback != null)
            {
                return silentModeCallback(owner, text, caption, buttons, icon);
            }
            try
            {
                MessageBoxShowing = true;
                return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton, options);
            }
            finally
            {
                MessageBoxShowing = false;
            }
        }

        /// <summary>
        /// Shows a message box with specified text, caption and an error icon.
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        /// <returns><see cref="DialogResult"/></returns>
        public static DialogResult ShowError(IWin32Window owner, string text, string caption)
        {
            return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows a message box with specified text and caption if the SuppressValidationErrors 
        /// property is set to false. The message box icon used will be Warning.
        /// </summary>
        /// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own the modal dialog box.</param>
        /// <param name="text">The text to display in the message box.</param>
        /// <param name="caption">The text to display in the title bar of the message box.</param>
        public static void ShowValidationError(IWin32Window owner, string text, string caption)
        {
            // When suppressed, the warning is skipped entirely: no callback runs and no result is
            // returned.
            if (!SuppressValidationErrors)
            {
                Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Determines whether owner has the rtl.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns><c>true</c> if [is right to left] [the specified owner]; otherwise, <c>false</c>.</returns>
        private static bool IsRightToLeft(IWin32Window owner)
        {
            Control ownerControl = owner as Control;
            if (ownerControl != null)
            {
                // An owner control's own RightToLeft wins; Inherit counts as not right-to-left
                // here, even if a parent is right-to-left.
                return ownerControl.RightToLeft == RightToLeft.Yes;
            }
            else
            {
                // Owners that are not controls, including null, fall back to the reading direction
                // of the current UI culture.
                return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
            }
        }

        #endregion Methods
    }
}
