using System;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Each constructor starts the item visible with children shown unless told otherwise, and none
    /// of them sets the admin flag.
    /// </summary>
    public class BPItemAttribute : Attribute
    {
        bool visible;
        bool showChildren;
        bool adminItem;

        public BPItemAttribute()
        {
            this.visible = true;
            this.showChildren = true;
            this.adminItem = false;
        }
        public BPItemAttribute(bool visible)
        {
            this.visible = visible;
            this.showChildren = true;
            this.adminItem = false;
        }
        public BPItemAttribute(bool visible, bool showChildren)
        {
            this.visible = visible;
            this.showChildren = showChildren;
            this.adminItem = false;
        }
        public bool Visible { get => this.visible; }
        public bool ShowChildren { get => this.showChildren; }
        /// <summary>
        /// AdminItem is the only property with a setter, so it is set as a named argument, e.g.
        /// [BPItem(false, AdminItem = true)] gives hidden, children shown, admin.
        /// </summary>
        public bool AdminItem { get => this.adminItem; set => this.adminItem = value; }
    }
}
