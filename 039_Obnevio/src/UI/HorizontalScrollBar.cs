// The horizontal counterpart of VerticalScrollBar, for the toolbox scroll arrows.
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
	public class HorizontalScrollBar: System.Windows.Forms.HScrollBar, IScrollBarEx, IScrollBar
	{
		public event ScrollEventHandler Scrolled;
		int cumulativeScroll;
		int previousValue;

		#region IScrollBar Interface
		int IScrollBar.SmallChange { get { return this.SmallChange; } }
		int IScrollBar.Minimum { get { return this.Minimum; } }
		int IScrollBar.Value { get { return this.Value; } }
		int IScrollBar.Width { get { return this.Width; } }
		int IScrollBar.Height { get { return this.Height; } }
		#endregion

		#region Public Base Property 'hiding' hackism
		public new int Maximum
		{
			get
			{
				return base.Maximum;
			}
			set
			{
				base.Maximum = value;
				// Changing the range can make the bar needed or unneeded, so visibility and
				// enabled state are recomputed.
				this.UpdateState();
			}
		}
		#endregion Public Base Property 'hiding' hackism

		bool captureInputKeys = true;
		/// <summary>
		/// Gets/Sets whether this object should capture keystrokes so that is can
		/// be scrolled by the Arrow keys/etc.
		/// </summary>
		public bool CaptureInputKeys
		{
			get
			{
				return captureInputKeys;
			}
			set
			{
				captureInputKeys = value;
			}
		}

		bool hideWhenNotNeeded = true;
		/// <summary>
		/// Gets/Sets whether this scrollbar should be hidden if it is not
		/// needed or disabled if it is not needed.
		/// </summary>
		public bool HideWhenNotNeeded
		{
			get
			{
				return hideWhenNotNeeded;
			}
			set
			{
				if (hideWhenNotNeeded != value)
				{
					hideWhenNotNeeded = value;
					this.UpdateState();
				}
			}
		}

		/// <summary>
		/// Gets/Sets the LargeChange which must be a positive number.
		/// </summary>
		public new int LargeChange
		{
			get 
			{
				return base.LargeChange;
			}

			set
			{
				// Values below 1 become 1, keeping the page size positive.
				base.LargeChange = Math.Max(value, 1);

				// SmallChange tracks LargeChange: one fifth above 10, otherwise the same value,
				// never below 1. LargeChange 50 gives SmallChange 10; LargeChange 7 gives 7.
				this.SmallChange = Math.Max(value > 10 ? value / 5 : value, 1);
				this.UpdateState();
			}
		}

		/// <summary>
		///  Gets the largest value available in the current configuration of this
		///  instance's Minimum/Maximum/LargeChange.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Setting the 'Value' to a value larger than this value will result in
		/// the base class setting Value to the result of Min(Value, MaximumScrollValue)
		/// unless you explicitly set the Maximum property larger than this value.
		/// </para>
		/// <para>
		/// The reason the base class is considered as such is that it thinks that
		/// Maximum is always the Maximum value that the associated .Value property can
		/// have whereas in reality Maximum is the 'absolute' maximum value that this
		/// value can have where the maximum vale the Value property can have without
		/// exception is (Maximum - LargeChange).
		/// </para>
		/// </remarks>
		public int MaximumScrollValue
		{
			get
			{
				// With Maximum 100 and LargeChange 10 this is 91, the highest Value the user can
				// reach by dragging; Minimum is not taken into account.
				return Maximum - LargeChange + 1;
			}
		}

		bool isVisible = true;
		///<summary>
		/// Gets whether this HorizontalScrollBar is visible or not.
		///</summary>
		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
		}

		bool useCumulativeScroll = true;
		/// <summary>
		/// Gets/Sets whether this object should throttle scrolling so that scroll
		/// events are not sent until the mouse button is released.
		/// </summary>
		public bool UseCumulativeScroll
		{
			get 
			{
				return useCumulativeScroll;
			}

			set
			{
				useCumulativeScroll = value;
			}
		}

		protected override void SetVisibleCore(bool value)
		{
			// Records the requested visibility, which can differ from Visible when a parent is
			// hidden.
			isVisible = value;
			base.SetVisibleCore(value);
		}

		/// <summary>
		/// Provides the specified scroll amount as the amount to scroll in ScrollBarEx.IScrollBarEx form.
		/// </summary>
		/// <param name="scrollAmount">The amount to scroll.</param>
		/// <returns>
		///   The amount actually scrolled which can be different from the specified scroll amount if the 
		///   requested value causes the scroll to move outside the specified range.
		/// </returns>
		public int Scroll(int scrollAmount)
		{
			if (scrollAmount == 0)
			{
				return 0;
			}

			// Clamps against zero rather than Minimum; the returned amount is the clamped one, so
			// callers can tell how far the bar really moved.
			if (Value + scrollAmount < 0)
			{
				scrollAmount = - Value;
			}
			else if (Value + scrollAmount > MaximumScrollValue)
			{
				scrollAmount = MaximumScrollValue - Value;
			}
			this.Value += scrollAmount;

			return scrollAmount;
		}

		/// <summary>
		///  Scrolls to the specified value.
		/// </summary>
		/// <param name="value">The value to scroll to</param>
		/// <returns>The amount scrolled.</returns>
		public int ScrollTo(int value)
		{
			// Returns the clamped target position, not the distance moved, despite the doc
			// comment.
			if (value < 0)
			{
				value = 0;
			}
			else if (value > MaximumScrollValue)
			{
				value = MaximumScrollValue;
			}

			this.Value = value;
			return value;
		}

		/// <summary>
		/// Scroll this scrollbar in the direction and amount required
		/// to bring the area specified by the parameters into view.
		/// </summary>
		/// <param name="y">
		///   The scroll range value (horizontal position) to start at.  If this is less than the
		///   Minimum this value will be set to Minimum.
		/// </param>
		/// <param name="height">
		///   The height of the scroll range value area to bring into view.
		///   If this is less than one this value will be set to one.
		/// </param>
		/// <returns>void.</returns>
		/// <remarks>
		/// If the area to bring into view was already visible this method
		/// will do nothing.  If the area to bring into view was not visible
		/// then this method will scroll the minimum amount required to bring
		/// the area into view.
		/// </remarks>
		public void ScrollIntoView(int y, int height)
		{
			ScrollIntoView(y, height, false);
		}

		/// <summary>
		/// Scroll this scrollbar in the direction and amount required
		/// to bring the area specified by the parameters into view.
		/// </summary>
		/// <param name="y">
		///   The scroll range value (horizontal position) to start at.  If this is less than the
		///   Minimum this value will be set to Minimum.
		/// </param>
		/// <param name="height">
		///   The height of the scroll range value area to bring into view.
		///   If this is less than one this value will be set to one.
		/// </param>
		/// <param name="centerWithinView">If true, center the area, if possible, within the scroll view.</param>
		/// <returns>void.</returns>
		/// <remarks>
		/// If the area to bring into view was already visible this method
		/// will do nothing.  If the area to bring into view was not visible
		/// then this method will scroll the minimum amount required to bring
		/// the area into view.
		/// </remarks>
		public void ScrollIntoView(int y, int height, bool centerWithinView)
		{
			int top = this.Value;
			int bottom = this.Value + this.LargeChange;

			if (centerWithinView)
			{
				// Shrinks the window from both sides so the area must sit in the middle to count
				// as visible. A negative overage, when height exceeds LargeChange, widens the
				// window instead.
				int overage = (this.LargeChange - height) / 2;
				top += overage;
				bottom -= overage;
			}

			// Both ends of the area must lie inside the window; partial visibility still scrolls.
			if (y >= top && (y + height) <= bottom)
			{
				// We're fully in view; we default to this case to eliminate potential
				// flickering which could occur if we dealt with the various partially-
				// in-view cases as well anyway and the caller made a series of calls
				// to this method, relying upon this behavior, etc.
			}
			else
			{
				int toScroll_MoveDown = y - top;
				int toScroll_MoveUp = y + height - bottom;
				// Scrolling down by a negative amount moves up to bring the top edge into view. An
				// area at least one page tall is always aligned by its top.
				if (toScroll_MoveDown < 0 || height >= this.LargeChange)
				{
					// Always prefer the operation which requires the least adjustment so
					// first check if this operation is still necessary.
					// Note: If it's more than one scroll unit's worth to move, we'll just
					// do the ScrollIntoView thing.
					this.Scroll(toScroll_MoveDown);
				}
				else if (toScroll_MoveUp > 0 && height < this.LargeChange)
				{
					// We only need at all if we're not fully in view AND we're not
					// more than one scroll unit's worth to move so we should use
					// ScrollIntoView.
					this.Scroll(toScroll_MoveUp);
				}
			}
		}

		/// <summary>
		/// Determines whether this horizontal scroll bar can scroll in the specified direction.
		/// </summary>
		/// <param name="left">if set to <c>true</c> [left].</param>
		public bool CanScroll(bool left)
		{
			if (left)
			{
				return ((Visible == true) && (Enabled == true) && (Value > 0));
			}
			else
			{
				return ((Visible == true) && (Enabled == true) && (Value < MaximumScrollValue));
			}
		}

		public bool CanScroll(ScrollDirection direction)
		{
			if (direction == ScrollDirection.Up || direction == ScrollDirection.Down)
			{
				throw new ArgumentException("Horizontal scroll bars can't scroll up or down.", "direction");
			}
			return CanScroll(direction == ScrollDirection.Left);
		}

		void IScrollBarEx.ScrollIntoView(int start, int size)
		{
			this.ScrollIntoView(start, size);
		}

		protected override void OnScroll(ScrollEventArgs e)
		{
			base.OnScroll(e);

			if (this.UseCumulativeScroll == true)
			{
				int toScroll = e.NewValue - e.OldValue;
				if (toScroll == 0)
				{
					if (cumulativeScroll != 0)
					{
						// A zero-delta scroll event closes a drag; one EndScroll is raised
						// covering the whole accumulated movement, from Value minus the total to
						// Value.
						OnScrolled(new ScrollEventArgs(ScrollEventType.EndScroll, Value-cumulativeScroll, Value, ScrollOrientation.HorizontalScroll));
						cumulativeScroll = 0;
					}
				}
				else
				{
					// Movement during a drag is only summed here; OnValueChanged stays silent
					// while this total is non-zero.
					cumulativeScroll += toScroll;
				}
			}
		}

		protected virtual void OnScrolled(ScrollEventArgs e)
		{
			if (Scrolled != null)
			{
				Scrolled(this, e);
			}
		}

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged (e);

			// When throttling is off, or no drag is in progress, every value change is reported at
			// once as an EndScroll from the last reported value.
			if (cumulativeScroll == 0 || this.UseCumulativeScroll == false)
			{
				OnScrolled(new ScrollEventArgs(ScrollEventType.EndScroll, previousValue, this.Value, ScrollOrientation.HorizontalScroll));
			}

			// Updated on every change, including suppressed ones, so the next immediate report
			// starts from the current value.
			previousValue = Value;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if (this.CaptureInputKeys == false)
			{
				// Each test is a bitwise mask on the key code, so other keys that share these bits
				// are also refused as input keys.
				if ((keyData & Keys.Up) == Keys.Up
					|| (keyData & Keys.Down) == Keys.Down
					|| (keyData & Keys.Left) == Keys.Left
					|| (keyData & Keys.Right) == Keys.Right
					|| (keyData & Keys.PageUp) == Keys.PageUp
					|| (keyData & Keys.PageDown) == Keys.PageDown
					|| (keyData & Keys.Home) == Keys.Home
					|| (keyData & Keys.End) == Keys.End)
				{
					// Returning false lets the form or parent handle navigation keys instead of
					// this bar.
					return false;
				}
			}
			
			return base.IsInputKey (keyData);
		}

		/// <summary>
		///  Updates the Enabled and Visible state of this instance.
		/// </summary>
		void UpdateState()
		{
			if (this.HideWhenNotNeeded == true)
			{
				// Hiding is decided by MaximumScrollValue being exactly zero; Enabled is forced on
				// so the bar works once it is shown again.
				Visible = MaximumScrollValue != 0;
				Enabled = true;
			}
			else
			{
				// When hiding is off, the bar stays visible and is only disabled while there is
				// nothing to scroll.
				Visible = true;
				Enabled = MaximumScrollValue != 0;
			}
		}
	}
}
