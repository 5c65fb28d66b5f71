namespace Obnevio.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// Provides form extension methods for loading and saving position,
    /// and bounding checks.
    /// </summary>
    public static class FormExtensions
    {
        /// <summary>
        /// Loads the position, size, and whether the window is minimized or maximized from a stream.
        /// </summary>
        /// <param name="form">The form reading the position.</param>
        /// <param name="reader">The reader.</param>
        public static void LoadPosition(this Form form, XmlReader reader)
        {
            // Same default root name as SavePosition, so the two pair without arguments.
            LoadPosition(form, reader, "FormPositionInformation");
        }

        /// <summary>
        /// Loads the position, size, and whether the window is minimized or maximized from a stream.
        /// </summary>
        /// <param name="form">The form reading the position.</param>
        /// <param name="reader">The reader.</param>
        /// <param name="rootNodeName">Name of the root node.</param>
        public static void LoadPosition(this Form form, XmlReader reader, string rootNodeName)
        {
            // Make sure there is an XML of the form position information awaiting.
            if (reader.IsStartElement(rootNodeName))
            {
                // An empty root element is consumed and the form is left unchanged.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                reader.ReadStartElement(rootNodeName);
                // Values are read by position, not by name. The order must match SavePosition: an
                // optional StartPosition, then State, X, Y, Width and Height.
                reader.ReadStartElement("Location");
                if (reader.IsStartElement("StartPosition"))
                {
                    XmlUtility.ReadElementContentAsEnum(reader, "StartPosition", FormStartPosition.Manual);
                    form.StartPosition = FormStartPosition.Manual;
                }
                else
                {
                    // Manual is needed for Bounds to be used when the form is shown.
                    form.StartPosition = FormStartPosition.Manual;
                }

                FormWindowState state = XmlUtility.ReadElementContentAsEnum(reader, "State", FormWindowState.Normal);
                int x = reader.ReadElementContentAsInt();
                int y = reader.ReadElementContentAsInt();
                int width = reader.ReadElementContentAsInt();
                int height = reader.ReadElementContentAsInt();
                reader.ReadEndElement();
                reader.ReadEndElement();

                Rectangle restoredBounds = new Rectangle(x, y, width, height);
                // Clamped onto the nearest screen, so a position saved on a monitor no longer
                // attached still opens visibly.
                Rectangle bounds = GetValidWindowBounds(restoredBounds, null);

                form.Bounds = bounds;
                // Bounds go first, so a form restored as maximized returns to the saved
                // normal-state rectangle.
                form.WindowState = state;
            }
        }

        /// <summary>
        /// Save the position, size, and whether the window is minimized or maximized from a stream.
        /// </summary>
        /// <param name="form">The form being saved.</param>
        /// <param name="writer">The writer.</param>
        public static void SavePosition(this Form form, XmlWriter writer)
        {
            SavePosition(form, writer, "FormPositionInformation");
        }

        /// <summary>
        /// Save the position, size, and whether the window is minimized or maximized from a stream.
        /// </summary>
        /// <param name="form">The form being saved.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="rootNodeName">Name of the root node.</param>
        public static void SavePosition(this Form form, XmlWriter writer, string rootNodeName)
        {
            writer.WriteStartElement(rootNodeName);
            writer.WriteStartElement("Location");

            XmlUtility.WriteElementString(writer, "StartPosition", (object)form.StartPosition);
            XmlUtility.WriteElementString(writer, "State", (object)form.WindowState);

            // If it changes sizes before closing, write it in with Restore bounds.
            if (form.WindowState == FormWindowState.Normal)
            {
                // For some reason, if the form is normal, the location is always accurate, but the restore bounds are not.
                XmlUtility.WriteElementString(writer, "X", form.Location.X);
                XmlUtility.WriteElementString(writer, "Y", form.Location.Y);
                XmlUtility.WriteElementString(writer, "Width", form.Size.Width);
                XmlUtility.WriteElementString(writer, "Height", form.Size.Height);
            }
            else
            {
                // When minimized or maximized, the live size is not the one to reopen at.
                // RestoreBounds holds the normal-state rectangle instead.
                XmlUtility.WriteElementString(writer, "X", form.RestoreBounds.X);
                XmlUtility.WriteElementString(writer, "Y", form.RestoreBounds.Y);
                XmlUtility.WriteElementString(writer, "Width", form.RestoreBounds.Width);
                XmlUtility.WriteElementString(writer, "Height", form.RestoreBounds.Height);
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Ensures the specified bounds are within the screen so the form 
        /// doesn't open off-screen.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="screen">The screen to use. If null is passed, the closest screen is used.</param>
        /// <returns>The valid bounds.</returns>
        public static Rectangle GetValidWindowBounds(Rectangle bounds, Screen screen = null)
        {
            // Handle cases on X where the coordinates get so big that the location changes to negative.
            while (bounds.X > SystemInformation.VirtualScreen.Width)
            {
                bounds.X -= SystemInformation.VirtualScreen.Width;
            }

            while (bounds.Y > SystemInformation.VirtualScreen.Height)
            {
                bounds.Y -= SystemInformation.VirtualScreen.Height;
            }

            if (screen == null)
            {
                screen = FindClosestScreen(bounds);
            }

            // The left edge is checked first. Only a window inside on the left is pulled back from
            // the right. With a working area of 0..1920, X 1800 and width 400 give X 1520.
            if (bounds.X < screen.WorkingArea.X)
            {
                bounds.X = screen.WorkingArea.X;
            }
            else if (bounds.Right > screen.WorkingArea.Right)
            {
                bounds.X = screen.WorkingArea.Right - bounds.Width;
            }

            if (bounds.Y < screen.WorkingArea.Y)
            {
                bounds.Y = screen.WorkingArea.Y;
            }
            else if (bounds.Bottom > screen.WorkingArea.Bottom)
            {
                bounds.Y = screen.WorkingArea.Bottom - bounds.Height;
            }

            return bounds;
        }

		/// <summary>
        /// Finds the closest screen based on bounds of the monitor.
        /// </summary>
        /// <param name="rect">The rect.</param>
        /// <returns>The detected closest screen.</returns>
        public static Screen FindClosestScreen(Rectangle rect)
        {
            // Compares the centre of rect with the centre of each screen's full bounds. Ties keep
            // the earlier screen, and the primary screen is the fallback. Centres (2500,540) and
            // (960,540) are 1540 apart.
            double closestDistance = double.MaxValue;
            Screen closest = Screen.PrimaryScreen;

            for (int i = 0; i < Screen.AllScreens.Length; i++)
            {
                Screen screen = Screen.AllScreens[i];
                Rectangle screenRect = screen.Bounds;
                Point pointCenter = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                Point screenCenter = new Point(screenRect.X + screenRect.Width / 2, screenRect.Y + screenRect.Height / 2);

                double distance = Math.Sqrt(Math.Pow(screenCenter.X - pointCenter.X, 2) + Math.Pow(screenCenter.Y - pointCenter.Y, 2));
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closest = screen;
                }
            }

            return closest;
        }
    }
}
