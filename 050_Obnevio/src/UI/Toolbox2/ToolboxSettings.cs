using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Class used to group the user setting for a ToolboxTab. This class 
    /// can be used to perform databinding for these properties.
    /// </summary>
    public class ToolboxSettings : IToolboxSettings
    {
        /// <summary>
        /// Some setters push changes into this toolbox by sorting, repainting or relayout, while
        /// others only store a value the toolbox reads later.
        /// </summary>
        private Toolbox toolbox;
        private bool automaticItemSorting;
        private bool automaticCategorySorting;        
        private bool singleClickCollapsesCategories;
        private bool showItemsAsLinks;
        private bool disableToolTips;
        /// <summary>
        /// Fields without an explicit value start at the C# default: false, and 0.
        /// </summary>
        private Color dropIndicatorColor = Color.Black;

        private bool cacheData = true;   // default value
        private bool showDropIndicator = true;  // default value
        private bool allowCategoriesToCollapse = true;  // default value
        private LinkBehavior linkBehavior = LinkBehavior.HoverUnderline;
        private ToolboxTabHandling tabHandling = ToolboxTabHandling.NoWrapping;
        private string emptyCategoryMessage = string.Empty;
        private int toolTipDelay = 500;   // default value
        private bool useToolTipTitle = true;  // default value

        /// <summary>
        /// Creates a new ToolboxSettings object.
        /// </summary>
        /// <param name="toolbox">The toolbox that is associated with this object.</param>
        public ToolboxSettings(Toolbox toolbox)
        {
            this.toolbox = toolbox;            
        }               

        /// <summary>
        /// Gets or sets whether drag drop is allowed by this ToolboxTab.
        /// </summary>
        public bool AllowDragDrop
        {
            // There is no backing field, so this always reflects and writes toolbox.AllowDrop
            // directly.
            get { return toolbox.AllowDrop; }
            set { toolbox.AllowDrop = value; }
        }        

        /// <summary>
        /// Gets or sets whether the drop indicator should be shown when performing drag and drop operations.
        /// </summary>
        public bool ShowDropIndicator
        {
            get { return showDropIndicator; }
            set { showDropIndicator = value; }
        }

        /// <summary>
        /// Gets or sets the color of the drop indicator.
        /// </summary>
        public Color DropIndicatorColor
        {
            get { return dropIndicatorColor; }
            set { dropIndicatorColor = value; }
        }

        /// <summary>
        /// Gets or sets whether the toolbox is allowed to cache data.
        /// </summary>
        public bool CacheData
        {
            get { return cacheData; }
            set { cacheData = value; }
        }
        
        /// <summary>
        /// Gets or sets whether the items within the category are to be automatically sorted.
        /// </summary>
        public bool AutomaticItemSorting
        {
            get { return automaticItemSorting; }
            set
            {
                // Sorting runs only when the value switches on. Switching off keeps the current
                // order, and setting the same value does not sort again.
                if (automaticItemSorting != value)
                {
                    automaticItemSorting = value;

                    if (automaticItemSorting)
                    {
                        // The foreach casts each IToolboxCategory to ToolboxCategory and throws
                        // InvalidCastException for any other implementation.
                        foreach (ToolboxCategory category in toolbox.Categories)
                        {
                            toolbox.SortItems(category);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the categories are to be automatically sorted.
        /// </summary>
        public bool AutomaticCategorySorting
        {
            get { return automaticCategorySorting; }
            set
            {
                if (automaticCategorySorting != value)
                {
                    automaticCategorySorting = value;

                    if (automaticCategorySorting)
                    {
                        toolbox.SortCategories();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the categories may collapse.
        /// </summary>
        public bool AllowCategoriesToCollapse
        {
            get { return allowCategoriesToCollapse; }
            set { this.allowCategoriesToCollapse = value; }
        }
        
        /// <summary>
        /// Gets or sets whether the category treat singles click as a double click, and collapse/expand
        /// in response to a single click inside itself.
        /// </summary>
        public bool SingleClickCollapsesCategories
        {
            get { return singleClickCollapsesCategories; }
            set { singleClickCollapsesCategories = value; }
        }

        /// <summary>
        /// Gets or sets whether the toolbox items should be displayed as LinkLables.
        /// </summary>
        public bool ShowItemsAsLinks
        {
            get { return showItemsAsLinks; }
            set
            {
                if (showItemsAsLinks != value)
                {
                    showItemsAsLinks = value;
                    toolbox.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the link behavior of the items. The default is LinkBehaivor.HoverUnderline.
        /// In this implementation, it is not allowed to set the value to LinkBehavior.SystemDefault.
        /// </summary>
        public LinkBehavior LinkBehavior
        {
            set
            {
                // The throw happens before the field changes, so the previous behavior stays in
                // effect.
                if (value == LinkBehavior.SystemDefault)
                {
                    throw new NotSupportedException();
                }

                // A repaint happens only on a real change, and the same applies to
                // ShowItemsAsLinks.
                if (linkBehavior != value)
                {
                    linkBehavior = value;
                    toolbox.Invalidate();
                }
            }
            get
            {
                return linkBehavior;
            }
        }

        /// <summary>
        /// Gets or sets whether the tooltip should be disabled for all toolbox items.
        /// </summary>
        public bool DisableToolTips
        {
            get { return disableToolTips; }
            set
            {
                if (disableToolTips != value)
                {
                    disableToolTips = value;
                    
                    // Turning tooltips off also stops a pending timer. Turning them on needs no
                    // action.
                    if (disableToolTips)
                    {                        
                        toolbox.StopToolTipTimer();
                    }
                }
            }
        }

        /// <summary> 
        /// Gets or sets the navigation behavior of the toolbox. The default is NoWrapping.
        /// </summary>
        public ToolboxTabHandling TabHandling
        {
            get
            {
                return tabHandling;
            }
            set
            {
                // This only stores the value, with no repaint or layout update.
                tabHandling = value;
            }
        }

        /// <summary>
        /// Gets or sets the message that should be displayed when a category is empty.
        /// </summary>
        public string EmptyCategoryMessage
        {
            set
            {
                // Null differs from string.Empty here, so setting null triggers a layout update
                // and the getter then returns null.
                if (emptyCategoryMessage != value)
                {
                    emptyCategoryMessage = value;
                    // This calls a layout update rather than only a repaint.
                    toolbox.UpdateLayout();
                }
            }
            get
            {
                return emptyCategoryMessage;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip delay, in milliseconds. The default is 500 milliseconds.
        /// </summary>
        public int ToolTipDelay
        {
            get { return toolTipDelay; }
            set
            {
                // There is no range check and no change check. Any int, including a negative one,
                // is stored and pushed on every set.
                toolTipDelay = value;
                toolbox.UpdateToolTipDelay();
            }
        }

        /// <summary>
        /// Gets or set whether the CategoryTitle should be used as the ToolTip's title.
        /// </summary>
        public bool UseToolTipTitle
        {
            get { return useToolTipTitle; }
            set { useToolTipTitle = value; }
        }
    }
}
