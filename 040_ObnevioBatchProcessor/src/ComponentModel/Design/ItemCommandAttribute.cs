using System;
using System.Drawing;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Attribute that specifies an additional command id that pertains to a configuration item's Command Manager.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ItemCommandAttribute : Attribute
    {
        private String commandId;
        private string path;
        /// <summary>
        /// Defaults to 1 and to the item context menu position; the position has no setter, so it
        /// can't be changed.
        /// </summary>
        private int ranking = 1;
        private ActionItemPositions position = ActionItemPositions.ItemContextMenu;
        private String customName;
        private String customIcon;

        /// <summary>
        /// Creates an attribute that defines an action on the design window for a configuration item.
        /// </summary>
        /// <param name="commandId">The command id of the action that is used to define this action in the command manager on the configuration items.</param>
        public ItemCommandAttribute(String commandId)
        {
            this.commandId = commandId;
        }

        /// <summary>
        /// Gets the position of this action.
        /// </summary>
        public ActionItemPositions Position
        {
            get { return this.position; }
        }

        /// <summary>
        /// Gets the command id.
        /// </summary>
        public String CommandId
        {
            get { return this.commandId; }
        }

        /// <summary>
        /// Gets or sets how this item should be ranked when in the same menu as other items.
        /// </summary>
        public int Ranking
        {
            get { return ranking; }
            set { ranking = value; }
        }

        /// <summary>
        /// Returns whether a custom path has been defined.
        /// </summary>
        public bool HasCustomPath
        {
            get { return !String.IsNullOrEmpty(this.path); }
        }

        /// <summary>
        /// Returns whether a custom icon has been defined.
        /// </summary>
        public bool HasCustomIcon
        {
            get { return !String.IsNullOrEmpty(this.customIcon); }
        }

        /// <summary>
        /// Returns whether a custom name has been defined.
        /// </summary>
        public bool HasCustomName
        {
            get { return !String.IsNullOrEmpty(this.customName); }
        }

        /// <summary>
        /// Gets or sets a path. Client-side only.
        /// This name will only be used in the Designer
        /// </summary>
        public string Path
        {
            // Path and Name pass through GetString, so a subclass can map a resource id to text;
            // the base returns the value unchanged.
            get { return GetString(this.path); }
            set { this.path = value; }
        }

        /// <summary>
        /// Gets or sets an icon id (or resource string id) to the custom name, client side only.
        /// </summary>
        public String IconId
        {
            get { return this.customIcon; }
            set { this.customIcon = value; }
        }

        /// <summary>
        /// Gets or sets a custom name (or resource string id) to the custom name, client side only.
        /// </summary>
        public String Name
        {
            get { return GetString(this.customName); }
            set { this.customName = value; }
        }

        /// <summary>
        /// Gets a custom icon, client side only.
        /// </summary>
        public Icon CustomIcon
        {
            // The base class never supplies an icon; a subclass must override GetIcon to resolve
            // IconId.
            get { return GetIcon(this.customIcon); }
        }

        /// <summary>
        /// Overridable lookup of a resource id; the base implementation returns the input, null
        /// included.
        /// </summary>
        protected virtual string GetString(string resourceId)
        {
            return resourceId;
        }

        protected virtual Icon GetIcon(string resourceId)
        {
            return null;
        }
    }
}
