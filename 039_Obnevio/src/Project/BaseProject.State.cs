using System;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Project
{
    /// <summary>
    /// The application's save flag, its shared images, debug messages and the error event.
    /// </summary>
    public static partial class BaseProject
    {
        private static bool applicationDirty;

        /// <summary>
        /// Raised when the application's save flag changes.
        /// </summary>
        public static event EventHandler ApplicationRequiresSave;

        /// <summary>
        /// Raised with the error and its message each time an error is shown through ShowErrorMessage.
        /// </summary>
        public static event EventHandler<ErrorEventArgs> ShowError;

        /// <summary>
        /// Whether the application holds changes that are not saved.
        /// </summary>
        public static bool ApplicationDirty
        {
            get { return applicationDirty; }
        }

        /// <summary>
        /// The folder of the running program.
        /// </summary>
        public static string ExecutingPath
        {
            get { return System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().Location : typeof(BaseProject).Assembly.Location); }
        }

        public static void MarkDirty()
        {
            SetDirty(true);
        }

        public static void ClearRequiresSave()
        {
            SetDirty(false);
        }

        private static void SetDirty(bool dirty)
        {
            if (applicationDirty != dirty)
            {
                applicationDirty = dirty;
                EventHandler handler = ApplicationRequiresSave;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Adds the image to the shared small (or large) image list under the key, unless the key is there.
        /// </summary>
        public static void EnsureImage(string key, Image image, bool large)
        {
            ImageList list = large ? LargeImageList : SmallImageList;
            if (image != null && !list.Images.ContainsKey(key))
            {
                list.Images.Add(key, image);
            }
        }

        /// <summary>
        /// Adds the icon to the shared small (or large) image list under the key, unless the key is there.
        /// </summary>
        public static void EnsureImage(string key, Icon icon, bool large)
        {
            ImageList list = large ? LargeImageList : SmallImageList;
            if (icon != null && !list.Images.ContainsKey(key))
            {
                list.Images.Add(key, icon);
            }
        }

        /// <summary>
        /// Writes the message to the debug listeners.
        /// </summary>
        public static void ShowDebugMessage(string message)
        {
            Debug.WriteLine(message);
        }

        public static void DoEvents()
        {
            Application.DoEvents();
        }

        private static void RaiseShowError(string message, Exception error)
        {
            EventHandler<ErrorEventArgs> handler = ShowError;
            if (handler != null)
            {
                ErrorEventArgs args = new ErrorEventArgs();
                args.Exception = error;
                args.Message = message;
                handler(null, args);
            }
        }
    }
}
