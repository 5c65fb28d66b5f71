namespace Obnevio
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Reports that a method is not yet implemented.
    /// </summary>
    public class NYI : Attribute
    {
        /// <summary>
        /// Displays a message box saying that this feature is not yet implemented.
        /// </summary>
        public static void Show()
        {
            NYI.Show(string.Empty);
        }

        /// <summary>
        /// Displays a message box saying that this feature is not yet implemented, followed by the specified message provided.
        /// </summary>
        /// <param name="message">Message to display after "This feature is not yet implemented."</param>
        public static void Show(string message)
        {
            NYI.Show(null, message);
        }

        /// <summary>
        /// Displays a message box saying that this feature is not yet implemented, followed by the specified message provided.
        /// </summary>
        /// <param name="window">The window that owns this error message box.</param>
        /// <param name="message">Message to display after "This feature is not yet implemented."</param>
        public static void Show(IWin32Window window, string message)
        {
            // A non-empty message replaces the default text rather than following it; only a null
            // or empty message gets the default.
            if (string.IsNullOrEmpty(message))
            {
                message = "This feature is not yet implemented.";
            }

            if (window == null)
            {
                // ActiveForm is null when no form of this application is active, and the box then
                // opens without an owner.
                window = Form.ActiveForm;
            }

            MessageBox.Show(window, message, "Not Yet Implemented", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
