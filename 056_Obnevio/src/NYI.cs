using System;
using System.Windows.Forms;

namespace Obnevio {
    /// <summary>
    /// Not Yet Implemented.
    /// </summary>
    public class NYI: Attribute {

        /// <summary>
        /// Shows a MessageBox with a "This feature is not yet implement" message.
        /// </summary>
        public static void Show() {
            Show(string.Empty);
        }

        /// <summary>
        /// Shows a MessageBox with the given message.
        /// </summary>
        /// <param name="message"></param>
        public static void Show(string message) {
            Show(null, message);
        }

        /// <summary>
        /// Shows a MessageBox in the given Parent <see cref="IWin32Window"/>.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="message"></param>
        public static void Show(IWin32Window window, string message) {
            if (string.IsNullOrEmpty(message)) {
                message = "This feature is not yet implemented.";
            }

            if (window == null) {
                // With no active form, for example when the application is not focused, the box is
                // shown without an owner.
                window = Form.ActiveForm;
            }

            MessageBox.Show(window, message, "Not Yet Implemented", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
