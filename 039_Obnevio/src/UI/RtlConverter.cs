using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    /// <summary>
    /// Static class to convert controls for use with RTL languages
    /// </summary>
    public static class RtlConverter
    {
        #region Static

        /// <summary>
        /// One shared blank item, created on first use and never disposed, used only as the add and
        /// remove probe in UpdateRTL.
        /// </summary>
        private static ToolStripMenuItem blankToolStripItem;
        private static ToolStripMenuItem BlankToolStripItem
        {
            get
            {
                if (blankToolStripItem == null)
                {
                    // The icon is disposed once the bitmap copy exists; the bitmap lives on inside
                    // the item.
                    using (var icon = new Icon(Obnevio.Properties.Resources.SampleIcon, new Size(16, 16)))
                    {
                        blankToolStripItem = new ToolStripMenuItem(string.Empty, icon.ToBitmap());
                    }
                }

                return blankToolStripItem;
            }
        }

        #endregion Static


        #region Methods

        // Public Methods 

        /// <summary>
        /// Converts the specified anchor.
        /// </summary>
        /// <param name="anchor">The anchor.</param>
        /// <returns></returns>
        public static AnchorStyles Convert(AnchorStyles anchor)
        {
            bool isLeft = (anchor & AnchorStyles.Left) == AnchorStyles.Left;
            bool isRight = (anchor & AnchorStyles.Right) == AnchorStyles.Right;
            // Swaps only when exactly one of Left and Right is set; an anchor with both or neither
            // is left as is, because it already mirrors to itself.
            if ((isLeft || isRight) && (!isLeft || !isRight))
            {
                if (isLeft)
                {
                    anchor &= ~AnchorStyles.Left;
                    anchor |= AnchorStyles.Right;
                }
                else if (isRight)
                {
                    anchor &= ~AnchorStyles.Right;
                    anchor |= AnchorStyles.Left;
                }
            }
            return anchor;
        }

        /// <summary>
        /// Converts the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        public static void Convert(Control control)
        {
            Convert(control, true);
        }

        /// <summary>
        /// Converts the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        public static void Convert(Control control, bool recurse)
        {
            Convert(control, recurse, null);
        }

        /// <summary>
        /// Converts the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        /// <param name="controlsToIgnore">The controls to ignore.</param>
        public static void Convert(Control control, bool recurse, ICollection<Control> controlsToIgnore)
        {
            if (control.Dock == DockStyle.None)
            {
                control.Anchor = Convert(control.Anchor);
                // Mirrors the position inside the parent: with a parent client area 300 wide, a control 50
                // wide at Left 20 moves to Left 230. A null Parent throws here.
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

            if (control.Controls.Count > 0 && recurse)
            {
                // Ignored controls are still mirrored themselves; only their children are skipped.
                bool needIgnore = controlsToIgnore?.Contains(control) == true;
                // Controls that implement ICustomRtl, and tool strips, handle their own children,
                // so recursion stops at them.
                if (!(control is ICustomRtl) && !(control is ToolStrip) && !needIgnore)
                {
                    ConvertChildren(control, recurse, controlsToIgnore);
                }
            }
        }

        /// <summary>
        /// Converts the specified flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        /// <returns></returns>
        public static TextFormatFlags Convert(TextFormatFlags flags)
        {
            // if no horizontal or left set to right; if right set to left
            if ((flags & TextFormatFlags.HorizontalCenter) != TextFormatFlags.HorizontalCenter)
            {
                if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
                {
                    flags &= ~TextFormatFlags.Right;
                    // TextFormatFlags.Default is zero, so ORing it adds nothing, and the Default
                    // test below is always true; a flag set with neither Right nor
                    // HorizontalCenter is what gets switched to Right.
                    flags |= TextFormatFlags.Default;
                }
                else if ((flags & TextFormatFlags.Default) == TextFormatFlags.Default)
                {
                    flags &= ~TextFormatFlags.Default;
                    flags |= TextFormatFlags.Right;
                }
            }

            // take out flags that don't reflectly
            if ((flags & TextFormatFlags.RightToLeft) == TextFormatFlags.RightToLeft)
            {
                // known issue: since we already set textflags right aligned, recalc might give unexpected results
                flags &= ~TextFormatFlags.RightToLeft;
            }
            else
            {
                // The RightToLeft flag is toggled, so calling Convert twice returns the original
                // flags.
                flags |= TextFormatFlags.RightToLeft;
            }


            return flags;
        }

        /// <summary>
        /// Converts the specified padding.
        /// </summary>
        /// <param name="padding">The padding.</param>
        /// <returns></returns>
        public static Padding Convert(Padding padding)
        {
            var size = padding.Left;
            // Only left and right swap: (1,2,3,4) becomes (3,2,1,4).
            return new Padding(padding.Right, padding.Top, size, padding.Bottom);
        }

        /// <summary>
        /// Converts the specified gradient mode.
        /// </summary>
        /// <param name="gradientMode">The gradient mode.</param>
        /// <returns></returns>
        public static LinearGradientMode Convert(LinearGradientMode gradientMode)
        {
            // Only the diagonal modes are swapped; horizontal and vertical gradients look the same
            // when mirrored.
            if (gradientMode == LinearGradientMode.BackwardDiagonal)
            {
                return LinearGradientMode.ForwardDiagonal;
            }
            else if (gradientMode == LinearGradientMode.ForwardDiagonal)
            {
                return LinearGradientMode.BackwardDiagonal;
            }
            return gradientMode;
        }

        /// <summary>
        /// Converts the children.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public static void ConvertChildren(Control parent)
        {
            ConvertChildren(parent, true);
        }

        /// <summary>
        /// Converts the children.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        public static void ConvertChildren(Control parent, bool recurse)
        {
            ConvertChildren(parent, recurse, null);
        }

        /// <summary>
        /// Converts the children controls.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        /// <param name="controlsToIgnore">The controls to ignore.</param>
        public static void ConvertChildren(Control parent, bool recurse, ICollection<Control> controlsToIgnore)
        {
            foreach (var control in parent.Controls)
            {
                Convert((Control)control, recurse, controlsToIgnore);
            }
        }

        /// <summary>
        /// Updates the RTL.
        /// </summary>
        /// <param name="menu">The menu.</param>
        /// <param name="rtl">The RTL.</param>
        public static void UpdateRTL(ToolStrip menu, RightToLeft rtl)
        {
            menu.RightToLeft = rtl;
            // An explicit stack walks every submenu depth-first without recursion.
            var menusWithDropDowns = new Stack<ToolStripMenuItem>();
            foreach (ToolStripItem item in menu.Items)
            {
                if (item is ToolStripMenuItem && (((ToolStripMenuItem)item).HasDropDownItems))
                {
                    menusWithDropDowns.Push((ToolStripMenuItem)item);
                }

                // Shortcut keys are changed only when switching to right-to-left; switching back
                // does not turn ShowShortcutKeys on again.
                if (item is ToolStripMenuItem && rtl == RightToLeft.Yes)
                {
                    ConvertShortcutKeys((ToolStripMenuItem)item);
                }
            }

            while (menusWithDropDowns.Count > 0)
            {
                var childItem = menusWithDropDowns.Pop();
                childItem.DropDownItems.Add(BlankToolStripItem); // need to add so that we can remove properly
                childItem.DropDownItems.Remove(BlankToolStripItem); // refreshes the DropDownItems container, effectively same as .RightToLeft = RightToLeft;

                if (childItem.HasDropDownItems)
                {
                    foreach (ToolStripItem item in childItem.DropDownItems)
                    {
                        if (item is ToolStripMenuItem && ((ToolStripMenuItem)item).HasDropDownItems)
                        {
                            menusWithDropDowns.Push((ToolStripMenuItem)item);
                        }

                        if (item is ToolStripMenuItem && rtl == RightToLeft.Yes)
                        {
                            ConvertShortcutKeys((ToolStripMenuItem)item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the shortcut keys.
        /// </summary>
        /// <param name="item">The item.</param>
        public static void ConvertShortcutKeys(ToolStripMenuItem item)
        {
            // These are bitwise tests, so any shortcut whose key bits overlap the Oemplus or
            // OemMinus bits also matches, not only those two keys.
            if ((item.ShortcutKeys & Keys.Oemplus) == Keys.Oemplus || (item.ShortcutKeys & Keys.OemMinus) == Keys.OemMinus)
            {
                // adjustment for item.RTL not showing the shortcut key properly
                item.ShowShortcutKeys = false;
            }
        }

        #endregion Methods
    }
}
