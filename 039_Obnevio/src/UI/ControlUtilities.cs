using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.UI
{
    #region ControlExtensions

    /// <summary>
    /// A static class that deals with a combination of drawing and layout helper functions.
    /// </summary>
    public static class ControlExtensions
    {
        #region Drawing

        /// <summary>
        /// Resizes the combo box to fit the sizes of the strings in the combo box.
        /// </summary>
        public static void AutoSizeComboBox(this ComboBox combo)
        {
            if (combo.Items.Count > 0)
            {
                // For example, a longest item of 100 gives a client width of 100 + 2 + 18 = 120.
                // An empty list leaves the size unchanged.
                int contentSize = GetPreferredWidthOfItems(combo);
                // Account for padding and the drop down button
                combo.ClientSize = new Size(contentSize + 2 + 18, combo.ClientSize.Height);
            }
        }

        /// <summary>
        /// Resizes the combo box width so that the combobox list is at least as wide as the longest
        /// item.
        /// </summary>
        public static void AutoSizeDropDownWidth(this ComboBox combo)
        {
            if (combo.Items.Count == 0)
            {
                // DropDownWidth must be at least 1, so a control with zero width falls back to 1.
                combo.DropDownWidth = combo.Width > 0 ? combo.Width : 1;
            }
            else
            {
                int contentSize = GetPreferredWidthOfItems(combo);

                // The list gets a vertical scroll bar only when there are more items than
                // MaxDropDownItems. For example, a longest item of 150, a scroll bar of 17 and a
                // control width of 120 give Max(120, 150 + 17 + 6) = 173.
                if (combo.Items.Count > combo.MaxDropDownItems)
                {
                    contentSize += SystemInformation.VerticalScrollBarWidth;
                }
                combo.DropDownWidth = Math.Max(combo.Width, contentSize + 6);
            }
        }

        /// <summary>
        /// Estimates how wide the combo box may be.
        /// </summary>
        public static int GetPreferredWidthOfItems(this ComboBox combo)
        {
            int max = 0;
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.LeftAndRightPadding;
            if (combo.RightToLeft == RightToLeft.Yes)
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            foreach (object item in combo.Items)
            {
                // The width is unbounded and the text is single-line, so text never wraps.
                // GetItemText honors DisplayMember and formatting. An empty list returns 0.
                int currentMax = TextRenderer.MeasureText(combo.GetItemText(item), combo.Font, new Size(int.MaxValue, combo.Font.Height), flags).Width;
                max = Math.Max(max, currentMax);
            }
            return max;
        }

        /// <summary>
        /// Returns a rectangle that contains the areas of both rectangles.
        /// </summary>
        public static Rectangle Union(this Rectangle rect1, Rectangle rect2)
        {
            // Only a rectangle that is zero in every field counts as absent. A zero-size rectangle
            // away from the origin still widens the union.
            if (rect1.IsEmpty)
            {
                return rect2;
            }
            else if (rect2.IsEmpty)
            {
                return rect1;
            }

            int left = Math.Min(rect1.X, rect2.X);
            int top = Math.Min(rect1.Y, rect2.Y);
            int right = Math.Max(rect1.Right, rect2.Right);
            int bottom = Math.Max(rect1.Bottom, rect2.Bottom);

            // For example, (0,0,10,10) and (20,5,5,5) give (0,0,25,10).
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Returns a rectangle that contains the areas of a collection of rectangles.
        /// </summary>
        public static Rectangle Union(this IEnumerable<Rectangle> rects)
        {
            // An empty sequence yields Rectangle.Empty.
            Rectangle union = Rectangle.Empty;
            foreach (Rectangle r in rects)
            {
                union = Union(union, r);
            }
            return union;
        }

        /// <summary>
        /// Determines if a Padding either all zeros or heavily resembling such a case.
        /// </summary>
        public static bool IsEmpty(this Padding padding)
        {
            // True only when all four sides are zero.
            return padding.All == 0 || padding.Left == 0 && padding.Right == 0 && padding.Top == 0 && padding.Bottom == 0;
        }

        public static ArrowDirection Reverse(this ArrowDirection direction)
        {
            if (direction == ArrowDirection.Down)
            {
                return ArrowDirection.Up;
            }
            else if (direction == ArrowDirection.Up)
            {
                return ArrowDirection.Down;
            }
            else if (direction == ArrowDirection.Left)
            {
                return ArrowDirection.Right;
            }
            else
            {
                // Right and any value not listed above map to Left.
                return ArrowDirection.Left;
            }
        }

        /// <summary>
        /// Finds the Control with focus in the parent's descendant controls tree.
        /// </summary>
        /// <param name="parent">The Control to search below.</param>
        /// <returns>The descendant Control that has focus. Returns null if the parent does not contain focus.</returns>
        public static Control FindFocus(this Control parent)
        {
            if (parent == null)
            {
                return null;
            }
            if (parent.Focused)
            {
                return parent;
            }
            if (parent.ContainsFocus)
            {
                foreach (Control child in parent.Controls)
                {
                    if (child.ContainsFocus)
                    {
                        // Only the one child that contains focus is searched, down to the focused
                        // control.
                        return FindFocus(child);
                    }
                }
                // Shouldn't reach this but just in case.
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a dotted path of control names from the top-most parent down to the control.
        /// Controls without a name are represented by their type name.
        /// </summary>
        /// <param name="control">The Control whose parent chain is described.</param>
        /// <returns>The parent chain, or an empty string if control is null.</returns>
        public static string GetParentChain(this Control control)
        {
            if (control == null)
            {
                return string.Empty;
            }

            StringBuilder chain = new StringBuilder();
            if (string.IsNullOrEmpty(control.Name))
            {
                chain.Insert(0, control.GetType().Name);
            }
            else
            {
                chain.Insert(0, control.Name);
            }

            // Each ancestor is inserted at the front, so the path reads from the top down. For
            // example, a button "ok" in an unnamed Panel on a form "Main" gives "Main.Panel.ok".
            for (Control ancestor = control.Parent; ancestor != null; ancestor = ancestor.Parent)
            {
                chain.Insert(0, ".");
                if (string.IsNullOrEmpty(ancestor.Name))
                {
                    chain.Insert(0, ancestor.GetType().Name);
                }
                else
                {
                    chain.Insert(0, ancestor.Name);
                }
            }
            return chain.ToString();
        }

        /// <summary>
        /// Determines if a Control's bounds intersect that of a sibling Control.
        /// </summary>
        /// <param name="container">The Control whose child Controls will be tested for intersecting bounds.</param>
        /// <returns>True if any two Controls in container have intersecting bounds. False otherwise.</returns>
        public static bool ContainsOverlappingControls(this Control container)
        {
            foreach (Control child1 in container.Controls)
            {
                foreach (Control child2 in container.Controls)
                {
                    if (child1 == child2)
                    {
                        continue;
                    }
                    Rectangle child1Rect = child1.Bounds;
                    // IntersectsWith treats rectangles that only share an edge as not
                    // intersecting. Every pair is tested twice, once in each order.
                    if (child1Rect.IntersectsWith(child2.Bounds))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Captures a bitmap image of a Control.
        /// </summary>
        public static Bitmap ControlToBitmap(this Control control)
        {
            // Returns null for zero width or height. The caller owns the returned bitmap and must
            // dispose it.
            if (control.Width > 0 && control.Height > 0)
            {
                Bitmap bmImage = new Bitmap(control.Width, control.Height);
                // Location is relative to the parent, so it is converted to screen coordinates. A
                // control without a parent, such as a form, already has a screen Location.
                Point screenPoint = control.Parent != null ? control.Parent.PointToScreen(control.Location) : control.Location;
                using (Graphics g = Graphics.FromImage(bmImage))
                {
                    try
                    {
                        // This copies whatever is on screen at that spot, including any windows
                        // over the control.
                        g.CopyFromScreen(screenPoint, new Point(), bmImage.Size);
                    }
                    catch (Exception)
                    {
                        // If the screen copy fails, the bitmap is filled with the control's back
                        // color so the caller still gets an image of the right size.
                        using (SolidBrush background = new SolidBrush(control.BackColor))
                        {
                            g.FillRectangle(background, 0, 0, bmImage.Width, bmImage.Height);
                        }
                    }
                }

                return bmImage;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Column Autosizing

        /// <summary>
        /// Disables auto sizing of columns in the data grid view.
        /// </summary>
        /// <param name="stateInfo">Stores the mode to return the columns to when autosizing is re-
        /// enabled.</param>
        public static void SuspendColumnAutoSizing(this DataGridView dataGrid, out DataGridViewAutoSizeColumnMode[] stateInfo)
        {
            dataGrid.SuspendLayout();
            stateInfo = new DataGridViewAutoSizeColumnMode[dataGrid.Columns.Count];
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                stateInfo[i] = dataGrid.Columns[i].AutoSizeMode;
                // Setting None freezes each column at its current width until the saved modes are
                // restored.
                dataGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }
            dataGrid.ResumeLayout();
        }

        /// <summary>
        /// Resumes auto sizing of columns in the data grid view.
        /// </summary>
        public static void ResumeColumnAutoSizing(this DataGridView dataGrid, DataGridViewAutoSizeColumnMode[] stateInfo)
        {
            dataGrid.SuspendLayout();
            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                // stateInfo is indexed by column position. The grid must have the same columns in
                // the same order as when SuspendColumnAutoSizing filled it, or modes go to the
                // wrong columns or the index runs past the array.
                dataGrid.Columns[i].AutoSizeMode = stateInfo[i];
            }
            dataGrid.ResumeLayout();
        }

        #endregion

        /// <summary>
        /// A wrapper for "Control.GetNextControl" which uses the requiresWrap variable to determine if the control
        /// obtained was wrapped around the container.
        /// </summary>
        public static Control GetNextTabStop(this Control container, bool forward, bool wrap, out bool requiresWrap)
        {
            requiresWrap = false;

            Control currentFocus = FindFocus(container);
            Control previousFocus = null;

            // Keep getting next controls until we
            // A) no longer have anything,
            // B) reach our starting point,
            // or C) find a visible control with an enabled TabStop that is not the previous control's parent

            do
            {
                previousFocus = currentFocus;
                currentFocus = container.GetNextControl(currentFocus, forward);
            } while (
            currentFocus != null && currentFocus != previousFocus
                && (
                previousFocus != null && (!currentFocus.Visible || currentFocus == previousFocus.Parent || !currentFocus.TabStop)
                )
            );

            // If we could not successfully find the next control, but wrapping the focus is
            // possible, we make another call to get the control that should normally be under
            // focus.
            if (currentFocus == null & wrap)
            {
                do
                {
                    // Starting from null makes GetNextControl return the first control, or the
                    // last one when going backward. Hidden and non-tab-stop controls are skipped
                    // in the same way as above.
                    currentFocus = container.GetNextControl(currentFocus, forward);
                } while (currentFocus != null && (!currentFocus.Visible || !currentFocus.TabStop));
                // A wrap is reported only if wrapping actually found a control.
                requiresWrap = currentFocus != null;
            }
            return currentFocus;
        }

        #region Suspend Drawing

        /// <summary>
        /// The counts are keyed by control instance and shared across all callers. An entry keeps
        /// its control referenced until ResumeDrawing removes it.
        /// </summary>
        private static Dictionary<Control, int> controlSuspendCounter = new Dictionary<Control, int>();

        /// <summary>
        /// Suspends drawing for the selected control.
        /// </summary>
        /// <param name="parent">The control to suspend drawing for.</param>
        public static void SuspendDrawing(this Control parent)
        {
            if (!controlSuspendCounter.ContainsKey(parent))
            {
                controlSuspendCounter[parent] = 0;
            }

            // Reading Handle creates the window handle if it does not exist yet. The count goes up
            // only after the message has been sent.
            WinAPI.SendMessage(parent.Handle, (int)WindowMessages.WM_SETREDRAW, false, IntPtr.Zero);
            ++controlSuspendCounter[parent];
        }

        /// <summary>
        /// Resumes drawing for the selected control.
        /// </summary>
        /// <param name="parent">The control to resume drawing for.</param>
        /// <param name="refresh">Whether to refresh the control after resuming drawing.</param>
        public static void ResumeDrawing(this Control parent, bool refresh = true)
        {
            // Every call must be paired with an earlier SuspendDrawing on the same control. A
            // control that has no counter entry makes this indexer throw KeyNotFoundException.
            --controlSuspendCounter[parent];
            WinAPI.SendMessage(parent.Handle, (int)WindowMessages.WM_SETREDRAW, true, IntPtr.Zero);
            // If drawing has actually been resumed....
            if (refresh && !IsDrawingSuspended(parent))
            {
                controlSuspendCounter.Remove(parent);
                parent.Refresh();
            }
        }

        /// <summary>
        /// Returns true if drawing is suspended for the selected control.
        /// </summary>
        /// <param name="parent">The control to resume drawing for.</param>
        public static bool IsDrawingSuspended(this Control parent)
        {
            return controlSuspendCounter.ContainsKey(parent) && controlSuspendCounter[parent] > 0;
        }

        #endregion

        /// <summary>
        /// Find a toolstrip item with the specified name.
        /// </summary>
        /// <param name="strip">The tool strip item to search</param>
        /// <param name="itemName">The name of the item to find.</param>
        /// <returns>ToolStripItem reference</returns>
        public static ToolStripItem FindItem(this ToolStrip strip, string itemName)
        {
            ToolStripItem item = strip.Items[itemName];

            if (item == null)
            {
                Stack<ToolStripItemCollection> itemStack = new Stack<ToolStripItemCollection>();
                itemStack.Push(strip.Items);
                while (itemStack.Count > 0)
                {
                    ToolStripItemCollection top = itemStack.Pop();
                    item = top[itemName];
                    if (item == null)
                    {
                        foreach (ToolStripItem i in top)
                        {
                            if (i is ToolStripDropDownItem)
                            {
                                // Drop-down collections are searched last-in-first-out. If several
                                // submenus hold the same name, this order decides which item is
                                // returned. If no item matches, null is returned.
                                itemStack.Push(((ToolStripDropDownItem)i).DropDownItems);
                            }
                        }
                    }
                    else
                    {
                        return item;
                    }
                }
                return null;
            }

            return item;
        }
    }

    /// <summary>
    /// ColumnHeader that supports persisting the DisplayIndex.
    /// </summary>
    public sealed class ListViewColumnHeader : ColumnHeader, ILfSerializable
    {
        #region Public Data Members

        /// <summary>
        /// The XML name for this class.
        /// </summary>
        public const string XmlElementName = "Column";

        #endregion


        #region Constructors
        public ListViewColumnHeader()
        {
        }

        /// <summary>
        /// Visible and SavedDisplayIndex are not copied. They start as false and 0.
        /// </summary>
        public ListViewColumnHeader(ColumnHeader headerToCopy)
        {
            this.DisplayIndex = headerToCopy.DisplayIndex;
            this.ImageIndex = headerToCopy.ImageIndex;
            this.ImageKey = headerToCopy.ImageKey;
            this.Name = headerToCopy.Name;
            this.Tag = headerToCopy.Tag;
            this.Text = headerToCopy.Text;
            this.TextAlign = headerToCopy.TextAlign;
            this.Width = headerToCopy.Width;
        }
        #endregion
        #region Properties
        public bool Visible { get; set; }
        /// <summary>
        /// The display index used to save state.
        /// </summary>
        public int SavedDisplayIndex { get; set; }
        #endregion
        #region Methods
        #region ILFSerializable Members

        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                Width = XmlUtility.GetAttributeAsInt32(reader, "Width", Width);
                // A header with no Visible attribute is treated as visible.
                Visible = XmlUtility.GetAttributeAsBoolean(reader, "Visible", true);
                // When the Index attribute is absent, the current DisplayIndex is kept. The value
                // is only stored here; applying it to DisplayIndex is left to the caller.
                SavedDisplayIndex = XmlUtility.GetAttributeAsInt32(reader, "Index", DisplayIndex);
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            XmlUtility.WriteAttributeString(writer, "Width", Width);
            XmlUtility.WriteAttributeString(writer, "Visible", Visible);
            // The live DisplayIndex is written rather than SavedDisplayIndex. The attribute names
            // must match the ones ReadXml looks for.
            XmlUtility.WriteAttributeString(writer, "Index", DisplayIndex);
            writer.WriteEndElement();
        }

        #endregion
        /// <summary>
        /// Sets the SortGlyph visibility, once the header has been clicked.
        /// </summary>
        public void SetSortGlyph(SortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    // These keys must match the ones SetSortGlyphs adds to the list view's
                    // ImageList.
                    ImageKey = "Sort_Ascending_Glyph";
                    break;
                case SortOrder.Descending:
                    ImageKey = "Sort_Descending_Glyph";
                    break;
                case SortOrder.None:
                    // A null key shows no image on the header.
                    ImageKey = null;
                    break;
            }
        }

        /// <summary>
        /// Sets the ImageKeys used for the sorting gylph images.
        /// </summary>
        /// <param name="imageList">The image list containing the ascending and descending sort images.</param>
        /// <param name="ascendingGlpyph">Image to be used with ascending sorting. Can be null.</param>
        /// <param name="descendingGlyph">Image to be used with descending sorting. Can be null.</param>
        public static void SetSortGlyphs(ImageList imageList, Image ascendingGlpyph, Image descendingGlyph)
        {
            if (imageList != null)
            {
                if (ascendingGlpyph != null)
                {
                    imageList.Images.Add("Sort_Ascending_Glyph", ascendingGlpyph);
                }
                if (descendingGlyph != null)
                {
                    imageList.Images.Add("Sort_Descending_Glyph", descendingGlyph);
                }
                try
                {
                    Bitmap b = new Bitmap(1, 1);
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        g.FillRectangle(Brushes.Transparent, 0, 0, 1, 1);
                    }
                    imageList.Images.Add("Sort_Descending_None", b);
                }
                catch (Exception ex)
                {
                    // A failure to build the placeholder image is reported diagnostically and not
                    // thrown to the caller.
                    ExceptionHandler.DiagnosticException(ex);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Container control that supports RightToLeft layouting.
    /// </summary>
    [NotLocalizable]
    public class RtlSplitContainer : SplitContainer, ICustomRtl
    {
        #region Custom Rtl Properties and Visible Logic
        private bool rtlLayout;

        [Browsable(false)]
        public bool RightToLeftLayout
        {
            get
            {
                return rtlLayout;
            }
            set
            {
                // The work is done only on an actual change. Mirroring padding and children is not
                // symmetric with a no-op, so setting the same value twice must not convert them
                // twice.
                if (this.rtlLayout != value)
                {
                    this.rtlLayout = value;
                    // Derived classes can return false to skip the automatic mirroring;
                    // OnRightToLeftLayoutChanged is still raised.
                    if (this.RightToLeftAutoLayout)
                    {
                        this.Panel1.Padding = RtlConverter.Convert(Panel1.Padding);
                        this.Panel2.Padding = RtlConverter.Convert(Panel2.Padding);
                        RtlConverter.ConvertChildren(Panel1);
                        RtlConverter.ConvertChildren(Panel2);
                    }
                    this.OnRightToLeftLayoutChanged();
                }
            }
        }
        #endregion

        #region SplitterColor

        private Color splitterColor = Color.Transparent;
        public Color SplitterColor
        {
            get
            {
                return this.splitterColor;
            }
            set
            {
                if (this.splitterColor != value)
                {
                    this.splitterColor = value;
                    Invalidate();
                }
            }
        }
        #endregion
        protected virtual bool RightToLeftAutoLayout
        {
            get
            {
                return true;
            }
        }

        protected virtual void OnRightToLeftLayoutChanged()
        {
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Keeps the custom layout flag in step with the standard RightToLeft property.
            this.RightToLeftLayout = this.RightToLeft == RightToLeft.Yes;
        }

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            // The fill is drawn after base painting so it covers the default splitter. Transparent
            // means the default look is kept.
            base.OnPaint(e);

            if (SplitterColor != Color.Transparent)
            {
                using (SolidBrush splitterBrush = new SolidBrush(SplitterColor))
                {
                    e.Graphics.FillRectangle(splitterBrush, this.SplitterRectangle);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// A IComparer utility to help compare collections of objects without knowing
    /// the specific object type's IComparer.
    /// </summary>
    public class GenericComparer : System.Collections.IComparer, System.Collections.Generic.IComparer<object>
    {
        private System.Collections.IComparer innerComparer;
        private bool ascending = true;

        /// <summary>
        /// Instanciates a new GenericComparer instance.
        /// </summary>
        /// <param name="ascending">True if the comparer should not affect the sorting comparison. 
        /// False if the comparison should be reversed.</param>
        public GenericComparer(bool ascending)
        {
            this.ascending = ascending;
        }

        /// <summary>
        /// Instanciates a new GenericComparer instance.
        /// </summary>
        /// <param name="ascending">True if the comparer should not affect the sorting comparison. 
        /// False if the comparison should be reversed.</param>
        public GenericComparer(System.Collections.IComparer innerComparer, bool ascending)
            : this(ascending)
        {
            this.innerComparer = innerComparer;
        }

        public System.Collections.IComparer InnerComparer
        {
            get { return innerComparer; }
            set { innerComparer = value; }
        }

        public int Compare(object x, object y)
        {
            // The multiplier applies to both paths. Descending order negates every result,
            // including results from an inner comparer.
            int c = ascending ? 1 : -1;
            if (InnerComparer != null)
            {
                return this.innerComparer.Compare(x, y) * c;
            }

            // Without an inner comparer both values are converted with ToString, so x and y must
            // not be null.
            return InnerCompare(x.ToString(), y.ToString()) * c;
        }

        /// <summary>
        /// Overridable so derived comparers can change how the string forms are ordered.
        /// </summary>
        protected virtual int InnerCompare(string textX, string textY)
        {
            //Now, try the different formats.
            System.DateTime dateX, dateY;
            //Are they both dates?
            bool isDateX = System.DateTime.TryParse(textX, out dateX);
            bool isDateY = System.DateTime.TryParse(textY, out dateY);
            // Dates are tried first. A pair that parses as dates is compared as dates, even if
            // both would also parse as numbers. Both parses use the current culture.
            if (isDateX && isDateY)
            {
                return System.DateTime.Compare(dateX, dateY);
            }

            decimal decimalX, decimalY;
            //Are they both numbers?
            bool isDecimalX = decimal.TryParse(textX, out decimalX);
            bool isDecimalY = decimal.TryParse(textY, out decimalY);
            // Numeric comparison keeps "9" before "10", while plain string comparison would put
            // "10" first.
            if (isDecimalX && isDecimalY)
            {
                return decimal.Compare(decimalX, decimalY);
            }

            //Are they a mix of numbers and dates?  We put the numbers before the dates.
            if (isDateX || isDateY || isDecimalX || isDecimalY)
            {
                if (isDecimalX != isDecimalY)
                {
                    return isDecimalX ? -1 : 1;
                }
                if (isDateX != isDateY)
                {
                    return isDateX ? -1 : 1;
                }
            }
            return string.Compare(textX, textY);
        }
    }

    #endregion
}
