using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.UI
{
    /// <summary>
    /// A simplified context menu with the following enhancements:
    /// -without ShowCheckMargin
    /// -without ShowImageMargin
    /// </summary>
    public class RtlContextMenu : ContextMenuStrip
    {
        #region Fields (3)

        /// <summary>
        /// Held weakly so that the menu never keeps the object it was opened for alive; once that
        /// object is collected, Context reads as null.
        /// </summary>
        private WeakReference context;
        private bool replacingMnemonics;
        private bool useMnemonics = true;

        #endregion Fields


        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="RtlContextMenu"/> class.
        /// </summary>
        public RtlContextMenu()
            : base()
        {
            // Both margins are turned off on the top level; OnItemAdded copies these settings to
            // submenus that already have items when they are added.
            this.ShowCheckMargin = false;
            this.ShowImageMargin = false;
            // DefaultRenderer is read once, at construction, so changing it later affects only
            // menus created afterwards.
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtlContextMenu"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public RtlContextMenu(IContainer container)
            : base(container)
        {
            this.ShowCheckMargin = false;
            this.ShowImageMargin = false;
            if (DefaultRenderer != null)
            {
                Renderer = DefaultRenderer;
            }
        }

        #endregion Constructors


        #region Properties (3)

        /// <summary>
        /// Gets or sets the default renderer.
        /// </summary>
        /// <value>The default renderer.</value>
        public static ToolStripRenderer DefaultRenderer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object Context
        {
            get
            {
                if (context != null && context.IsAlive)
                {
                    return context.Target;
                }
                return null;
            }
            set
            {
                // Setting null drops the reference outright instead of wrapping null, so the
                // getter's null check covers both cases.
                if(value != null)
                    context = new WeakReference(value);
                else
                    context = null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use mnemonics].
        /// </summary>
        /// <value><c>true</c> if [use mnemonics]; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool UseMnemonics
        {
            get
            {
                return useMnemonics;
            }
            set
            {
                // Only a real change walks the tree; doing it again with the same value would add
                // a second TextChanged handler to every item.
                if (useMnemonics != value)
                {
                    useMnemonics = value;

                    foreach (ToolStripItem item in Items)
                    {
                        // Every item is rewritten to doubled ampersands even when mnemonics are
                        // being turned back on, so turning them on does not bring back the
                        // single-ampersand access keys.
                        ReplaceMnemonics(item, true);
                        // Handlers are attached when mnemonics are turned off and removed when
                        // they are turned on, so later text edits are escaped only while mnemonics
                        // are off.
                        SubscribeItem(item, !useMnemonics);
                    }
                }
            }
        }

        #endregion Properties


        #region Methods (8)

        // Public Methods (1) 

        /// <summary>
        /// Shows the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        public void Show(Control control)
        {
            // In right-to-left mode the menu is anchored at the control's right edge, so it opens
            // below the control, aligned with the side where reading begins.
            var x = (control.RightToLeft == RightToLeft.Yes) ? control.Width : 0;
            Show(control, new Point(x, control.Height));
        }

        // Protected Methods (4) 

        /// <summary>
        /// Raises the <see cref="E:ItemAdded"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);

            if (e.Item is ToolStripMenuItem)
            {
                var item = (ToolStripMenuItem)e.Item;
                // A submenu with no items yet keeps its own margin settings; this copy only
                // happens at add time.
                if (item.HasDropDownItems)
                {
                    ((ToolStripDropDownMenu)item.DropDown).ShowCheckMargin = ShowCheckMargin;
                    ((ToolStripDropDownMenu)item.DropDown).ShowImageMargin = ShowImageMargin;
                }

                if (!UseMnemonics)
                {
                    ReplaceMnemonics(e.Item, true);
                    SubscribeItem(e.Item, true);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ItemRemoved"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
        protected override void OnItemRemoved(ToolStripItemEventArgs e)
        {
            base.OnItemRemoved(e);
            // Handlers are removed even if none were attached; removing a delegate that was never
            // added has no effect.
            SubscribeItem(e.Item, false);
        }

        /// <summary>
        /// Replaces the mnemonics.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="recurse">if set to <c>true</c> [recurse].</param>
        protected virtual void ReplaceMnemonics(ToolStripItem item, bool recurse = false)
        {
            // The flag stops Item_TextChanged from re-entering while this method is itself
            // changing Text.
            replacingMnemonics = true;

            // replace & with &&
            if (item.Text.Contains("&"))
            {
                // The text is first collapsed and then doubled, so running this twice gives the
                // same result: "A&&B" and "A&B" both become "A&&B".
                var tempString = item.Text.Replace("&&", "&");
                item.Text = tempString.Replace("&", "&&");
            }

            // Only menu items have children; other items such as separators are rewritten alone.
            if (recurse && item is ToolStripMenuItem)
            {
                foreach (ToolStripItem childItem in ((ToolStripMenuItem)item).DropDownItems)
                {
                    ReplaceMnemonics(childItem, recurse);
                }
            }

            replacingMnemonics = false;
        }

        /// <summary>
        /// Subscribes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="subscribe">if set to <c>true</c> [subscribe].</param>
        protected virtual void SubscribeItem(ToolStripItem item, bool subscribe = true)
        {
            // Subscribing the same item twice adds the handler twice, so callers must pair each
            // subscribe with one unsubscribe.
            if (subscribe)
            {
                item.TextChanged += Item_TextChanged;
            }
            else
            {
                item.TextChanged -= Item_TextChanged;
            }

            // how this is done depends on if it is a dropdown
            if (item is ToolStripMenuItem)
            {
                // The drop-down's ItemAdded and ItemRemoved handlers let items added later to a
                // submenu be escaped and tracked too.
                if (subscribe)
                {
                    ((ToolStripMenuItem)item).DropDown.ItemAdded += DropDown_ItemAdded;
                    ((ToolStripMenuItem)item).DropDown.ItemRemoved += DropDown_ItemRemoved;
                }
                else
                {
                    ((ToolStripMenuItem)item).DropDown.ItemAdded -= DropDown_ItemAdded;
                    ((ToolStripMenuItem)item).DropDown.ItemRemoved -= DropDown_ItemRemoved;
                }

                foreach (ToolStripItem childItem in ((ToolStripMenuItem)item).DropDownItems)
                {
                    SubscribeItem(childItem, subscribe);
                }
            }
        }

        // Private Methods (3) 

        /// <summary>
        /// Handles the ItemRemoved event of the DropDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
        void DropDown_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            SubscribeItem(e.Item, false);
        }

        /// <summary>
        /// Handles the ItemAdded event of the DropDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ToolStripItemEventArgs"/> instance containing the event data.</param>
        void DropDown_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Items added to a submenu are always escaped and subscribed, without checking
            // UseMnemonics.
            ReplaceMnemonics(e.Item, true);
            SubscribeItem(e.Item);
        }

        /// <summary>
        /// Handles the TextChanged event of the Item control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Item_TextChanged(object sender, EventArgs e)
        {
            // Item_TextChanged is also raised by the assignment inside ReplaceMnemonics; the flag
            // prevents that from recursing.
            if (!UseMnemonics && !replacingMnemonics)
            {
                ReplaceMnemonics((ToolStripItem)sender);
            }
        }

        #endregion Methods
    }
}
