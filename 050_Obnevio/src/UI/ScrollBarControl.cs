namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Project;

    public class ScrollBarControl : UserControl
    {

        System.ComponentModel.IContainer components;
        const int           DefaultSmallIncrementDivisor = 10;
        const int           DefaultWheelIncrementDivisor = 30;
        HScrollBar          uxHScrollBar;
        bool                scrollToCenterByDefault = true;
        ScrollBars          scrollBars = ScrollBars.Both;
        VScrollBar          uxVScrollBar;
        Panel               uxViewPanel;
        Panel               uxCorner;
        ScrollBarContentPanel uxContentPanel;
        int                 previousViewPanelWidth;
        int                 previousVScrollValue;
        int                 previousHScrollValue;
        int                 smallIncrementDivisor = DefaultSmallIncrementDivisor;
        ScrollUsingArrowKeys useArrowKeysToScroll;
        bool                centerContentPanel;
        bool                updatingScrollbars;
        // public events
        public event EventHandler ContentAreaChanged;
        public event EventHandler ViewAreaChanged;
        public event EventHandler Scrolled;
        // constructor
        public ScrollBarControl( )
            : base( )
        {
            InitializeComponent( );
            // These baselines must match the bars' starting values, because the value-changed
            // handlers move the content by the difference from them.
            previousViewPanelWidth = uxViewPanel.Width;
            previousVScrollValue = uxVScrollBar.Value;
            previousHScrollValue = uxHScrollBar.Value;
            AttachEvents( );
        }

        void HScrollBar_VisibleChanged( object sender, EventArgs e )
        {
            OnHScrollBarVisibleChanged( );
            OnScrollBarVisibleChanged( );
        }
        void VScrollBar_VisibleChanged( object sender, EventArgs e )
        {
            OnVScrollBarVisibleChanged( );
            OnScrollBarVisibleChanged( );
        }
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                // dispose of all subobjects that implement IDisposible
                if ( components != null )
                {
                    components.Dispose( );
                }
            }
            // Unsubscribing from the static CommandManager event runs even when disposing is
            // false. Without it the static event would keep this control alive.
            DetachEvents( );
            base.Dispose( disposing );
        }
        void AttachEvents( )
        {
            BaseProject.CommandManager.PreProcessCommand += new ProcessCommandHandler(CommandManager_PreProcessCommand );
            uxViewPanel.MouseUp += new MouseEventHandler( Control_MouseUp );
            uxViewPanel.MouseDown += new MouseEventHandler( Control_MouseDown );
            uxViewPanel.DragOver += new DragEventHandler( Control_DragOver );
            uxViewPanel.DragDrop += new DragEventHandler( Control_DragDrop );
            uxViewPanel.QueryContinueDrag += new QueryContinueDragEventHandler( Control_QueryContinueDrag );
            uxViewPanel.Resize += new EventHandler( ViewPanel_Resize );
            uxContentPanel.MouseUp += new MouseEventHandler( Control_MouseUp );
            uxContentPanel.MouseDown += new MouseEventHandler( Control_MouseDown );
            uxContentPanel.DragOver += new DragEventHandler( Control_DragOver );
            uxContentPanel.DragDrop += new DragEventHandler( Control_DragDrop );
            uxContentPanel.QueryContinueDrag += new QueryContinueDragEventHandler( Control_QueryContinueDrag );
            uxContentPanel.Resize += new EventHandler( ContentPanel_Resize );
            uxVScrollBar.DragOver += new DragEventHandler( Control_DragOver );
            uxVScrollBar.QueryContinueDrag += new QueryContinueDragEventHandler( Control_QueryContinueDrag );
            uxVScrollBar.ValueChanged += new EventHandler( VScrollBar_ValueChanged );
            uxVScrollBar.VisibleChanged += new EventHandler( VScrollBar_VisibleChanged );

            uxHScrollBar.DragOver += new DragEventHandler( Control_DragOver );
            uxHScrollBar.QueryContinueDrag += new QueryContinueDragEventHandler( Control_QueryContinueDrag );
            uxHScrollBar.ValueChanged += new EventHandler( HScrollBar_ValueChanged );
            uxHScrollBar.VisibleChanged += new EventHandler( HScrollBar_VisibleChanged );
            uxCorner.DragOver += new DragEventHandler( Control_DragOver );
        }
        void DetachEvents( )
        {
            // Removing a delegate that isn't subscribed is a no-op for events, so calling this
            // twice is harmless.
            BaseProject.CommandManager.PreProcessCommand -= new ProcessCommandHandler(CommandManager_PreProcessCommand );

            if (uxViewPanel != null)
            {
                uxViewPanel.MouseUp -= new MouseEventHandler(Control_MouseUp);
                uxViewPanel.MouseDown -= new MouseEventHandler(Control_MouseDown);
                uxViewPanel.DragOver -= new DragEventHandler(Control_DragOver);
                uxViewPanel.DragDrop -= new DragEventHandler(Control_DragDrop);
                uxViewPanel.QueryContinueDrag -= new QueryContinueDragEventHandler(Control_QueryContinueDrag);
                uxViewPanel.Resize -= new EventHandler(ViewPanel_Resize);
            }

            if (uxContentPanel != null)
            {
                uxContentPanel.MouseUp -= new MouseEventHandler(Control_MouseUp);
                uxContentPanel.MouseDown -= new MouseEventHandler(Control_MouseDown);
                uxContentPanel.DragOver -= new DragEventHandler(Control_DragOver);
                uxContentPanel.DragDrop -= new DragEventHandler(Control_DragDrop);
                uxContentPanel.QueryContinueDrag -= new QueryContinueDragEventHandler(Control_QueryContinueDrag);
                uxContentPanel.Resize -= new EventHandler(ContentPanel_Resize);
            }

            if (uxVScrollBar != null)
            {
                uxVScrollBar.DragOver -= new DragEventHandler(Control_DragOver);
                uxVScrollBar.QueryContinueDrag -= new QueryContinueDragEventHandler(Control_QueryContinueDrag);
                uxVScrollBar.ValueChanged -= new EventHandler(VScrollBar_ValueChanged);
                uxVScrollBar.VisibleChanged -= new EventHandler(VScrollBar_VisibleChanged);
            }

            if (uxHScrollBar != null)
            {
                uxHScrollBar.DragOver -= new DragEventHandler(Control_DragOver);
                uxHScrollBar.QueryContinueDrag -= new QueryContinueDragEventHandler(Control_QueryContinueDrag);
                uxHScrollBar.ValueChanged -= new EventHandler(HScrollBar_ValueChanged);
                uxHScrollBar.VisibleChanged -= new EventHandler(HScrollBar_VisibleChanged);
            }

            if (uxCorner != null)
            {
                uxCorner.DragOver -= new DragEventHandler(Control_DragOver);
            }
        }
        void Control_MouseUp( Object sender, MouseEventArgs e )
        {
            this.OnMouseUp( e );
        }
        void Control_MouseDown( Object sender, MouseEventArgs e )
        {
            OnMouseDown( e );
        }
        void Control_DragOver( Object sender, DragEventArgs e )
        {
            this.OnDragOver( e );
        }
        void Control_DragDrop( Object sender, DragEventArgs e )
        {
            this.OnDragDrop( e );
        }
        void Control_QueryContinueDrag( Object sender, QueryContinueDragEventArgs e )
        {
            this.OnQueryContinueDrag( e );
        }
        public override bool AllowDrop
        {
            get
            { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;

                // The child panels always accept drops, whatever the value is, so drag events over
                // them are sent on to this control's own handlers.
                uxViewPanel.AllowDrop = true;
                uxContentPanel.AllowDrop = true;
                uxVScrollBar.AllowDrop = true;
                uxHScrollBar.AllowDrop = true;
                uxCorner.AllowDrop = true;
            }
        }
        public Control.ControlCollection ContainedControls
        {
            get
            { return uxContentPanel.Controls; }
        }
        public ScrollBars ScrollBars
        {
            [DebuggerStepThrough( )]
            get
            {
                return scrollBars;
            }
            [DebuggerStepThrough( )]
            set
            {
                scrollBars = value;
            }
        }
        public bool ScrollToCenterByDefault
        {
            get
            {
                return scrollToCenterByDefault; 
            }
            set
            {
                scrollToCenterByDefault = value;
            }
        }
        public ScrollUsingArrowKeys UseArrowKeysToScroll
        {
            get
            {
                return useArrowKeysToScroll;
            }
            set
            {
                useArrowKeysToScroll = value;
            }
        }
        public Size ContentArea
        {
            get
            { return uxContentPanel.Size; }
        }
        public Size ViewArea
        {
            get
            { return uxViewPanel.Size; }
        }
        public Point ScrollValue
        {
            get
            { return new Point( -uxContentPanel.Location.X, -uxContentPanel.Location.Y ); }
        }
        public Color CornerColor
        {
            get
            { return uxCorner.BackColor; }
            set
            { uxCorner.BackColor = value; }
        }
        /// <summary>
        /// Gets or set whether parts of the content panel can appear blank
        /// when the content panel is smaller than the page height</summary>
        public bool CenterContentPanel
        {
            [DebuggerStepThrough( )]
            get
            {
                return centerContentPanel;
            }
            [DebuggerStepThrough( )]
            set
            {
                centerContentPanel = value;
            }
        }
        /// <summary>
        /// Gets whether or not to use a vertical scrollbar.</summary>
        protected bool UseVScrollBar
        {
            get
            { return ( ScrollBars == ScrollBars.Both || ScrollBars == ScrollBars.Vertical ); }
        }
        /// <summary>
        /// Gets whether or not to use a horizontal scrollbar.</summary>
        protected bool UseHScrollBar
        {
            get
            { return ( ( ScrollBars == ScrollBars.Both ) || ( ScrollBars == ScrollBars.Horizontal ) ); }
        }
        protected bool VScrollVisible
        {
            get
            { return uxVScrollBar.Visible; }
        }
        protected bool HScrollVisible
        {
            get
            { return uxHScrollBar.Visible; }
        }
        protected ScrollBarContentPanel ContentPanel
        {
            get
            {
                return uxContentPanel;
            }
        }
        protected Panel ViewPanel
        {
            get
            {
                return uxViewPanel;
            }
        }
        protected Panel CornerPanel
        {
            get
            {
                return uxCorner;
            }
        }
        protected VScrollBar VScrollBar
        {
            get
            {
                return uxVScrollBar;
            }
        }
        protected HScrollBar HScrollBar
        {
            get
            {
                return uxHScrollBar;
            }
        }
        protected int VScrollMax
        {
            get
            {
                // A scroll bar's Value can reach only Maximum - LargeChange + 1. Example: Maximum
                // 999 and LargeChange 200 give a top value of 800.
                return uxVScrollBar.Maximum - uxVScrollBar.LargeChange + 1;
            }
        }
        protected int HScrollMax
        {
            get
            {
                return uxHScrollBar.Maximum - uxHScrollBar.LargeChange + 1;
            }
        }

        /// <summary>
        /// Scrolls the content control by the specified amount and in the specified direction</summary>
        /// <param name="scrollAmount">
        ///		Amount in pixels to scroll.  If this value is out of the allowed range
        ///		the maximum possible value will be used.</param>
        /// <param name="direction">
        ///		Direction to scroll.  The scroll direction determines if the
        ///		amount applies to horizontal or vertical scrolling.</param>
        /// <returns>
        /// How much the view was actually scrolled. This can be different than the scrollAmount
        /// if the view is scrolled past the beginning or end.
        /// </returns>
        public int Scroll(int scrollAmount, ScrollDirection direction)
        {
            // The sign comes only from the direction, so a negative amount scrolls the same way as
            // its positive value.
            scrollAmount = Math.Abs(scrollAmount);
            if (direction == ScrollDirection.Up)
            {
                return Scroll(-scrollAmount, ScrollOrientation.VerticalScroll);
            }
            else if (direction == ScrollDirection.Down)
            {
                return Scroll(scrollAmount, ScrollOrientation.VerticalScroll);
            }
            else if (direction == ScrollDirection.Left)
            {
                return Scroll(-scrollAmount, ScrollOrientation.HorizontalScroll);
            }
            else if (direction == ScrollDirection.Right)
            {
                return Scroll(scrollAmount, ScrollOrientation.HorizontalScroll);
            }
            // Any other ScrollDirection value scrolls nothing and reports 0.
            return 0;
        }

        /// <summary>
        /// Scrolls the content control by the specified amount and in the specified direction.  
        /// We want to scroll positive to go down, positive to go left, and negative to go up/right.
        /// However, if the user has scrolled as close to the top/left boundary as possible we 
        /// only want to scroll up/right and vice versa.</summary>
        /// <param name="scrollAmount">
        ///		Amount in pixels to scroll.  If this value is out of the allowed range
        ///		the maximum possible value will be used.</param>
        /// <param name="orientation">
        ///		Orientation to scroll.  Only one scrollbar will be scrolled, determined
        ///		by this parameter.</param>
        /// <returns>
        /// How much the view was actually scrolled. This can be different than the scrollAmount
        /// if the view is scrolled past the beginning or end.
        /// </returns>
        public int Scroll(int scrollAmount, ScrollOrientation orientation)
        {
            // In right-to-left the content moves the other way for a rising Value (see
            // HScrollBar_ValueChanged), so the amount is negated first.
            if (this.RightToLeft == RightToLeft.Yes && orientation == ScrollOrientation.HorizontalScroll)
            {
                scrollAmount = -scrollAmount;
            }
            // Scroll clamps to VScrollMax, the same bound that CanScroll(Down) tests against.
            if (orientation == ScrollOrientation.VerticalScroll	&& uxVScrollBar.Visible)
            {
                if (uxVScrollBar.Value + scrollAmount < 0)
                {
                    scrollAmount = -uxVScrollBar.Value;
                }
                else if (uxVScrollBar.Value + scrollAmount > VScrollMax)
                {
                    scrollAmount = VScrollMax - uxVScrollBar.Value;
                }
                uxVScrollBar.Value += scrollAmount;
            }
            else if (orientation == ScrollOrientation.HorizontalScroll && uxHScrollBar != null && uxHScrollBar.Visible)
            {
                if (uxHScrollBar.Value + scrollAmount < 0)
                {
                    scrollAmount = -uxHScrollBar.Value;
                }
                else if (uxHScrollBar.Value + scrollAmount > HScrollMax)
                {
                    scrollAmount = HScrollMax - uxHScrollBar.Value;
                }
                uxHScrollBar.Value += scrollAmount;
            }
            // The return value is the clamped amount. When the bar is hidden or the orientation
            // doesn't match, the input is returned unchanged even though nothing scrolled.
            return scrollAmount;
        }

        public void ScrollControlIntoView(Control c)
        {
            Rectangle scrollRect = new Rectangle();
            // The rectangle includes the control's margins, so the margin becomes visible too.
            scrollRect.Location = new Point(c.Left - c.Margin.Left, c.Top - c.Margin.Top);
            scrollRect.Size = new Size(c.Margin.Left + c.Width + c.Margin.Right, c.Margin.Top + c.Height + c.Margin.Bottom);
            ScrollIntoView(scrollRect);
        }

        /// <summary>
        /// Scrolls until the specified rectangle is in view.  Does not scroll if the 
        /// rectangle is already completely in view.</summary>
        public void ScrollIntoView(Rectangle rect)
        {
            // The view rectangle is in content coordinates, because the content panel's negative
            // location is the scroll offset.
            Rectangle viewRect = new Rectangle(-uxContentPanel.Location.X, -uxContentPanel.Location.Y, uxViewPanel.Width, uxViewPanel.Height);
            if (!viewRect.Contains(rect))
            {
                int scrollLeftAmount = rect.X - viewRect.X;
                int scrollUpAmount = rect.Y - viewRect.Y;

                int scrollRightAmount = (rect.X + rect.Width) - (viewRect.X + viewRect.Width);
                int scrollDownAmount = (rect.Y + rect.Height) - (viewRect.Y + viewRect.Height);

                if (scrollLeftAmount < 0 && this.UseHScrollBar)
                {
                    Scroll(scrollLeftAmount, ScrollOrientation.HorizontalScroll);
                }
                if (scrollUpAmount < 0 && this.UseVScrollBar)
                {
                    Scroll(scrollUpAmount, ScrollOrientation.VerticalScroll);
                }
                // Scrolling right or down happens only when the rectangle is smaller than the
                // view. A larger rectangle keeps its left or top edge in view.
                if (scrollRightAmount > 0 && rect.Width < viewRect.Width && this.UseHScrollBar)
                {
                    Scroll(scrollRightAmount, ScrollOrientation.HorizontalScroll);
                }
                if (scrollDownAmount > 0 && rect.Height < viewRect.Height && this.UseVScrollBar)
                {
                    Scroll(scrollDownAmount, ScrollOrientation.VerticalScroll);
                }
            }
        }

        public bool CanScroll(ScrollDirection dir)
        {
            bool result = false;
            if (dir == ScrollDirection.Up)
            {
                result = UseVScrollBar && uxVScrollBar.Visible && uxVScrollBar.Value > 0;
            }
            else if (dir == ScrollDirection.Down)
            {
                result = UseVScrollBar && uxVScrollBar.Visible && uxVScrollBar.Value < VScrollMax;
            }
            else if (dir == ScrollDirection.Left)
            {
                // In right-to-left, raising the horizontal Value moves the view left, so the Left
                // and Right tests swap.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    result = UseHScrollBar && uxHScrollBar.Visible && uxHScrollBar.Value < HScrollMax;
                }
                else
                {
                    result = UseHScrollBar && uxHScrollBar.Visible && uxHScrollBar.Value > 0;
                }
            }
            else if (dir == ScrollDirection.Right)
            {
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    result = UseHScrollBar && uxHScrollBar.Visible && uxHScrollBar.Value > 0;
                }
                else
                {
                    result = UseHScrollBar && uxHScrollBar.Visible && uxHScrollBar.Value < HScrollMax;
                }
            }
            return result;
        }

        /// <summary>
        /// Updates both scrollbars, based on content and panel sizes.
        /// </summary>
        public void UpdateScrollBars()
        {
            // bug fix for 91401,
            // we are updating scrollbars while updating scrollbars 
            // cause a loop locking up the control. albeit this was
            // specific to the documenttitlecontrol where the mouse button
            // up info was being when updating scrollbars.
            if (updatingScrollbars)
            {
                return;
            }

            // The flag is reset only at the end of the method. If anything in between throws,
            // every later UpdateScrollBars call returns early.
            updatingScrollbars = true;
            // if they are both not set, then make sure both are hidden
            if (!UseVScrollBar && !UseHScrollBar)
            {
                uxVScrollBar.Visible = false;
                uxHScrollBar.Visible = false;
            }
                // if only the V is set then use it
            else if (UseVScrollBar && !UseHScrollBar)
            {
                UpdateVScrollBar();
                uxHScrollBar.Visible = false;
            }
                // if only the h is set then use it
            else if (!UseVScrollBar && UseHScrollBar)
            {
                uxVScrollBar.Visible = false;
                UpdateHScrollBar();
            }
            else
            {
                //use both scrollbars
                UpdateVScrollBar();
                UpdateHScrollBar();
            }

            // Make sure the current value is still in range
            MakeScrollBarsValid();

            // update the control
            UpdateControls();
            updatingScrollbars = false;
        }

        protected virtual void OnVScrollBarVisibleChanged( )
        {
        }
        protected virtual void OnHScrollBarVisibleChanged()
        {
        }
        protected virtual void OnScrollBarVisibleChanged( )
        {
        }

        void UpdateVScrollBar( )
        {
            bool show = uxContentPanel.Height > uxViewPanel.Height;
            // A zero Maximum means the bar was never sized, so there is no old ratio to carry
            // over. The values are set without scrolling, which also avoids dividing by zero in
            // the ratio.
            if ( uxVScrollBar.Maximum > 0 && uxViewPanel.Height > 0 )
            {
                // finds the size ratio for smooth scolling when the scollbar are shown.
                int vScrollValue = 0;
                // The bar is about to appear. Starting from the content's current Y, a positive
                // amount moves toward the middle when centering by default.
                if ( !uxVScrollBar.Visible && show )
                {
                    if ( scrollToCenterByDefault )
                    {
                        // Example: content 1000 tall in a view 400 tall at Y 0 gives (1000 - 400)
                        // / 2 + 0 = 300.
                        vScrollValue = ( uxContentPanel.Height - uxViewPanel.Height ) / 2 + uxContentPanel.Location.Y;
                    }
                    else
                    {
                        vScrollValue = uxContentPanel.Location.Y;
                    }
                }
                else
                {
                    // vps is the new content height over the old Maximum. It rescales the old
                    // offset so the view keeps its relative position when the content size
                    // changes.
                    float vps = ( uxContentPanel.Height / ( float ) uxVScrollBar.Maximum );
                    int vpsv = ( int ) ( uxViewPanel.Height / vps );
                    vScrollValue = ( int ) ( vps * -uxContentPanel.Location.Y )
                        + ( int ) ( vps * ( ( uxViewPanel.Height - vpsv ) / 2 ) )
                        + uxContentPanel.Location.Y;
                }
                // Maximum is content size minus one and LargeChange is the view size. Together
                // these make VScrollMax equal to the largest offset that still fills the view.
                uxVScrollBar.Maximum = Math.Max( uxContentPanel.Height - 1, 0 );
                uxVScrollBar.LargeChange = uxViewPanel.Height;
                // With the default divisor 10, a view 400 tall gives a small step of 40 pixels.
                uxVScrollBar.SmallChange = uxVScrollBar.LargeChange / smallIncrementDivisor;
                uxVScrollBar.Visible = show;

                // Scroll is called after Visible is set, because it does nothing while the bar is
                // hidden.
                Scroll( vScrollValue, ScrollOrientation.VerticalScroll );
            }
            else
            {
                if ( uxViewPanel.Height > 0 )
                {
                    uxVScrollBar.Maximum = Math.Max( uxContentPanel.Height - 1, 0 );
                    uxVScrollBar.LargeChange = uxViewPanel.Height;
                    uxVScrollBar.SmallChange = uxVScrollBar.LargeChange / smallIncrementDivisor;
                    uxVScrollBar.Visible = show;
                }
            }
        }
        void UpdateHScrollBar( )
        {
            bool show = uxContentPanel.Width > uxViewPanel.Width;
            // This check has no height test, unlike the vertical one, so a view width of 0 still
            // reaches this branch.
            if ( uxHScrollBar.Maximum > 0 )
            {
                // finds the size ratio for smooth scolling when the scollbar are shown.
                int hScrollValue = 0;
                if ( !uxHScrollBar.Visible && show )
                {
                    if ( scrollToCenterByDefault )
                    {
                        hScrollValue = ( uxContentPanel.Width - uxViewPanel.Width ) / 2 + uxContentPanel.Location.X;
                    }
                    else if ( this.RightToLeft == RightToLeft.Yes )
                    {
                        // In right-to-left without centering, a horizontal value of 0 keeps the
                        // content at its starting edge.
                        hScrollValue = 0;
                    }
                    else
                    {
                        hScrollValue = uxContentPanel.Location.X;
                    }
                }
                else
                {
                    float vps = ( uxContentPanel.Width / ( float ) uxHScrollBar.Maximum );
                    int vpsv = ( int ) ( uxViewPanel.Width / vps );
                    hScrollValue = ( int ) ( ( vps * -uxContentPanel.Location.X ) )
                                        + ( int ) ( vps * ( ( uxViewPanel.Width - vpsv ) / 2 ) )
                                        + uxContentPanel.Location.X;
                }
                uxHScrollBar.Maximum = Math.Max( uxContentPanel.Width - 1, 0 );
                uxHScrollBar.LargeChange = uxViewPanel.Width;
                uxHScrollBar.SmallChange = uxHScrollBar.LargeChange / smallIncrementDivisor;
                uxHScrollBar.Visible = show;

                Scroll( hScrollValue, ScrollOrientation.HorizontalScroll );
            }
            else
            {
                uxHScrollBar.Maximum = Math.Max( uxContentPanel.Width - 1, 0 );
                uxHScrollBar.LargeChange = uxViewPanel.Width;
                uxHScrollBar.SmallChange = uxHScrollBar.LargeChange / smallIncrementDivisor;
                uxHScrollBar.Visible = show;
            }
        }
        /// <summary>
        /// looks at everything and updates all the controls positions and sizes
        /// </summary>
        protected virtual void UpdateControls( )
        {
            // The vertical bar sits on the left side in right-to-left and is anchored there.
            uxVScrollBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | (this.RightToLeft == RightToLeft.Yes ? AnchorStyles.Left : AnchorStyles.Right);

            if ( !uxVScrollBar.Visible && !uxHScrollBar.Visible )
            {
                uxCorner.Visible = false;
                uxViewPanel.Size = new Size( this.Width, this.Height );
                uxViewPanel.Location = new Point( 0, 0 );
                if ( CenterContentPanel )
                {
                    int x = uxContentPanel.Location.X;
                    int y = uxContentPanel.Location.Y;
                    if ( uxContentPanel.Width <= uxViewPanel.Width )
                    {
                        x = ( uxViewPanel.Width - uxContentPanel.Width ) / 2;
                    }
                    if ( uxContentPanel.Height <= uxViewPanel.Height )
                    {
                        y = ( uxViewPanel.Height - uxContentPanel.Height ) / 2;
                    }
                    uxContentPanel.Location = new Point( x, y );
                }
            }
            else if ( uxVScrollBar.Visible && !uxHScrollBar.Visible )
            {
                uxCorner.Visible = false;
                uxVScrollBar.Height = this.Height;
                uxViewPanel.Size = new Size( this.Width - uxVScrollBar.Width, this.Height );

                if (this.RightToLeft == RightToLeft.Yes)
                {
                    uxViewPanel.Location = new Point(uxVScrollBar.Width, 0);
                    uxVScrollBar.Location = new Point(0, 0);
                }
                else
                {
                    uxViewPanel.Location = new Point(0, 0);
                    uxVScrollBar.Location = new Point(this.Width - uxVScrollBar.Width, 0);
                }
                if ( CenterContentPanel )
                {
                    int x = uxContentPanel.Location.X;
                    if ( uxContentPanel.Width < uxViewPanel.Width )
                    {
                        x = ( uxViewPanel.Width - uxContentPanel.Width ) / 2;
                    }
                    uxContentPanel.Location = new Point( x, -uxVScrollBar.Value );
                }
            }
            // only horizontal
            else if ( !uxVScrollBar.Visible && uxHScrollBar.Visible )
            {
                uxCorner.Visible = false;
                uxHScrollBar.Width = this.Width;
                uxViewPanel.Size = new Size( this.Width, this.Height - uxHScrollBar.Height );
                uxHScrollBar.Location = new Point( 0, this.Height - uxHScrollBar.Height );
                uxViewPanel.Location = new Point( 0, 0 );
                if ( CenterContentPanel )
                {
                    int y = uxContentPanel.Location.Y;
                    if ( uxContentPanel.Height < uxViewPanel.Height )
                    {
                        y = ( uxViewPanel.Height - uxContentPanel.Height ) / 2;
                    }
                    uxContentPanel.Location = new Point( -uxHScrollBar.Value, y );
                }
            }
            else
            {
                uxCorner.Visible = true;
                uxViewPanel.Size = new Size( this.Width - uxVScrollBar.Width, this.Height - uxHScrollBar.Height );
                uxVScrollBar.Height = this.Height - uxHScrollBar.Height;
                uxHScrollBar.Width = this.Width - uxVScrollBar.Width;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    uxViewPanel.Location = new Point(uxVScrollBar.Width, 0);
                    uxVScrollBar.Location = new Point(0, 0);
                    uxHScrollBar.Location = new Point(uxVScrollBar.Width, this.Height - uxHScrollBar.Height);
                }
                else
                {
                    uxViewPanel.Location = new Point(0, 0);
                    uxVScrollBar.Location = new Point(this.Width - uxVScrollBar.Width, 0);
                    uxHScrollBar.Location = new Point(0, this.Height - uxHScrollBar.Height);
                }
                // The corner fills the gap where the two bars meet: the vertical bar's column and
                // the horizontal bar's row.
                uxCorner.Location = new Point( uxVScrollBar.Location.X, uxHScrollBar.Location.Y );
                if ( CenterContentPanel )
                {
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left the content is right-aligned, so Value 0 puts it at X =
                        // view width - content width.
                        uxContentPanel.Location = new Point(uxHScrollBar.Value - (uxContentPanel.Width - uxViewPanel.Width), -uxVScrollBar.Value);
                    }
                    else
                    {
                        uxContentPanel.Location = new Point(-uxHScrollBar.Value, -uxVScrollBar.Value);
                    }
                }
            }
        }
        void MakeScrollBarsValid( )
        {
            if ( uxVScrollBar.Value > VScrollMax )
            {
                // This sets Value to VScrollMax. When content shrinks, it pulls the bar back so
                // the view doesn't run past the end.
                uxVScrollBar.Value -= ( uxVScrollBar.Value - VScrollMax );
            }
            if ( uxHScrollBar.Value > HScrollMax )
            {
                uxHScrollBar.Value -= ( uxHScrollBar.Value - HScrollMax );
            }
        }
        protected override void OnRightToLeftChanged( EventArgs e )
        {
            base.OnRightToLeftChanged( e );
            UpdateControls( );
            if ( this.RightToLeft == RightToLeft.Yes )
            {
                uxContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // Mirrors the horizontal offset. Anchoring to the right keeps the content's right
                // edge fixed as the view resizes.
                uxContentPanel.Location = new Point(uxViewPanel.Width - uxContentPanel.Width + uxHScrollBar.Value, -uxVScrollBar.Value);
            }
            else
            {
                uxContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                uxContentPanel.Location = new Point( -uxHScrollBar.Value, -uxVScrollBar.Value );
            }
        }
        protected override void OnVisibleChanged( EventArgs e )
        {
            base.OnVisibleChanged( e );
            UpdateScrollBars( );
        }
        void ContentPanel_Resize( object sender, EventArgs e )
        {
            UpdateScrollBars( );
            if ( ContentAreaChanged != null )
            {
                ContentAreaChanged( this, e );
            }
        }
        void ViewPanel_Resize( object sender, EventArgs e )
        {
            // This field is only assigned here and in the constructor.
            previousViewPanelWidth = uxViewPanel.Width;
            UpdateScrollBars( );
            if ( ViewAreaChanged != null )
            {
                ViewAreaChanged( this, e );
            }
        }

        void VScrollBar_ValueChanged( object sender, EventArgs e )
        {
            int diff = uxVScrollBar.Value - previousVScrollValue;
            // The change in Value is applied as a change in location, not an absolute position.
            // This keeps any centering offset that UpdateControls set, so previousVScrollValue
            // must follow every change to Value.
            uxContentPanel.Location = new Point( uxContentPanel.Location.X, uxContentPanel.Location.Y - diff );
            previousVScrollValue = uxVScrollBar.Value;

            if ( Scrolled != null )
            {
                Scrolled( this, e );
            }
        }

        void HScrollBar_ValueChanged( object sender, EventArgs e )
        {
            int diff = uxHScrollBar.Value - previousHScrollValue;
            if ( this.RightToLeft == RightToLeft.Yes )
            {
                // In right-to-left a rising Value moves the content right, which shows more of its
                // left side.
                uxContentPanel.Location = new Point( uxContentPanel.Location.X + diff, uxContentPanel.Location.Y );
            }
            else
            {
                uxContentPanel.Location = new Point( uxContentPanel.Location.X - diff, uxContentPanel.Location.Y );
            }
            previousHScrollValue = uxHScrollBar.Value;

            if ( Scrolled != null )
            {
                Scrolled( this, e );
            }
        }
        protected override void OnMouseWheel( MouseEventArgs e )
        {
            if (uxVScrollBar.Visible)
            {
                // if they mouse wheel and the direction can be scrolled, scroll easily
                // scroll bar order is reveresed from mouse wheel order 
                if ((e.Delta < 0 && CanScroll(ScrollDirection.Down)) || (e.Delta > 0 && CanScroll(ScrollDirection.Up)))
                {
                    // A wheel delta is positive when rolled away from the user, which means
                    // scrolling up. Each wheel step therefore scrolls by the raw delta in pixels.
                    Scroll(-e.Delta, ScrollOrientation.VerticalScroll);
                    ((HandledMouseEventArgs)e).Handled = true;
                }
                else
                {
                    // Once this control can't scroll further, the wheel is passed to the base, so
                    // outer containers can scroll.
                    base.OnMouseWheel(e);
                }
            }
            else if (uxHScrollBar.Visible)
            {
                // if they mouse wheel and the direction can be scrolled, scroll easily
                // scroll bar order is reveresed from mouse wheel order 
                if ((e.Delta < 0 && CanScroll(ScrollDirection.Right)) || (e.Delta > 0 && CanScroll(ScrollDirection.Left)))
                {
                    Scroll(-e.Delta, ScrollOrientation.HorizontalScroll);
                    ((HandledMouseEventArgs)e).Handled = true;
                }
                else
                {
                    base.OnMouseWheel(e);
                }
            }
            else
            {
                base.OnMouseWheel(e);
            }
        }
        protected override void OnBackColorChanged( EventArgs e )
        {
            base.OnBackColorChanged( e );
            uxViewPanel.BackColor = this.BackColor;
            uxContentPanel.BackColor = this.BackColor;
        }

        /// <summary> 
        /// Determines if the specified control is contained within the content
        /// panel of this ScrollBarControl.
        /// </summary>
        public bool IsContainedControl(Control containedControl)
        {
            // The walk starts at the parent, so the content panel itself isn't counted as
            // contained. A null argument throws here.
            Control parent = containedControl.Parent;
            while (parent != null)
            {
                if ((object)parent == (object)uxContentPanel)
                {
                    return true;
                }
                parent = parent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Determines if the specified control is contained within the content
        /// panel of the specified ScrollBarControl.
        /// </summary>
        public static bool IsContainedControl(ScrollBarControl scrollBarControl, 
            Control containedControl)
        {
            return scrollBarControl.IsContainedControl(containedControl);
        }

        /// <summary> 
        /// Gets the ScrollBarControl containing the specified Control.
        /// </summary>
        public static ScrollBarControl GetScrollBarControl(Control containedControl)
        {
            // Since the uxContentPanel is in between the scrollbar control and its children,
            // the parent of the child is uxContentPanel, not the ScrollBarControl.
            Control parent = containedControl;
            while (parent != null)
            {
                if (parent is ScrollBarControl)
                {
                    return parent as ScrollBarControl;
                }
                parent = parent.Parent;
            }
            return null;
        }

        protected override bool ProcessDialogKey(
            Keys keyData)
        {
            // Scroll using arrow keys only if:
            // 1. user clicked in the scrollbarcontrol
            // 2. the editboxcontrol contains focus
            // The control that has focus (that is receiving the key) will be the 
            // edit box control, but will get handled by the scrollbarcontrol.
            // Should be able to ignore any warning about UseArrowKeysToScroll since it
            // can be changed from the Shell Settings dialog and also has two flags.
            if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && keyData == Keys.Up) ||
                (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && keyData == (Keys.Up | Keys.Control)))
            {
                if (CanScroll(ScrollDirection.Up))
                {
                    Scroll(-uxVScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
                }
                // The key is consumed even when no scrolling is possible, so it never reaches the
                // base dialog-key handling.
                return true;
            }
            else if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && keyData == Keys.Down) ||
                (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && keyData == (Keys.Down | Keys.Control)))
            {
                if (CanScroll(ScrollDirection.Down))
                {
                    Scroll(uxVScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
                }
                return true;
            }
            else if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && keyData == Keys.Left) ||
                (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && keyData == (Keys.Left | Keys.Control)))
            {
                if (CanScroll(ScrollDirection.Left))
                {
                    Scroll(-uxHScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
                }
                return true;
            }
            else if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && keyData == Keys.Right) ||
                (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && keyData == (Keys.Right | Keys.Control)))
            {
                if (CanScroll(ScrollDirection.Right))
                {
                    Scroll(uxHScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
                }
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        void CommandManager_PreProcessCommand(ProcessCommandArgs args)
        {
            // Only want to scroll if either the control having focus is
            // contained within the ScrollBarControl's content panel, or the
            // control is the content panel...
            if (this.IsContainedControl(args.Control))
            {
                if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && args.Keys == Keys.Up) ||
                    (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && args.Keys == (Keys.Up | Keys.Control)))
                {
                    if (CanScroll(ScrollDirection.Up))
                    {
                        Scroll(-uxVScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
                        // Tell the BaseShell that the key was already handled
                        // so it won't execute any command associated with the key.
                    }
                    args.Handled = true;
                }
                else if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && args.Keys == Keys.Down) ||
                    (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && args.Keys == (Keys.Down | Keys.Control)))
                {
                    if (CanScroll(ScrollDirection.Down))
                    {
                        Scroll(uxVScrollBar.SmallChange, ScrollOrientation.VerticalScroll);
                        // Tell the BaseShell that the key was already handled
                        // so it won't execute any command associated with the key.
                    }
                    args.Handled = true;
                }
                // This is a separate if, not an else-if, so after the vertical tests the same keys
                // are checked again for horizontal scrolling. Any one key matches only one
                // direction anyway.
                if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && args.Keys == Keys.Left) ||
                    (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && args.Keys == (Keys.Left | Keys.Control)))
                {
                    if (CanScroll(ScrollDirection.Left))
                    {
                        Scroll(-uxHScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
                        // Tell the BaseShell that the key was already handled
                        // so it won't execute any command associated with the key.
                    }
                    args.Handled = true;
                }
                else if ((UseArrowKeysToScroll == ScrollUsingArrowKeys.Always && args.Keys == Keys.Right) ||
                    (UseArrowKeysToScroll == ScrollUsingArrowKeys.Ctrl && args.Keys == (Keys.Right | Keys.Control)))
                {
                    if (CanScroll(ScrollDirection.Right))
                    {
                        Scroll(uxHScrollBar.SmallChange, ScrollOrientation.HorizontalScroll);
                        // Tell the BaseShell that the key was already handled
                        // so it won't execute any command associated with the key.
                    }
                    args.Handled = true;
                }
            }
        }

        void InitializeComponent( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScrollBarControl));
            this.uxHScrollBar = new System.Windows.Forms.HScrollBar();
            this.uxVScrollBar = new System.Windows.Forms.VScrollBar();
            this.uxViewPanel = new System.Windows.Forms.Panel();
            this.uxContentPanel = new Obnevio.UI.ScrollBarControl.ScrollBarContentPanel();
            this.uxCorner = new System.Windows.Forms.Panel();
            this.uxViewPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxHScrollBar
            // 
            resources.ApplyResources(this.uxHScrollBar, "uxHScrollBar");
            this.uxHScrollBar.Name = "uxHScrollBar";
            // 
            // uxVScrollBar
            // 
            resources.ApplyResources(this.uxVScrollBar, "uxVScrollBar");
            this.uxVScrollBar.Name = "uxVScrollBar";
            // 
            // uxViewPanel
            // 
            resources.ApplyResources(this.uxViewPanel, "uxViewPanel");
            this.uxViewPanel.Controls.Add(this.uxContentPanel);
            this.uxViewPanel.Name = "uxViewPanel";
            // 
            // uxContentPanel
            // 
            resources.ApplyResources(this.uxContentPanel, "uxContentPanel");
            this.uxContentPanel.Name = "uxContentPanel";
            this.uxContentPanel.RightToLeftAutoLayout = true;
            // 
            // uxCorner
            // 
            resources.ApplyResources(this.uxCorner, "uxCorner");
            this.uxCorner.Name = "uxCorner";
            // 
            // ScrollBarControl
            // 
            this.Controls.Add(this.uxViewPanel);
            this.Controls.Add(this.uxCorner);
            this.Controls.Add(this.uxVScrollBar);
            this.Controls.Add(this.uxHScrollBar);
            this.DoubleBuffered = true;
            this.Name = "ScrollBarControl";
            resources.ApplyResources(this, "$this");
            this.uxViewPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Panel that handles RightToLeft correctly:  a panel normally only places its controls in RightToLeft
        /// to the left of where they would have gone in LeftToRight, this changes it so that
        /// a control placed that is placed at the left of the panel in LeftToRight 
        /// is placed at the right of the panel in RightToLeft.
        /// </summary>
        protected class ScrollBarContentPanel : Panel 
        {
            bool doingRTLChange;
            Dictionary<Control, Point> LTRLocations = new Dictionary<Control, Point>();
            Dictionary<Control, Size> controlSizes = new Dictionary<Control, Size>();
            private bool handleRTL = true;

            public ScrollBarContentPanel() : base()
            {
                // Runs while LTRLocations is still empty, so the panel starts at 0 by 0.
                this.UpdateSize();
            }
            protected override void Dispose(bool disposing)
            {
                // Clearing drops the references to child controls held as dictionary keys.
                this.LTRLocations.Clear();
                this.controlSizes.Clear();
                base.Dispose(disposing);
            }

            public bool RightToLeftAutoLayout
            {
                get
                {
                    return this.handleRTL;
                }
                set
                {
                    this.handleRTL = value;
                }
            }

            public void UpdateSize()
            {
                int width = 0;
                int height = 0;
                // Find the width and height needed to fit all the controls
                foreach (KeyValuePair<Control, Point> item in this.LTRLocations)
                {
                    width = Math.Max(width, (item.Value.X + item.Key.Width));
                    height = Math.Max(height, (item.Value.Y + item.Key.Height));
                }
                // In right-to-left the controls keep their distance from the right edge. A change
                // in needed width therefore has to move the panel left and the controls right by
                // the same amount.
                if (handleRTL && this.RightToLeft == RightToLeft.Yes)
                {
                    // In RTL the right side of the panel must be placed in the right position in
                    // the parent before the controls are moved, since moving a control can affect
                    // the Panel's position, if AutoSize causes the Size to change.  
                    // So, determine the shift the controls will need to do, and pre-move
                    // the panel
                    int shift = width - this.Width;
                    Point newLocation = new Point(this.Location.X - shift, this.Location.Y);

                    // Need to move the Location of all the controls to this new location
                    // we know will let them fit without the panel being resized.
                    doingRTLChange = true;
                    // Have to set this member since we are moving the controls outside the 
                    // normal means and we know what we are doing will load to the correct layout but
                    // it will screw up the LTRLocations if we don't avoid the regular LocationChanged events.
                    foreach (Control ctl in this.Controls)
                    {
                        // These moves happen while doingRTLChange is true, so
                        // Control_LocationChanged leaves LTRLocations as it is.
                        ctl.Location = new Point(ctl.Location.X + shift, ctl.Location.Y);
                    }
                    doingRTLChange = false;
                    // Now move the panel to its correct position
                    this.Location = newLocation;
                }
                // The size is the bounding box of the stored left-to-right rectangles, with the
                // origin fixed at 0,0. With no children the panel becomes 0 by 0.
                this.Size = new Size(width, height);
            }

            protected override void OnControlAdded(ControlEventArgs e)
            {
                base.OnControlAdded(e);
                this.AttachEvents(e.Control);
                // Dictionary.Add throws if the same control is already a key. Every added control
                // must be removed through OnControlRemoved before it can be added again.
                this.LTRLocations.Add(e.Control, e.Control.Location);
                this.controlSizes.Add(e.Control, e.Control.Size);

                // Runs after the maps are filled, because UpdateSize reads LTRLocations.
                this.UpdateSize();
            }

            private void AttachEvents(Control ctl)
            {
                ctl.LocationChanged += new EventHandler(Control_LocationChanged);
                ctl.Resize += new EventHandler(Control_Resize);
            }
            private void DetachEvents(Control ctl)
            {
                ctl.LocationChanged -= new EventHandler(Control_LocationChanged);
                ctl.Resize -= new EventHandler(Control_Resize);
            }

            protected override void OnControlRemoved(ControlEventArgs e)
            {
                base.OnControlRemoved(e);
                // Removing a key that is absent is a no-op, so removal never throws here.
                this.LTRLocations.Remove(e.Control);
                this.controlSizes.Remove(e.Control);
                this.DetachEvents(e.Control);
                this.UpdateSize();
            }

            private void Control_LocationChanged(object sender, EventArgs e)
            {
                // LTRLocations stores each child's position as if the panel were left-to-right.
                // Moves made by UpdateSize and OnRightToLeftChanged set doingRTLChange, and this
                // check skips them so they don't overwrite that stored layout.
                if (!this.doingRTLChange)
                {
                    Control ctl = (Control)sender;
                    if (handleRTL && this.RightToLeft == RightToLeft.Yes)
                    {
                        // Store RTL location in dictionary by converting it to what its beginning x value would
                        // be in LeftToRight.  It makes calculations easier.
                        int ltrX = this.Width - ctl.Location.X - ctl.Width;
                        LTRLocations[ctl] = new Point(ltrX, ctl.Location.Y);
                    }
                    else
                    {
                        LTRLocations[ctl] = ctl.Location;
                    }
                    this.UpdateSize();
                }
            }

            /// <summary>
            /// Handles a control resizing.
            /// </summary>
            private void Control_Resize(object sender, EventArgs e)
            {
                // The size is recomputed before the location is adjusted. The location change
                // below fires Control_LocationChanged, which recomputes again with the new width.
                this.UpdateSize();
                Control ctl = (Control)sender;
                // controlSizes holds the size from before this resize. In right-to-left a control
                // that grows by widthDiff moves left by the same amount, so its right edge stays
                // put.
                int widthDiff = ctl.Width - controlSizes[ctl].Width;
                if (handleRTL && this.RightToLeft == RightToLeft.Yes)
                {
                    ctl.Location = new Point(ctl.Location.X - widthDiff, ctl.Location.Y);
                }
                else
                {
                    // Setting the same location raises no LocationChanged, so in left-to-right
                    // this line leaves everything unchanged.
                    ctl.Location = new Point(ctl.Location.X, ctl.Location.Y);
                }
                // Records the new size as the baseline for the next resize.
                controlSizes[ctl] = ctl.Size;
            }

            protected override void OnRightToLeftChanged(EventArgs e)
            {
                base.OnRightToLeftChanged(e);
                // Both loops move controls outside the normal tracking, so location change events
                // must not rewrite LTRLocations here.
                this.doingRTLChange = true;
                if (handleRTL && this.RightToLeft == RightToLeft.Yes)
                {
                    // Set the LTRLocations and then the positions of the controls.
                    foreach (Control c in this.Controls)
                    {
                        // Mirrors each control across the panel width. Example: width 300, control
                        // at X 50 with width 50 lands at X 200.
                        c.Location = new Point(this.Width - (c.Location.X + c.Width), c.Location.Y);
                    }
                }
                else
                {
                    foreach (Control c in this.Controls)
                    {
                        // The indexer throws KeyNotFoundException for a child that has no entry in
                        // LTRLocations.
                        c.Location = this.LTRLocations[c];
                    }
                }
                this.doingRTLChange = false;
            }
        }
    }
}
