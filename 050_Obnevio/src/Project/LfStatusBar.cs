using System;
using System.Windows.Forms;
using System.Drawing;

namespace Obnevio.Project
{
    /// <summary>
    /// Represents Obnevio status bar, a custom tool bar.
    /// </summary>
    public class LfStatusBar : LfToolbar
    {
        /// <summary>
        /// Create a instance of LfStatusBar.
        /// </summary>
        public LfStatusBar() : base()
        { 
            
        }

        /// <summary>
        /// Generates a status strip from the give status bar.
        /// </summary>
        /// <param name="statusbar">the given status bar</param>
        /// <returns>a status strip</returns>
        public static StatusStrip GenerateStatusStrip(LfStatusBar statusbar)
        {
            // Builds the strip once from the status bar's items; later icon-size and visibility
            // changes are applied through the handlers attached at the end.
            Obnevio.UI.FlickerFreeStatusStrip statusStrip = new Obnevio.UI.FlickerFreeStatusStrip();
            statusStrip.Stretch = true;
            statusStrip.SizingGrip = false;
            statusStrip.Name = statusbar.Name;
            statusStrip.ShowItemToolTips = true;
            statusStrip.Tag = statusbar;
            // The model and strip point at each other through Tag and UIItem, which the handlers
            // use to find the strip.
            statusbar.UIItem = statusStrip;    // weak link

            statusStrip.ImageList = statusbar.LargeIcon ? BaseProject.LargeImageList : BaseProject.SmallImageList;

            foreach (LfToolbarItem item in statusbar.Items)
            {
                ToolStripItem button;
                // Separators are dropped from the status strip, and items the toolbar cannot
                // generate are skipped.
                if (item.ItemType == LfToolbarItemType.Separator)
                    continue;
                button = LfToolbar.GenerateToolStripItem(item);
                if (button == null)
                    continue;
                // The Tag must hold the LfToolbarItem, as the rank search casts each existing
                // strip item's Tag to read Rank.
                button.Tag = item;

                if (statusbar.LargeIcon)
                    statusStrip.ImageScalingSize = new Size(32, 32);
                else
                    statusStrip.ImageScalingSize = new Size(16, 16);

                item.InterfaceItem = button;    // weak link

                // Drop-down, split-button and progress-bar items get no Click handler, as they do
                // not act as plain buttons.
                if (item.ItemType != LfToolbarItemType.DropDown &&
                    item.ItemType != LfToolbarItemType.SplitButton &&
                    item.ItemType != LfToolbarItemType.ProgressBar)
                    button.Click += new EventHandler(LfToolbar.ToolBarButton_Click);

                LfToolbarStatusItem.UpdateStatusBarItem(item, EventArgs.Empty);

                // skip all items that has lower ranking and insert
                int k = 0;
                // Scans back from the end to the last item with rank not above the new one; equal
                // ranks keep their insertion order. E.g. ranks 1,3,5 with new rank 3 insert at
                // index 2.
                for (k = statusStrip.Items.Count - 1; k >= 0; k--)
                {
                    if ((statusStrip.Items[k].Tag as LfToolbarItem).Rank <= item.Rank)
                        break;
                }
                // No item ranks at or below the new one, so k is -1; it is inserted at the front
                // of the strip.
                if (k == -1)
                {
                    statusStrip.Items.Insert(0, button);
                }
                else
                {
                    statusStrip.Items.Insert(k + 1, button);
                }
                LfToolbar.SubscribeSubItemToToolbarItem(item);
            }

            // These handlers are attached on every call and are static, keeping the strip updated
            // for the life of the status bar.
            statusbar.LargeIconChanged += new EventHandler(statusbar_LargeIconChanged);
            statusbar.VisibleChanged += new EventHandler(statusbar_VisibleChanged);

            return statusStrip;
        }

        /// <summary>
        /// Event handler for VisibleChanged event.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">additional event arguments</param>
        static void statusbar_VisibleChanged(object sender, EventArgs e)
        {
            // Only status bars are subscribed here, so sender is expected to be a toolbar; the
            // cast result is not checked for null.
            LfToolbar tb = sender as LfToolbar;
            ToolStrip it = tb.UIItem;
            if (it != null)
                it.Visible = tb.Visible;
        }

        /// <summary>
        /// Event handler for LargeIconChanged event.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">additional event arguments</param>
        static void statusbar_LargeIconChanged(object sender, EventArgs e)
        {
            LfStatusBar statusBar = sender as LfStatusBar;

            // No strip has been built yet, so there is nothing to update.
            if (statusBar.UIItem != null)
                statusBar.UIItem.SuspendLayout();
            else
                return;

            // Image list and scaling size are switched together under suspended layout so the
            // strip lays out once with consistent 32 or 16 pixel icons.
            statusBar.UIItem.ImageList = statusBar.LargeIcon ? BaseProject.LargeImageList : BaseProject.SmallImageList;    // weak link
            if (statusBar.LargeIcon)
                statusBar.UIItem.ImageScalingSize = new Size(32, 32);
            else
                statusBar.UIItem.ImageScalingSize = new Size(16, 16);
            // Items are marked dirty so their images are refreshed for the new icon size.
            LfToolbar.MarkItemsDirty(statusBar);

            if (statusBar.UIItem != null)
                	statusBar.UIItem.ResumeLayout();
        }

        /// <summary>
        /// Gets/Sets the rank of the status bar.
        /// </summary>
        new private int Rank
        {
            get
            {
                return base.Rank;
            }
            set {
                base.Rank = value;
            }
        }
    }
}
