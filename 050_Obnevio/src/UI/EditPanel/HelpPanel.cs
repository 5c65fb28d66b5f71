using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI.EditPanel
{
    /// <summary>
    /// This class can be used to write help messages.
    /// </summary>
    public class HelpPanel : EditPanelControlBase, IEditPanel, IResizable, IResizableWidth, IResizableHeight, IHeightDependsOnWidth, IComparer<HelpListItem>
    {
        /// <summary>
        /// Vertical spacing between title and text.
        /// </summary>
        private const int titleTextSpacing = 6;
        /// <summary>
        /// Vertical spacing between help items on a panel.
        /// </summary>
        private const int helpItemSpacing = 15;
        private string title;
        private string text;
        private TextFormatFlags flags;
        private Font titleFont;
        private bool isSequential;
        private IContainer components;

        private List<HelpListItem> helpItems = new List<HelpListItem>();

        public HelpPanel()
        {            
            InitializeComponent();

            // A bold copy of the control's Font taken once. It is owned and disposed by this
            // panel.
            titleFont = new Font(Font, FontStyle.Bold);

            // we specify we do not want prefix processing (such as displaying ampersand as underscore)
            // we specify we want the text vertically centered.
            flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
        }

        /// <summary>
        /// Gets the text drawing flags that we use.
        /// </summary>
        private TextFormatFlags Flags
        {
            get
            {
                TextFormatFlags inputflags = flags;
                // flags might change in right to left
                if (RightToLeft == RightToLeft.Yes)
                {
                    // Measuring and drawing both read this property, so right-to-left layout
                    // changes both the same way.
                    inputflags = flags | TextFormatFlags.RightToLeft | TextFormatFlags.Right;
                }
                return inputflags;
            }
        }

        /// <summary>
        /// Adds a help item to the panel.
        /// </summary>
        /// <param name="item">Help item to add.</param>
        public void AddHelpItem(HelpListItem item)
        {
            helpItems.Add(item);
            // The list is re-sorted on every add so OnPaint and GetHeight can walk it in rank
            // order. List.Sort is not stable, so items with equal rank may not keep the order they
            // were added in.
            helpItems.Sort(this);
        }

        /// <summary>
        /// Adds a help item with the given info to the panel.
        /// </summary>
        public void AddHelpItem(string title, string text, string example, string exampleLink, int rank)
        {
            HelpListItem item = new HelpListItem(title, text, example, exampleLink, rank);
            this.AddHelpItem(item);
        }

        /// <summary>
        /// Clears the list of help items.
        /// </summary>
        public void ClearHelpItems()
        {
            this.helpItems.Clear();
        }

        /// <summary>
        /// Used to paint the help panel.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //call base paint
            base.OnPaint(e);

            // Left and right margin; content width is Width minus twice this value.
            int xworking = 3;
            int yworking = 0;
            //draw title if it exists
            if (!string.IsNullOrEmpty(title))
            {
                // Uses the size cached by the last GetHeight call. It is stale or empty if the
                // width changed or GetHeight has not run since the content changed.
                Rectangle rect = new Rectangle(xworking, yworking, this.Width - 2 * xworking, titleSize.Height);
                TextRenderer.DrawText(e.Graphics, this.title, this.titleFont, rect, this.ForeColor, Flags);
                yworking += titleSize.Height;
            }
            //draw text if it exists
            if (!string.IsNullOrEmpty(text))
            {
                if (!string.IsNullOrEmpty(title))
                {
                    yworking += titleTextSpacing;
                }
                Rectangle rect = new Rectangle(xworking, yworking, this.Width - 2 * xworking, textSize.Height);
                TextRenderer.DrawText(e.Graphics, this.text, this.Font, rect, this.ForeColor, Flags);
                yworking += textSize.Height;
            }
            //draw help items            
            for (int i = 0; i < helpItems.Count; i++)
            {
                //add spacing before help item, except first time
                if (!(i == 0 && string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text)))
                {
                    yworking += helpItemSpacing;
                }
                // Draw returns the y just below the item, and the next item starts from there.
                yworking = helpItems[i].Draw(e.Graphics, this.Width - 2 * xworking, xworking, yworking, this.ForeColor, helpItems[i] == this.selectedItem, this.RightToLeft == RightToLeft.Yes);
            }            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            foreach(HelpListItem i in helpItems)
            {
                if(i.HasExampleLink)
                {
                    // While the pointer is over an example link, base.OnMouseMove is skipped, so
                    // MouseMove subscribers are not raised there.
                    if (i.ExampleBounds.Contains(e.Location))
                    {
                        this.Cursor = Cursors.Hand;
                        return;
                    }
                }
            }
            this.Cursor = Cursors.Default;
            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            foreach(HelpListItem i in helpItems)
            {
                if(i.HasExampleLink)
                {
                    if(i.ExampleBounds.Contains(e.Location))
                    {
                        // A click on an example link is handled here and base.OnMouseClick is
                        // skipped.
                        HelpManager.ShowHelpExample(i.ExampleLink);
                        return;
                    }
                }
            }
            base.OnMouseClick(e);
        }

        private HelpListItem selectedItem;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            foreach (HelpListItem i in helpItems)
            {
                if (i.HasExampleLink)
                {
                    if (i.ExampleBounds.Contains(e.Location))
                    {
                        // Marks the pressed link so Draw renders it as selected. Only its bounds
                        // are repainted.
                        selectedItem = i;
                        Invalidate(i.ExampleBounds);
                        return;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (selectedItem != null)
            {
                // Repaints the link that was pressed so it loses the selected look.
                Invalidate(selectedItem.ExampleBounds);
            }
            selectedItem = null;
        }

        Size titleSize;
        Size textSize;

        /// <summary>
        /// Gets the height of the help panel given the proposed width.
        /// </summary>
        /// <param name="proposedWidth">Proposed width to fit the content.</param>
        public int GetHeight(int proposedWidth)
        {
            // Besides returning the height, this caches titleSize and textSize, which OnPaint
            // uses. Example: title 20, text 40 and two items of 30 each give 20 + 6 + 40 + 15 + 30
            // + 15 + 30 = 156.
            int retval = 0;
            //compute title size(single line)
            if (!string.IsNullOrEmpty(title))
            {
                // The measuring width must equal the drawing width in OnPaint (Width - 2 *
                // xworking). With the current constants both are width - 6, e.g. 200 gives 194.
                // Changing titleTextSpacing alone would make them differ.
                titleSize = TextRenderer.MeasureText(title, titleFont, new Size(proposedWidth - titleTextSpacing, int.MaxValue), Flags);
                retval += titleSize.Height;
            }
            //compute text size (multiple lines)
            if (!string.IsNullOrEmpty(text))
            {
                if (!string.IsNullOrEmpty(title))
                {
                    //add spacing between title and text
                    retval += titleTextSpacing;
                }
                textSize = TextRenderer.MeasureText(text, this.Font, new Size(proposedWidth - titleTextSpacing, int.MaxValue), Flags);
                retval += textSize.Height;
            }
            //add height of help items            
            for (int i = 0; i < helpItems.Count; i++)
            {
                //add spacing before help item, except first time
                if (!(i == 0 && string.IsNullOrEmpty(title) && string.IsNullOrEmpty(text)))
                {
                    retval += helpItemSpacing;
                }
                retval += helpItems[i].GetHeight(proposedWidth - titleTextSpacing);                
            }
            return retval;
        }

        #region IEditPanel Members

        /// <summary>
        /// Does nothing, as connection is handled through the HelpManager
        /// </summary>
        public void Save(XmlWriter writer)
        {
        }

        /// <summary>
        /// Does nothing, as connection is handled through the HelpManager
        /// </summary>
        public void Load(XmlReader reader)
        {
        }

        /// <summary>
        /// Gets the implementing class.
        /// </summary>
        public EditPanelControlBase EditControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                // Called only to refresh the cached sizes before repainting; the returned height
                // is discarded.
                GetHeight(this.Width);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the text associated with this component.
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                text = value;
                GetHeight(this.Width);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the border.
        /// </summary>
        public int Border
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// This easiest way to put in help is to place it at the bottom of the page. 
        /// </summary>
        public int Rank
        {
            get
            {
                // Int.MaxValue sorts this panel after any other rank when panels are ordered
                // ascending.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// The title to display in the Help area for this panel.
        /// </summary>
        public virtual string HelpTitle
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The body of the help to display in the Help area for this panel.
        /// </summary>
        public virtual string HelpBody
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The Help Items to display in the Help area for this panel.
        /// </summary>
        public virtual List<HelpListItem> HelpItems
        {
            get
            {
                return new List<HelpListItem>();
            }
        }

        /// <summary>
        /// Indicates whether or not this panel participates in Sequential Mode.
        /// <para>If this value is true, it does not participate in Sequential Mode.</para>
        /// </summary>
        public virtual bool SequentialModeIgnore
        {
            get
            {
                // True means this panel is excluded from sequential mode.
                return true;
            }
        }

        /// <summary>
        /// Gets the category that this comoponent should appear in.
        /// </summary>
        public string Category
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the location of this panel.
        /// </summary>
        public EditPanelLocation EditPanelLocation
        {
            get
            {
                return EditPanelLocation.Properties;
            }
        }

        /// <summary>
        /// Gets the offset of the Edit panel.
        /// </summary>
        public int Offset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets/sets whether this control is in sequential mode.
        /// </summary>
        public bool IsSequential
        {
            get
            {
                return isSequential;
            }
            set
            {
                isSequential = value;
            }
        }

        /// <summary>
        /// Indicates if this is a scrollable panel.
        /// </summary>
        public bool IsScrollablePanel
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Updates the Theme when changed in the editor.
        /// </summary>
        public override void UpdateTheme()
        {
            //do nothing
        }
        /// <summary>
        /// Compare method of help list items.
        /// </summary>
        public int Compare(HelpListItem first, HelpListItem second)
        {
            // Sorts by ascending rank, so lower ranks are drawn higher. Both items must be
            // non-null because both are dereferenced.
            return first.Rank.CompareTo(second.Rank);
        }

        /// <summary>
        /// Always false; setting it has no effect.
        /// </summary>
        public bool SuspendUpdateLayout
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if((titleFont != null) && (!titleFont.IsSystemFont))
            {
                titleFont.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HelpPanel));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "HelpPanel";
            this.ResumeLayout(false);
        }

        #region IResizableWidth Members

        int IResizableWidth.Width
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }

        #endregion

        #region IResizableHeight Members

        int IResizableHeight.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }
        #endregion
    }
}
