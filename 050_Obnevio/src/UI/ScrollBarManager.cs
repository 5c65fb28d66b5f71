namespace Obnevio.UI
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Obnevio.Project;

	/// <summary>
	/// Manages a scrollable view of the contents of a control
	/// </summary>
	[Obsolete()]
	public class ScrollBarManager
	{
		#region Private Variables

		// The scrollbars and the square between them
		private HScrollBar hscroll;
		private VScrollBar vscroll;
		private Label corner;

		// The visible area and the larger area that is scrolled within it
		private Control viewArea;
		private Control scrollArea;

		// Divisors used to calculate the SmallChange and SmallIncrement of the scrollbars
		private int smallIncrementDivisor;
		private int wheelIncrementDivisor;

		// Flag to specify if the WheelIncrement is set to the default calculated value
		private bool useDefaultWheelIncrement;
		// Increment used when scrolling with the mouse wheel
		private int wheelIncrement;

		// Flag used to keep track of wether or not the form is being resized
		// When the form is being resized, the mouse wheel does not work well 
		//  because the sizes of the controls is changing a lot.
		// This flag can be used to notify other classes that the mouse wheel is dysfunctional and to rely on dragging 
		//  the thumbs of the scrollbars.
		private bool beingResized;

		// Reference to the form the view area is a part of
		private Form form;

		// The value used by the scrollbars to determine if they should automatically scroll the contents so they appear
		//  to start out in the center when they show up.
		private bool defaultScrollToCenter;

		// Whether or not pressing the arrow keys cause scrolling
		private ScrollUsingArrowKeys useArrowKeysToScroll;
		#endregion

		#region Public Variables
		/// <summary>
		/// Get or set the view in the ScrollBarManager
		/// That the scrollbars are relative to
		/// </summary>
		public Control ViewArea
		{
			get
			{
				return this.viewArea;
			}
			set
			{
				// The bars and handlers move from the old ViewArea to the new one. Setting null
				// detaches them without attaching anything.
				if (this.viewArea != value)
				{
					// Remove the event handlers and controls from the old ViewArea
					// if it exists
					if (this.viewArea != null)
					{
						this.viewArea.Controls.Remove(this.hscroll);
						this.viewArea.Controls.Remove(this.vscroll);
						this.viewArea.Controls.Remove(this.corner);
						this.viewArea.Resize -= new EventHandler(this.viewArea_Resize);
						this.viewArea.LocationChanged -= new EventHandler(this.viewArea_LocationChanged);
						this.viewArea.MouseWheel -= new MouseEventHandler(Scroll_MouseWheel);
						this.viewArea.Disposed -= new EventHandler(this.viewArea_Disposed);
					}
					
					this.viewArea = value;
					
					// Set up the new ViewArea if it is not null
					if (this.viewArea != null)
					{
						this.viewArea.Controls.Add(this.hscroll);
						this.viewArea.Controls.Add(this.vscroll);
						this.viewArea.Controls.Add(this.corner);
						this.viewArea.Resize += new EventHandler(this.viewArea_Resize);
						this.viewArea.LocationChanged += new EventHandler(this.viewArea_LocationChanged);
						this.viewArea.MouseWheel += new MouseEventHandler(Scroll_MouseWheel);
						this.viewArea.Disposed += new EventHandler(this.viewArea_Disposed);
						Obnevio.Project.BaseProject.CommandManager.PreProcessCommand -= new ProcessCommandHandler(this.CommandManager_PreProcessCommand);
						Obnevio.Project.BaseProject.CommandManager.PreProcessCommand += new ProcessCommandHandler(this.CommandManager_PreProcessCommand);
					}
				}
			}
		}

		/// <summary>
		/// Get or set the area that needs to have the scrollbar
		/// </summary>
		public Control ScrollArea
		{
			get
			{
				return this.scrollArea;
			}
			set
			{
				if (this.scrollArea != value)
				{
					// Remove the event handlers from the old ScrollArea
					// if it exists
					if (this.scrollArea != null)
					{
						this.scrollArea.Resize -= new EventHandler(this.scrollArea_Resize);
						this.scrollArea.MouseWheel -= new MouseEventHandler(Scroll_MouseWheel);
					}
					
					this.scrollArea = value;
					
					// Set up the handlers for the new ScrollArea if not null
					if (this.scrollArea != null)
					{
						this.scrollArea.Resize += new EventHandler(this.scrollArea_Resize);
						this.scrollArea.MouseWheel += new MouseEventHandler(Scroll_MouseWheel);
					}
				}
			}
		}
		/// <summary>
		/// The horzizontal scrollbar
		/// </summary>
		public HScrollBar HScrollBar
		{
			get
			{
				return this.hscroll;
			}
		}
		/// <summary>
		/// The vertical scroll bar
		/// </summary>
		public VScrollBar VScrollBar
		{
			get
			{
				return this.vscroll;
			}
		}
		/// <summary>
		/// Small square by the corner between the horizontal and vertical scrollbar
		/// </summary>
		public Label Corner
		{
			get
			{
				return this.corner;
			}
		}
		/// <summary>
		/// Get or set the amount scrolled by the mouse wheel
		/// </summary>
		public int WheelIncrement
		{
			get
			{
				return this.wheelIncrement;
			}
			set
			{
				this.wheelIncrement = value;
				// Setting a value stops UpdateScrollbars from recalculating the step from the view
				// height.
				this.useDefaultWheelIncrement = false;
			}
		}
		/// <summary>
		/// Get or set the value to divide the ViewArea range of the vertical 
		/// scrollbar by to calculate the WheelIncrement
		/// </summary>
		public int WheelIncrementDivisor
		{
			get
			{
				return this.wheelIncrementDivisor;
			}
			set
			{
				this.wheelIncrementDivisor = value;
			}
		}
		/// <summary>
		/// Get or set the value to divide the ViewArea range of the vertical 
		/// scrollbar or horzizontal scrollbar by to calculate the Small
		/// Change and Small Increment values
		/// </summary>
		public int SmallIncrementDivisor
		{
			get
			{
				return this.smallIncrementDivisor;
			}
			set
			{
				this.smallIncrementDivisor = value;
			}
		}
		/// <summary>
		/// Set whether or not by default the scrollbar should scroll an offset
		/// to make the text start at the middle of the view when scrolling.
		/// </summary>
		public bool DefaultScrollToCenter
		{
			get
			{
				return this.defaultScrollToCenter;
			}
			set
			{
				this.defaultScrollToCenter = value;
			}
		}
		/// <summary>
		/// Get or set whether or not pressing the arrow keys cause scrolling
		/// </summary>
		public ScrollUsingArrowKeys UseArrowKeysToScroll
		{
			get
			{
				return this.useArrowKeysToScroll;
			}
			set
			{
				this.useArrowKeysToScroll = value;
			}
		}
		/// <summary>
		/// Set whether controls accept drag and drop events
		/// </summary>
		public bool AllowDrop
		{
			get
			{
				return corner.AllowDrop;
			}
			set
			{
				corner.AllowDrop = value;
				hscroll.AllowDrop = value;
				vscroll.AllowDrop = value;
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Raised when an object is dragged over a scrollbar or the corner
		/// </summary>
		public event DragEventHandler DragOver;

		#endregion

		#region Constructor / Destructor
		/// <summary>
		/// Default constructor for ScrollBarManager.
		/// </summary>
		public ScrollBarManager() : this(null, null, true, true)
		{
		}

		/// <summary>
		/// Constructor for the ScrollBarManager class.
		/// </summary>
		/// <param name="viewArea">The Control whose contents are viewed through a smaller, ViewArea</param>
		/// <param name="scrollArea">The Control outside of a ViewArea that is larger than the ViewArea</param>
		public ScrollBarManager(Control viewArea, Control scrollArea)
			: this(viewArea, scrollArea, true, true)
		{
		}

		private int DefaultSmallIncrementDivisor = 10;
		private int DefaultWheelIncrementDivisor = 30;
		/// <summary>
		/// Constructor for the ScrollBarManager class.
		/// </summary>
		/// <param name="viewArea">The Control whose contents are viewed through a 
		/// smaller, ViewArea</param>
		/// <param name="scrollArea">The Control outside of a ViewArea that is 
		/// larger than the ViewArea</param>
		/// <param name="hasHorzScrollBar">Set whether the scrollbar has a 
		/// horzizontal scroll bar</param>
		/// <param name="hasVertScrollBar">Set whether the scrollbar has a vertical
		/// scroll bar</param>
		public ScrollBarManager(Control viewArea, Control scrollArea, bool hasHorzScrollBar, bool hasVertScrollBar)
        {
            // Fields are assigned directly rather than through ViewArea and ScrollArea because the
            // bars don't exist yet. The setters would add them before they were created, so the
            // bars are added further down once they are built.
            this.viewArea = viewArea;
            this.scrollArea = scrollArea;

            this.smallIncrementDivisor = this.DefaultSmallIncrementDivisor;
            this.wheelIncrementDivisor = this.DefaultWheelIncrementDivisor;

            // -1 marks "not computed yet". UpdateScrollbars replaces it with vscroll.LargeChange /
            // wheelIncrementDivisor while useDefaultWheelIncrement is true.
            this.wheelIncrement = -1;
            this.useDefaultWheelIncrement = true;
            this.defaultScrollToCenter = true;

            this.form = null;

            this.UseArrowKeysToScroll = ScrollUsingArrowKeys.Default;

            // The event is static, so every instance sees every command.
            // CommandManager_PreProcessCommand filters to controls inside ViewArea.
            Obnevio.Project.BaseProject.CommandManager.PreProcessCommand += new ProcessCommandHandler(this.CommandManager_PreProcessCommand);
            
            if (hasHorzScrollBar)
            {
                this.hscroll = new HScrollBar();
                // Bars never take focus by tab. A click that focuses one is handed back to the
                // content by Scroll_GotFocus, unless UseArrowKeysToScroll is Default.
                this.hscroll.TabStop = false;
                this.hscroll.GotFocus += new EventHandler(this.Scroll_GotFocus);
                this.hscroll.Scroll += new ScrollEventHandler(this.ScrollBar_Scroll);
                this.hscroll.DragOver += new DragEventHandler(this.ScrollBar_DragOver);
            }
                
            if (hasVertScrollBar)
            {
                this.vscroll = new VScrollBar();
                this.vscroll.TabStop = false;
                this.vscroll.GotFocus += new EventHandler(this.Scroll_GotFocus);
                this.vscroll.Scroll += new ScrollEventHandler(this.ScrollBar_Scroll);
                this.vscroll.DragOver += new DragEventHandler(this.ScrollBar_DragOver);
            }
                
            if (hasHorzScrollBar && hasVertScrollBar)
            {
                // The corner exists only when both bars do. It fills the square left between them
                // at the bottom right.
                this.corner = new Label();
                this.corner.BackColor = SystemColors.Control;
                this.corner.DragOver += new DragEventHandler(this.ScrollBar_DragOver);
            }
            
            // Add the event handlers
            if (viewArea != null)
            {
                viewArea.Controls.Add(this.hscroll);
                viewArea.Controls.Add(this.vscroll);
                viewArea.Controls.Add(this.corner);
                viewArea.Resize += new EventHandler(this.viewArea_Resize);
                viewArea.LocationChanged += new EventHandler(this.viewArea_LocationChanged);
                viewArea.MouseWheel += new MouseEventHandler(this.Scroll_MouseWheel);
                viewArea.Disposed += new EventHandler(this.viewArea_Disposed);
            }

            if (scrollArea != null)
            {
                scrollArea.Resize += new EventHandler(this.scrollArea_Resize);
                scrollArea.MouseWheel += new MouseEventHandler(this.Scroll_MouseWheel);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the size and position of the scrollbars
        /// </summary>
        /// <remarks>
        /// Should be called whenever the ViewArea or ScrollArea is moved or resized
        /// </remarks>
        public void UpdateScrollbars()
		{
            if (this.viewArea != null && this.scrollArea != null && this.viewArea.Height >= 0 && this.viewArea.Width >= 0 && this.scrollArea.Height >= 0 && this.scrollArea.Width >= 0)
            {
                if (this.form == null)
                {
                    // The form is retrieved like this in case the ViewArea was set
                    // before it was added to a form
                    this.form = this.viewArea.FindForm();
                    if (this.form != null)
                    {
                        // The form is looked up only until it is found, so these handlers are
                        // attached at most once per instance.
                        form.ResizeBegin += new EventHandler(this.Form_ResizeBegin);
                        form.ResizeEnd += new EventHandler(this.Form_ResizeEnd);
                    }
                }

                if (this.hscroll != null)			
                {
                    // A zero Maximum would make sizeRatio below a division by zero. In that case
                    // only the ranges are set and no position is kept.
                    if (this.hscroll.Maximum != 0)
                    {						
                        int scrollAmt = 0;
                        // When the scrollbar first appears or disappears, default to scroll the
                        // ScrollArea such that the content starts out in the center of the ViewArea
                        if (this.hscroll.Visible == false && this.scrollArea.Width > this.viewArea.Width)
                        {
                            if (this.defaultScrollToCenter == true)
                            {
                                // Centres the content. Subtracting the current offset makes the
                                // relative Scroll land there, assuming Value equals -Location.X.
                                // Width 1000, view 400, X 0 gives (600 + 1) / 2 = 300; with X at
                                // -100 it gives 200.
                                scrollAmt = (this.scrollArea.Width - this.viewArea.Width + 1) / 2 - -this.scrollArea.Location.X;
                            }
                            else
                            {
                                // Location.X is zero or negative. Added to a Value equal to
                                // -Location.X, it brings the bar back to 0, the start.
                                scrollAmt = this.scrollArea.Location.X;
                            }
                            // Must be made visible before Scroll is called below, because Scroll
                            // does nothing on a hidden bar.
                            this.hscroll.Visible = true;
                        }
                        else
                        {
                            // Maintain the position in the file
                            float sizeRatio = (float)this.scrollArea.Width / (float)this.hscroll.Maximum;
                            int viewSize = (int)((float)this.viewArea.Width / sizeRatio);
                            // The old Maximum is the old content width, so sizeRatio is new width
                            // / old width. With old 1000, new 2000, X -300 and view 400: viewSize
                            // 200, then 600 + (int)(2 * 100) - 300 = 500 is added to Value. The
                            // (viewArea.Width - viewSize) / 2 part is integer division.
                            scrollAmt = 
                                (int)(sizeRatio * -this.scrollArea.Location.X) 
                                + (int)(sizeRatio * ((this.viewArea.Width - viewSize) / 2)) - 
                                -this.scrollArea.Location.X;
                        }

                        // The range is updated before Scroll so its clamping uses the new size,
                        // not the old one.
                        this.hscroll.Maximum = this.scrollArea.Width;
                        this.hscroll.LargeChange = this.viewArea.Width;
                        // With a 400 pixel view and the default divisor of 10 this gives 40. A
                        // SmallIncrementDivisor of 0 throws DivideByZeroException here.
                        this.hscroll.SmallChange = this.hscroll.LargeChange / this.smallIncrementDivisor;
                        this.Scroll(scrollAmt, ScrollOrientation.HorizontalScroll);
                    }
                    else
                    {
                        this.hscroll.Maximum = this.scrollArea.Width;
                        this.hscroll.LargeChange = this.viewArea.Width;
                        this.hscroll.SmallChange = this.hscroll.LargeChange / this.smallIncrementDivisor;
                    }
                }
                                
                if (this.vscroll != null)
                {
                    if (this.vscroll.Maximum != 0)
                    {
                        // Maintain the position in the file
                        int scrollAmt = 0;
                        // When the scrollbar first appears or disappears, default to scroll the
                        // ScrollArea such that the content starts out in the center of the ViewArea
                        if (vscroll.Visible == false && this.scrollArea.Height > this.viewArea.Height)
                        {
                            if (this.defaultScrollToCenter == true)
                            {
                                scrollAmt = (this.scrollArea.Height - this.viewArea.Height + 1) / 2 - -this.scrollArea.Location.Y;
                            }
                            else
                            {
                                scrollAmt = this.scrollArea.Location.Y;
                            }
                            vscroll.Visible = true;
                        }
                        else
                        {
                            // Same position keeping as the horizontal branch, using heights and
                            // the old vscroll.Maximum.
                            float sizeRatio = (float)this.scrollArea.Height / (float)this.vscroll.Maximum;
                            int viewSize = (int)((float)this.viewArea.Height / sizeRatio);
                            scrollAmt = 
                                (int)(sizeRatio * -this.scrollArea.Location.Y) 
                                + (int)(sizeRatio * ((this.viewArea.Height - viewSize) / 2)) - 
                                -this.scrollArea.Location.Y;
                        }

                        this.vscroll.Maximum = this.scrollArea.Height;
                        this.vscroll.LargeChange = this.viewArea.Height;
                        this.vscroll.SmallChange = this.vscroll.LargeChange / this.smallIncrementDivisor;
                        this.Scroll(scrollAmt, ScrollOrientation.VerticalScroll);

                        if (this.useDefaultWheelIncrement == true && this.vscroll != null)
                        {
                            // The default wheel step follows the view height. A 600 pixel view
                            // with the default divisor of 30 gives 20. A value set through
                            // WheelIncrement is left alone.
                            this.wheelIncrement = this.vscroll.LargeChange / this.wheelIncrementDivisor;
                        }
                    }
                    else
                    {
                        this.vscroll.Maximum = this.scrollArea.Height;
                        this.vscroll.LargeChange = this.viewArea.Height;
                        this.vscroll.SmallChange = this.vscroll.LargeChange / this.smallIncrementDivisor;

                        if (this.useDefaultWheelIncrement == true && this.vscroll != null)
                        {
                            this.wheelIncrement = this.vscroll.LargeChange / this.wheelIncrementDivisor;
                        }
                    }
                }

                // Prevent the last page from scrolling out of view
                if (this.vscroll != null && this.vscroll.Value > this.vscroll.Maximum - this.vscroll.LargeChange + 1)
                {
                    int over = 0;
                    // This is how far Value exceeds the highest value the bar can reach, Maximum -
                    // LargeChange + 1. With Maximum 1000, LargeChange 400 and Value 700, the limit
                    // is 601 and over is 99. Value becomes 601 and Location.Y moves from -700 to
                    // -601.
                    over = this.vscroll.Value - this.vscroll.Maximum + this.vscroll.LargeChange - 1;
                    this.vscroll.Value -= over;
                    this.scrollArea.Location = new Point(this.scrollArea.Location.X, this.scrollArea.Location.Y + over);
                }
                if (this.hscroll != null && this.hscroll.Value > this.hscroll.Maximum - this.hscroll.LargeChange + 1)
                {
                    int over = 0;
                    over = this.hscroll.Value - this.hscroll.Maximum + this.hscroll.LargeChange - 1;
                    this.hscroll.Value -= over;
                    this.scrollArea.Location = new Point(this.scrollArea.Location.X + over, this.scrollArea.Location.Y);
                }

                // Update the scrollbars and scroll area
                if (this.beingResized == false)
                {
                    if (this.hscroll != null)
                    {
                        this.hscroll.Visible = this.scrollArea.Width > this.viewArea.Width;
                    }
                    if (this.vscroll != null)
                    {
                        this.vscroll.Visible = this.scrollArea.Height > this.viewArea.Height;
                    }
                }

                // Overlap the horizontal and vertical scroll bar by the same amount
                if (this.hscroll != null)
                {
                    this.hscroll.Location = new Point(0, this.viewArea.Height - this.hscroll.Height);
                    // Each bar is shortened by the other's size only while the other is visible,
                    // so they don't overlap. This is why visibility is settled before this layout
                    // step.
                    this.hscroll.Size = new Size(this.viewArea.Width - (this.vscroll != null && this.vscroll.Visible ? this.vscroll.Width : 0), this.hscroll.Height);
                    this.hscroll.BringToFront();
                    this.hscroll.Refresh();
                }
                if (this.vscroll != null)
                {
                    this.vscroll.Location = new Point(this.viewArea.Width - this.vscroll.Width, 0);
                    this.vscroll.Size = new Size(this.vscroll.Width, this.viewArea.Height - (this.hscroll != null && this.hscroll.Visible ? this.hscroll.Height : 0));
                    this.vscroll.BringToFront();
                    this.vscroll.Refresh();
                }

                if (this.hscroll != null && this.vscroll != null)
                {
                    // Covers the square at the intersection of the vertical bar's column and the
                    // horizontal bar's row. It is shown only when both bars are.
                    this.corner.Location = new Point(this.vscroll.Location.X, this.hscroll.Location.Y);
                    this.corner.Size = new Size(this.vscroll.Width, this.hscroll.Height);
                    this.corner.Visible = this.hscroll.Visible && this.vscroll.Visible;
                    this.corner.BringToFront();
                    this.corner.Refresh();
                }
            }
        }
					
		/// <summary>
		/// Scroll the ScrollArea
		/// </summary>
		/// <param name="scrollAmount">Amount to add to the location</param>
		/// <param name="orientation">Direction to scroll</param>
		/// <returns>
		/// Actual amount (which may be smaller than the given amount) that was scrolled if successful
		/// The supplied scrollAmount if the orientation is invalid or the appropriate scroll bar is not visible
		/// </returns>
		public int Scroll(int scrollAmount, ScrollOrientation orientation)
		{
			try
			{
				// Do not allow scrolling if the scrollbar is not visible
				if (orientation == ScrollOrientation.VerticalScroll)
				{
					if (this.vscroll != null && this.vscroll.Visible == true)
					{
						// A Value can go no lower than 0 and no higher than Maximum - LargeChange
						// + 1. With Maximum 1000, LargeChange 200, Value 750 and an amount of 100,
						// the amount is cut to 51.
						if (this.vscroll.Value + scrollAmount < 0)
						{
							scrollAmount = -this.vscroll.Value;
						}
						else if (this.vscroll.Value + scrollAmount > this.vscroll.Maximum - this.vscroll.LargeChange + 1)
						{
							scrollAmount = this.vscroll.Maximum - this.vscroll.LargeChange + 1 - this.vscroll.Value;
						}

						this.vscroll.Value += scrollAmount;
						// The ScrollArea location is always set to the negated Value, so the bar
						// and the content stay in step.
						this.scrollArea.Location = new Point(this.scrollArea.Location.X, -this.vscroll.Value);
					}
				}
				else if (orientation == ScrollOrientation.HorizontalScroll)
				{
					if (this.hscroll != null && this.hscroll.Visible == true)
					{
						if (this.hscroll.Value + scrollAmount < 0)
						{
							scrollAmount = -this.hscroll.Value;
						}
						else if (this.hscroll.Value + scrollAmount > this.hscroll.Maximum - this.hscroll.LargeChange + 1)
						{
							scrollAmount = this.hscroll.Maximum - this.hscroll.LargeChange + 1 - this.hscroll.Value;
						}

						this.hscroll.Value += scrollAmount;
						this.scrollArea.Location = new Point(-this.hscroll.Value, this.scrollArea.Location.Y);
					}
				}

				return scrollAmount;
			}
			catch (Exception exc)
			{
				// After an error, 0 is returned, the same as a scroll that didn't move.
				BaseProject.ShowErrorMessage(ER.NewInvalidOperationException(100, exc, scrollAmount, orientation));
				return 0;
			}
		}
		/// <summary>
		/// Scroll the specified control into view
		/// </summary>
		/// <param name="control">Reference to a child of the scroll area</param>
		public void ScrollIntoView(Control control)
		{
			// Location is relative to the control's parent. It matches ScrollArea coordinates only
			// for direct children.
			this.ScrollIntoView(new Rectangle(control.Location, control.Size));
		}

		/// <summary>
		/// Scroll the specified area of the scroll area into view
		/// </summary>
		/// <param name="rect">Rectangle to make visible</param>
		public void ScrollIntoView(Rectangle rect)
		{
			// Only do the calculations if there is a ViewArea and ScrollArea
			if (this.viewArea != null && this.scrollArea != null)
			{
				// The space covered by a visible bar is left out of the visible rectangle, so an
				// area under a bar counts as hidden.
				int vscrollWidth = this.vscroll != null && this.vscroll.Visible == true 
					? this.vscroll.Width : 0;
				int hscrollHeight = this.hscroll != null && this.hscroll.Visible == true 
					? this.hscroll.Height : 0;
				
				// Calculate the view area rectangle
				Rectangle viewRect = new Rectangle(new Point(-this.scrollArea.Location.X, -this.scrollArea.Location.Y),
					new Size(this.viewArea.Width - vscrollWidth, this.viewArea.Height - hscrollHeight));
			
				// Check if the control rectangle is within the ViewArea
				if (viewRect.Contains(rect) == false)
				{		
					// Calculate the distances from the ViewArea's edges to the rectangle's
					int leftOffset = rect.X - viewRect.X;
					int topOffset = rect.Y - viewRect.Y;
					int rightOffset = (rect.X + rect.Width) - (viewRect.X + viewRect.Width);
					int bottomOffset = (rect.Y + rect.Height) - (viewRect.Y + viewRect.Height);

					// Update the scrollbar locations to make the specified area visible
					if (leftOffset < 0)
					{
						this.Scroll(leftOffset, ScrollOrientation.HorizontalScroll);
					}
					if (topOffset < 0)
					{
						this.Scroll(topOffset, ScrollOrientation.VerticalScroll);
					}
					// Content wider or taller than the view is aligned only by its left or top
					// edge. Aligning the far edge too would push the start out of view again. With
					// view X 0 and width 400, a rectangle at X 350 with width 100 scrolls right by
					// 50.
					if (rightOffset > 0 && rect.Width < viewRect.Width)
					{
						this.Scroll(rightOffset, ScrollOrientation.HorizontalScroll);
					}
					if (bottomOffset > 0 && rect.Height < viewRect.Height)
					{
						this.Scroll(bottomOffset, ScrollOrientation.VerticalScroll);
					}
				}
			}
		}
		/// <summary>
		/// Determine if it is possible to scroll in a determined direction
		/// </summary>
		/// <param name="dir">The direction</param>
		/// <returns>Whether or not the view can be scrolled in that direction</returns>
		public bool CanScroll(ScrollDirection dir)
		{
			bool response = false;
			switch (dir)
			{
				case ScrollDirection.Up:
					response = (this.vscroll != null &&
						this.vscroll.Visible == true &&
						this.vscroll.Value > 0);
					break;
				case ScrollDirection.Down:
					// Maximum - LargeChange + 1 is the same upper limit Scroll clamps to.
					response = (this.vscroll != null &&
						this.vscroll.Visible == true &&
						this.vscroll.Value < this.vscroll.Maximum - vscroll.LargeChange + 1);
					break;
				case ScrollDirection.Left:
					response = (this.hscroll != null &&
						this.hscroll.Visible == true &&
						this.hscroll.Value > 0);
					break;
				case ScrollDirection.Right:
					response = (this.hscroll != null &&
						this.hscroll.Visible == true &&
						this.hscroll.Value < this.hscroll.Maximum - hscroll.LargeChange + 1);
					break;
			}
			return response;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Checks if one control is a child of another
		/// </summary>
		/// <param name="ancestor">The Control that is a parent, grandparent, etc.</param>
		/// <param name="descendent">The Control that may be a child, grandparent, etc.</param>
		/// <returns>Whether or not the descendent control is found in the list of childre</returns>
		private bool IsDescendent(Control ancestor, Control descendent)
		{
			bool response = false;
			if (ancestor != null)
			{
				// Searches the whole tree depth first, not just direct children. A null descendent
				// never matches, so the result is false.
				foreach (Control child in ancestor.Controls)
				{
					if (child == descendent)
					{
						response = true;
						break;
					}
					response |= this.IsDescendent(child, descendent);
				}
			}
			return response;
		}

		/// <summary>
		/// Scrolls the view when Ctrl and an arrow key are pressed in a control of the ViewArea
		/// </summary>
		/// <param name="args">The command arguments</param>
		private void CommandManager_PreProcessCommand(ProcessCommandArgs args)
		{
			if (this.ViewArea != null && this.IsDescendent(this.ViewArea, args.Control))
			{
				switch (args.Keys)
				{
					case Keys.Control | Keys.Up:
						// Scroll up
						if (this.CanScroll(ScrollDirection.Up))
						{
							this.Scroll(-this.VScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
						}
						// The key is marked handled even when the view is already at that edge.
						// The focused control then does not get the Ctrl+arrow either.
						args.Handled = true;
						break;

					case Keys.Control | Keys.Down:
						// Scroll down
						if (this.CanScroll(ScrollDirection.Down))
						{
							this.Scroll(this.VScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
						}
						args.Handled = true;
						break;

					case Keys.Control | Keys.Left:
						// Scroll left
						if (this.CanScroll(ScrollDirection.Left))
						{
							this.Scroll(-this.HScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
						}
						args.Handled = true;
						break;							
					
					case Keys.Control | Keys.Right:
						// Scroll right
						if (this.CanScroll(ScrollDirection.Right))
						{
							this.Scroll(this.HScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
						}
						args.Handled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Handles the GotFocus event of the Scroll event
		/// </summary>
		/// <param name="sender">The object (a scrollbar)</param>
		/// <param name="e">Event trigger arguments</param>
		private void Scroll_GotFocus(object sender, EventArgs e)
		{
			// Scroll_GotFocus gives focus back to ScrollArea, or to ViewArea when there is no
			// ScrollArea.
			if (this.UseArrowKeysToScroll != ScrollUsingArrowKeys.Default)
			{
				// Set the focus to the scroll area, if it exists, else the view area, if it exists
				if (this.scrollArea != null)
				{
					this.scrollArea.Select();
				}
				else if (this.viewArea != null)
				{
					this.viewArea.Select();
				}
			}
		}

		/// <summary>
		/// Handles the ResizeBegin notification of the form
		/// </summary>
		/// <param name="sender">The object that sent the notification</param>
		/// <param name="e">Event trigger arguments</param>
		private void Form_ResizeBegin(object sender, EventArgs e)
		{
			this.beingResized = true;
		}
        
		/// <summary>
		/// Handles the ResizeEnd notification of the form
		/// </summary>
		/// <param name="sender">The object that sent the notification</param>
		/// <param name="e">Event trigger arguments</param>
		private void Form_ResizeEnd(object sender, EventArgs e)
		{
			this.beingResized = false;
			// Visibility changes held back during the resize are applied here.
			this.UpdateScrollbars();
		}

		/// <summary>
		/// Handles the mouse wheel event by scrolling the document
		/// </summary>
		/// <param name="e">Mouse device event arguments.</param>
		/// <param name="sender">The object that sent the mouse device event</param>		
		private void Scroll_MouseWheel(object sender, MouseEventArgs e)
		{
			// Mouse wheel scrolling the view area
			int scrollAmount = e.Delta * SystemInformation.MouseWheelScrollLines
				/ SystemInformation.MouseWheelScrollDelta * this.wheelIncrement;
			// Evaluated left to right in integers. One notch (Delta 120) with 3 lines per notch
			// and a step of 20 gives 360 / 120 * 20 = 60. The sign is flipped because a positive
			// Delta means scrolling up.
			this.Scroll(-scrollAmount, ScrollOrientation.VerticalScroll);
		}

		/// <summary>
		/// Handles the ScrollArea's Resize event by updating the scrollbars
		/// </summary>
		/// <param name="sender">The object (a scroll area)</param>
		/// <param name="e">Event trigger arguments</param>
		private void scrollArea_Resize(object sender, EventArgs e)
		{
			this.UpdateScrollbars();
		}

		/// <summary>
		/// Handles the ViewArea's Resize event by updating its scrollbars
		/// </summary>
		/// <param name="sender">The object (a view area)</param>
		/// <param name="e">Event trigger arguments</param>
		private void viewArea_Resize(object sender, EventArgs e)
		{
			this.UpdateScrollbars();
		}

		/// <summary>
		/// Handles the ViewArea's LocationChanged event by updating its scrollbars
		/// </summary>
		/// <param name="sender">The object (a view area)</param>
		/// <param name="e">Event trigger arguments</param>
		private void viewArea_LocationChanged(object sender, EventArgs e)
		{
			this.UpdateScrollbars();
		}

		/// <summary>
		/// Handles the ViewArea's Disposed event by detaching from the command manager
		/// </summary>
		/// <param name="sender">The object (a view area)</param>
		/// <param name="e">Event trigger arguments</param>
		private void viewArea_Disposed(object sender, EventArgs e)
		{
			Obnevio.Project.BaseProject.CommandManager.PreProcessCommand -= new ProcessCommandHandler(this.CommandManager_PreProcessCommand);
		}

		/// <summary>
		/// Handles a Scroll event of either scrollbar
		/// </summary>
		/// <param name="sender">The object (a scrollbar)</param>
		/// <param name="e">Event trigger arguments</param>
		private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			// Update the scroll area's location
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				// The bar has already moved, so the content shifts by the opposite of the change.
				// An Old value of 100 and a New value of 140 move X from -100 to -140.
				this.scrollArea.Location = 
					new Point(this.scrollArea.Location.X + e.OldValue - e.NewValue, this.scrollArea.Location.Y);
			}
			else
			{
				this.scrollArea.Location = 
					new Point(this.scrollArea.Location.X, this.scrollArea.Location.Y + e.OldValue - e.NewValue);
			}
		}

		/// <summary>
		/// Handles the scrollbar's DragOver event
		/// </summary>
		/// <param name="sender">The object (a scrollbar)</param>
		/// <param name="e">Event trigger arguments</param>
		private void ScrollBar_DragOver(object sender, DragEventArgs e)
		{
			// The sender stays the bar or corner the drag is over, not this manager.
			if (this.DragOver != null)
			{
				// Expand the notification to an event the caller can hook up to
				this.DragOver(sender, e);
			}
		}
		#endregion
	}
}
