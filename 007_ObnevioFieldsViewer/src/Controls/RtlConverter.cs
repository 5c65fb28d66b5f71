using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Static class that provides functionality for converting controls and their attributes to 
    /// right-to-left operation.
    /// </summary>
    internal static class RtlConverter
    {
        #region Static Fields

        /// <summary>
        /// A single placeholder item, created on demand and shared by every menu refresh.
        /// </summary>
        private static ToolStripMenuItem blankToolStripItem;

        #endregion Static Fields

        #region Static Properties

        private static ToolStripMenuItem BlankToolStripItem
        {
            get
            {
                if (blankToolStripItem == null)
                {
                    // The icon is disposed after ToBitmap, which copies the image, so the item
                    // keeps its own bitmap.
                    using (System.Drawing.Icon icon = new System.Drawing.Icon(
                        Properties.Resources.SampleIcon,
                        new System.Drawing.Size(16, 16)))
                    {
                        blankToolStripItem = new ToolStripMenuItem(String.Empty, icon.ToBitmap());
                    }
                }
                
                return blankToolStripItem;
            }
        }

        #endregion Static Properties

        #region Static Methods

        /// <summary>
        /// Converts a <see cref="System.Windows.Forms.AnchorStyles"/> value for use with an RTL control.
        /// </summary>
        /// <param name="anchor">Anchor value to convert.</param>
        /// <returns>Converted anchor value.</returns>
        internal static AnchorStyles Convert(AnchorStyles anchor)
        {
            bool left = (anchor & AnchorStyles.Left) == AnchorStyles.Left;
            bool right = (anchor & AnchorStyles.Right) == AnchorStyles.Right;
            // Only a single horizontal anchor is swapped. Left plus Right, or neither, stretches
            // or floats the same way in both directions, so it stays as it is.
            if ((left | right) && !(left & right))
            {
                if (left)
                {
                    anchor &= ~AnchorStyles.Left;
                    anchor |= AnchorStyles.Right;
                }
                else if (right)
                {
                    anchor &= ~AnchorStyles.Right;
                    anchor |= AnchorStyles.Left;
                }
            }
            return anchor;
        }

        /// <summary>
        /// Converts the alignment of a <see cref="System.Windows.Forms.Control"/> for use with an RTL control.
        /// </summary>
        /// <param name="control">Control to convert.</param>
        internal static void Convert(Control control)
        {
            Convert(control, true);
        }     

        /// <summary>
        /// Converts the alignment of a <see cref="System.Windows.Forms.Control"/> for use with an RTL control.
        /// </summary>
        /// <param name="control">Control to convert.</param>
        /// <param name="recurse">Determines if child controls should also be converted.</param>
        internal static void Convert(Control control, bool recurse)
        {
            Convert(control, recurse, null);
        }

        /// <summary>
        /// Converts the alignment of a <see cref="System.Windows.Forms.Control"/> for use with an RTL control.
        /// </summary>
        /// <param name="control">Control to convert.</param>
        /// <param name="recurse">Determines if child controls should also be converted.</param>
        /// <param name="controlsToIgnore">A list of controls that should be omitted from conversion. This parameter is ignored 
        /// if the <paramref name="recurse"/> parameter is set to false.</param>
        internal static void Convert(Control control, bool recurse, ICollection<Control> controlsToIgnore)
        {
            if (control.Dock == DockStyle.None)
            {
                control.Anchor = Convert(control.Anchor);
                // Mirrors the x position within the parent. For example, with a parent 200 wide, a
                // child 50 wide at left 10 moves to 140. This needs a non-null Parent.
                control.Left = control.Parent.ClientSize.Width - control.Width - control.Left;
            }
            else if (control.Dock == DockStyle.Left)
            {
                control.Dock = DockStyle.Right;
            }
            else if (control.Dock == DockStyle.Right)
            {
                control.Dock = DockStyle.Left;
            }

            // Docking and position are mirrored before the children are checked, so even an
            // ignored control has itself flipped; only its children are skipped.
            if ((control.Controls.Count > 0) & recurse)
            {
                bool skipControl = (controlsToIgnore != null) && controlsToIgnore.Contains(control);
                // ICustomRtl controls and ToolStrips lay out their own children, so the method
                // does not descend into them.
                if (!(control is Obnevio.UI.ICustomRtl) && !(control is ToolStrip) && !skipControl)
                {
                    ConvertChildren(control, recurse, controlsToIgnore);
                }
            }
        }

        /// <summary>
        /// Converts a <see cref="TextFormatFlags"/> enumeration to be used with right-to-left text controls.
        /// </summary>
        /// <param name="flags">The <see cref="TextFormatFlags"/> value to convert.</param>
        /// <remarks>
        /// In particular the following operation is performed:
        /// NotAlignedToRtl = OldLeft|CenterHorizontal|OldRight
        /// AlignedToRtl    = NewRight|CenterHorizontal|NewLeft
        /// </remarks>
        internal static TextFormatFlags Convert(TextFormatFlags flags)
        {
            // Convert the horizontal alignment properties.
            if ((flags & TextFormatFlags.HorizontalCenter) != TextFormatFlags.HorizontalCenter)
            {
                // Text is not centered, so convert the right-alignment flag to a left flag.
                if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
                {
                    flags &= ~TextFormatFlags.Right;
                    // TextFormatFlags.Default and Left are both zero, so this OR does nothing; the
                    // Right bit is simply cleared.
                    flags |= TextFormatFlags.Default;
                }
                // Or convert the left-alignment flag to a right flag.
                else if ((flags & TextFormatFlags.Default) == TextFormatFlags.Default)
                {
                    flags &= ~TextFormatFlags.Left;
                    flags |= TextFormatFlags.Right;
                }
            }

            // Convert the flags to support RTL directionality.
            if ((flags & TextFormatFlags.RightToLeft) == TextFormatFlags.RightToLeft)
            {
                flags &= ~TextFormatFlags.RightToLeft;
            }
            else
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            return flags;
        }

        /// <summary>
        /// Converts a <see cref="Padding"/> struct to be used with right-to-left controls.
        /// </summary>
        /// <param name="padding">The <see cref="Padding"/> struct to convert.</param>
        /// <remarks>
        /// Operation is Old->New
        /// Old: (left, top, right, bottom)
        /// New: (right, top, left, bottom)
        /// </remarks>
        internal static Padding Convert(Padding padding)
        {
            int savedLeft = padding.Left;
            // Only left and right are swapped; top and bottom stay as they are.
            return new Padding(padding.Right, padding.Top, savedLeft, padding.Bottom);
        }

        /// <summary>
        /// Converts a <see cref="System.Drawing.Drawing2D.LinearGradientMode"/> to be used with right-to-left controls.
        /// </summary>
        /// <param name="gradientMode">The <see cref="System.Drawing.Drawing2D.LinearGradientMode"/> enumeration to convert.</param>
        internal static System.Drawing.Drawing2D.LinearGradientMode Convert(System.Drawing.Drawing2D.LinearGradientMode gradientMode)
        {
            // Horizontal and Vertical gradients look the same when mirrored; only the diagonals
            // swap.
            if (gradientMode == System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal)
            {
                return System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            }
            else if (gradientMode == System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal)
            {
                return System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
            }
            return gradientMode;
        }

        /// <summary>
        /// Converts the layout of the children of a <see cref="System.Windows.Forms.Control"/> to be used 
        /// with right-to-left controls.
        /// </summary>
        /// <param name="parent"><see cref="System.Windows.Forms.Control"/> containing children to convert.</param>
        internal static void ConvertChildren(Control parent)
        {
            ConvertChildren(parent, true);
        }

        /// <summary>
        /// Converts the layout of the children of a <see cref="System.Windows.Forms.Control"/> to be used 
        /// with right-to-left controls.
        /// </summary>
        /// <param name="parent"><see cref="System.Windows.Forms.Control"/> containing children to convert.</param>
        /// <param name="recurse">Determines if child controls should also be converted.</param>
        internal static void ConvertChildren(Control parent, bool recurse)
        {
            ConvertChildren(parent, recurse, null);
        }

        /// <summary>
        /// Converts the layout of the children of a <see cref="System.Windows.Forms.Control"/> to be used with 
        /// right-to-left controls.
        /// </summary>
        /// <param name="parent"><see cref="System.Windows.Forms.Control"/> containing children to convert.</param>
        /// <param name="recurse">Determines if child controls should also be converted.</param>
        /// <param name="controlsToIgnore">A list of controls that should be omitted from conversion. This parameter is ignored 
        /// if the <paramref name="recurse"/> parameter is set to false.</param>
        internal static void ConvertChildren(Control parent, bool recurse, ICollection<Control> controlsToIgnore)
        {
            foreach (Control control in parent.Controls)
            {
                Convert(control, recurse, controlsToIgnore);
            }
        }

        /// <summary>
        /// Updates the right-to-left behavior for all aspects of the <see cref="ToolStrip"/> who's properties are RTL-aware.
        /// </summary>
        /// <param name="menu">The <see cref="MenuStrip"/> to update.</param>
        /// <param name="rtl">The configured RightToLeft property.</param>
        internal static void UpdateRTL(MenuStrip menu, RightToLeft rtl)
        {
            menu.RightToLeft = rtl;

            Stack<ToolStripMenuItem> menuStack = new Stack<ToolStripMenuItem>();
            // Top-level items are handled here, and submenus are walked iteratively with the
            // stack, so deep menus do not recurse.
            foreach (ToolStripItem item in menu.Items)
            {
                if (item is ToolStripMenuItem && ((ToolStripMenuItem)item).HasDropDownItems)
                {
                    menuStack.Push((ToolStripMenuItem)item);
                }

                if ((item is ToolStripMenuItem) && (rtl == RightToLeft.Yes))
                {
                    ConvertShortcutKeys(item as ToolStripMenuItem);
                }
            }

            while (menuStack.Count > 0)
            {
                ToolStripMenuItem parentMenuToProcess = menuStack.Pop();

                // Re-add the a blank item because this proces doesnt seem to work until the menu 
                // has had something added or removed.
                parentMenuToProcess.DropDownItems.Add(BlankToolStripItem);
                parentMenuToProcess.DropDownItems.Remove(BlankToolStripItem);

                // After the Remove, the same items are present again, so this condition still
                // holds for every popped menu.
                if (parentMenuToProcess.HasDropDownItems)
                {
                    foreach (ToolStripItem menuItem in parentMenuToProcess.DropDownItems)
                    {
                        if (menuItem is ToolStripMenuItem && ((ToolStripMenuItem)menuItem).HasDropDownItems)
                        {
                            menuStack.Push((ToolStripMenuItem)menuItem);
                        }
                        if ((menuItem is ToolStripMenuItem) && (rtl == RightToLeft.Yes))
                        {
                            ConvertShortcutKeys(menuItem as ToolStripMenuItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the shortcut text for plus and minus key combinations. Because these are flag
        /// tests on key codes, other keys that share their bits also match.
        /// </summary>
        internal static void ConvertShortcutKeys(ToolStripMenuItem item)
        {
            if (((item.ShortcutKeys & Keys.Oemplus) == Keys.Oemplus)
                || ((item.ShortcutKeys & Keys.OemMinus) == Keys.OemMinus))
            {
                item.ShowShortcutKeys = false;
            }
        }

        #endregion Static Methods
    }
}
