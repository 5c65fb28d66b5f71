using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.UI
{
	/// <summary>
	/// Represents a toolstrip (docking or floating toolbar) that can re-order its items when alt is pressed, and
	/// that handles themed rendering of its buttons, menus, and status bar.
	/// </summary>
	public class LfToolStrip : ThemedToolStrip
	{
		private MouseEventHandler itemMouseDown;
		private MouseEventHandler itemMouseMove;
		private MouseEventHandler itemMouseUp;
		private Rectangle mouseDownRect = Rectangle.Empty;
		private ToolStripItem itemBeingMoved;
		bool doingDragDrop;
		bool allowItemReorder = true;

		/// <summary>
		/// Initializes a new instance of the LfToolStrip class.
		/// </summary>
		public LfToolStrip()
		{
			AllowItemReorder = false; 
			//Item re-ordering does not always work correctly 
			//if the ToolStrip has more than one row (of buttons)
			AllowDrop = true;

			itemMouseDown = new MouseEventHandler(OnItemMouseDown);
			itemMouseMove = new MouseEventHandler(OnItemMouseMove);
			itemMouseUp = new MouseEventHandler(OnItemMouseUp);
		}

		/// <summary>
		/// Initializes a new instance of the LfToolStrip class with the items specified
		/// </summary>
		public LfToolStrip(params ToolStripItem[] items)
			: base(items)
		{
			AllowItemReorder = false;
			AllowDrop = true;

			itemMouseDown = new MouseEventHandler(OnItemMouseDown);
			itemMouseMove = new MouseEventHandler(OnItemMouseMove);
			itemMouseUp = new MouseEventHandler(OnItemMouseUp);
		}

		/// <summary>
		/// If true, ToolStrip can accept drag and drop, as well as item reordering via alt and drag/drop
		/// </summary>
		[Browsable(false)]
		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set { base.AllowDrop = value; }
		}

		/// <summary>
		/// Gets or sets whether a user can move the position of a ToolStripItem at run time using drag-and-drop
		/// functionality. By default, it is true, unlike the AllowItemReorder property of the ToolStrip.
		/// You cannot initiate a reorder by simply dragging an item with the mouse at design time. This requires
		/// holding down the Alt key when starting the drag operation.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(true),
		Browsable(true)]
		public bool AllowItemReordering
		{
			get { return allowItemReorder; }
			set { allowItemReorder = value; }
		}

		[Browsable(false)]
		private bool DoingDragDrop
		{
			get { return doingDragDrop; }
			set
			{
				// Only an actual change repaints, to show or remove the indicator.
				if (doingDragDrop != value)
				{
					doingDragDrop = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Processes Windows messages.
		/// A mouse activation always activates the window.
		/// </summary>
		/// <param name="m">The Message to process.</param>
		protected override void WndProc(ref Message m)
		{
			// 0x21 is WM_MOUSEACTIVATE. Base processing runs first, then the result is overwritten
			// with 1, so a click on an inactive window activates it and the click is still
			// delivered to the toolstrip.
			if (m.Msg == WM.MOUSEACTIVATE)
			{
				base.WndProc(ref m);
				m.Result = (IntPtr)1;
				return;
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		protected override void OnItemAdded(ToolStripItemEventArgs e)
		{
			base.OnItemAdded(e);

			// Item-level handlers catch presses that land on an item.
			e.Item.MouseDown += itemMouseDown;
			e.Item.MouseMove += itemMouseMove;
			e.Item.MouseUp += itemMouseUp;
		}

		protected override void OnItemRemoved(ToolStripItemEventArgs e)
		{
			base.OnItemRemoved(e);

			// Unhooking keeps a removed item from still starting drags on this strip.
			e.Item.MouseDown -= itemMouseDown;
			e.Item.MouseMove -= itemMouseMove;
			e.Item.MouseUp -= itemMouseUp;
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			HandleDragEnterOrMove(e);

			if (e.Effect == DragDropEffects.Move)
			{
				DoingDragDrop = true;
			}
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			HandleDragEnterOrMove(e);
			// The indicator follows the mouse, so every drag-over repaints.
			Invalidate();
		}

		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			DoingDragDrop = false;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			if (e.Effect == DragDropEffects.Move)
			{
				string itemName = (string)e.Data.GetData(typeof(string));
				ToolStripItem item = Items[itemName];

				int dropIndex = GetDropIndex(PointToClient(new Point(e.X, e.Y)));

				if (dropIndex != Items.IndexOf(item))
				{
					if (dropIndex > Items.IndexOf(item))
					{
						// Insert takes the item out of its old slot first, so every later index
						// drops by one. For an item at 1 dropped at index 4, inserting at 3 puts
						// it just before the item that was at 4.
						Items.Insert(dropIndex - 1, item);
					}
					else
					{
						// Moving an item toward the front shifts nothing before the drop index, so
						// it is used as is.
						Items.Insert(dropIndex, item);
					}
				}
			}
			// The flag is cleared even when no move happened, so the indicator is removed.
			DoingDragDrop = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (DoingDragDrop)
			{
				bool isRightToLeft = (RightToLeft == RightToLeft.Yes);

				// PaintEventArgs carries no mouse position, so the current cursor position is read
				// and mapped to client coordinates.
				Point mousePointInClientCoords = PointToClient(Control.MousePosition);

				int tmpDropIndex = GetDropIndex(mousePointInClientCoords);

				if (tmpDropIndex != -1)
				{
					Point indicatorPoint = Point.Empty;

					// An index equal to Items.Count means "after the last item". That branch draws
					// the bar after the last displayed item instead.
					if (tmpDropIndex < Items.Count)
					{
						//if the item currently under the mouse is on the overflow or not visible, search back from the left (or right)
						// for the first displayed item, and paint the indicator there.
						if (!Items[tmpDropIndex].IsOnOverflow && Items[tmpDropIndex].Visible)
						{
							indicatorPoint = (isRightToLeft ? new Point(Items[tmpDropIndex].Bounds.Right, Items[tmpDropIndex].Bounds.Top) : Items[tmpDropIndex].Bounds.Location);
						}
						else if (tmpDropIndex > 0)
						{
							bool found = false;

							// When the target item is hidden or on the overflow, the bar goes
							// after the nearest displayed item before it. If there is none,
							// nothing is drawn.
							for (int index = tmpDropIndex - 1; index >= 0; index--)
							{
								if ((!Items[index].IsOnOverflow) && Items[index].Visible)
								{
									indicatorPoint = new Point((isRightToLeft ? Items[index].Bounds.Left : Items[index].Bounds.Right), Items[index].Bounds.Bottom);
									found = true;
									break;
								}
								else if (index == 0)
								{
									break;
								}
							}
							if (!found)
							{
								return;
							}
						}
						else { return; }
					}
					else
					{
						bool found = false;
						for (int index = Items.Count - 1; index >= 0; index--)
						{
							if ((!Items[index].IsOnOverflow) && Items[index].Visible)
							{
								indicatorPoint = new Point((isRightToLeft ? Items[index].Bounds.Left : Items[index].Bounds.Right), Items[index].Bounds.Bottom);
								found = true;
								break;
							}
							else if (index == 0)
							{
								break;
							}
						}
						if (!found)
						{
							return;
						}
					}

					if (Orientation == Orientation.Horizontal)
					{
						// The bar is 2 pixels thick, centered on the point, and inset 2 pixels
						// from each edge. On a strip 25 high it is 21 pixels tall.
						e.Graphics.FillRectangle(System.Drawing.Brushes.Black, indicatorPoint.X - 1, 2, 2, Height - 4);
					}
					else
					{
						e.Graphics.FillRectangle(System.Drawing.Brushes.Black, 2, indicatorPoint.Y - 1, Width - 4, 2);
					}
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			ToolStripItem item = GetItemAt(e.Location);
			if (CanDragItem(item, e))
			{
				// This builds a DragSize box centered on the press. With a 4x4 DragSize and a
				// press at (10,10), the box is (8,8,4,4). The drag starts only once the mouse
				// leaves it.
				int rectX = e.X - (SystemInformation.DragSize.Width / 2);
				int rectY = e.Y - (SystemInformation.DragSize.Height / 2);

				mouseDownRect = new Rectangle(rectX, rectY,
					SystemInformation.DragSize.Width,
					SystemInformation.DragSize.Height);

				itemBeingMoved = item;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (CanStartDragDrop(itemBeingMoved, e))
			{
				mouseDownRect = Rectangle.Empty;
				// mouseDownRect was cleared just above, so further moves during or after this drag
				// cannot start a second one until a new Alt+left press sets the rectangle again.
				itemBeingMoved.DoDragDrop(itemBeingMoved.Name, DragDropEffects.Move);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// Releasing the button cancels any pending drag start.
			mouseDownRect = Rectangle.Empty;
			itemBeingMoved = null;
			DoingDragDrop = false;
		}

		protected virtual void OnItemMouseDown(object sender, MouseEventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			if (CanDragItem(item, e))
			{
				// Item mouse coordinates are relative to the item. Adding Bounds converts them to
				// toolstrip coordinates, the same space OnMouseDown uses.
				int rectX = item.Bounds.X + e.X - (SystemInformation.DragSize.Width / 2);
				int rectY = item.Bounds.Y + e.Y - (SystemInformation.DragSize.Height / 2);

				mouseDownRect = new Rectangle(rectX, rectY,
					SystemInformation.DragSize.Width,
					SystemInformation.DragSize.Height);
			}
		}

		protected virtual void OnItemMouseMove(object sender, MouseEventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;

			if (CanStartDragDrop(item, e))
			{
				mouseDownRect = Rectangle.Empty;
				item.DoDragDrop(item.Name, DragDropEffects.Move);
			}
		}

		protected virtual void OnItemMouseUp(object sender, MouseEventArgs e)
		{
			mouseDownRect = Rectangle.Empty;
			DoingDragDrop = false;
		}

		bool CanDragItem(ToolStripItem item, MouseEventArgs e)
		{
			return
				item != null &&
				AllowItemReordering &&
				Control.ModifierKeys == Keys.Alt &&
				e.Button == MouseButtons.Left &&
				!item.IsOnOverflow &&
				!String.IsNullOrEmpty(item.Name);
		}

		bool CanStartDragDrop(ToolStripItem item, MouseEventArgs e)
		{
			return
				item != null &&
				AllowItemReordering &&
				Control.ModifierKeys == Keys.Alt &&
				e.Button == MouseButtons.Left &&
				mouseDownRect != Rectangle.Empty &&
				!mouseDownRect.Contains(e.Location) &&
				!item.IsOnOverflow &&
				!String.IsNullOrEmpty(item.Name);
		}

		void HandleDragEnterOrMove(DragEventArgs e)
		{
			// Only string data that names an existing item gets the Move effect. Any other drag
			// keeps its default effect and is ignored on drop.
			if (e.Data.GetDataPresent(typeof(string)))
			{
				string itemName = (string)e.Data.GetData(typeof(string));

				if (Items.ContainsKey(itemName))
				{
					e.Effect = DragDropEffects.Move;
				}
			}
		}

		/// <summary>
		/// Returns the index of an item in the ToolStrip at a certain position
		/// </summary>
		/// <param name="p">The position on the ToolStrip, in client coordinates</param>
		/// <returns>The drop index, or -1 if none is found</returns>
		int GetDropIndex(Point p)
		{
			List<int> distances = new List<int>();
			foreach (ToolStripItem item in Items)
			{
				Rectangle bounds = item.Bounds;

				if (!item.IsOnOverflow)
				{
					if (item.Visible)
					{
						if (Orientation == Orientation.Horizontal)
						{
							// Each visible item contributes its midpoint. The result is the first
							// index whose midpoint lies past the mouse, meaning "insert before
							// that item". With midpoints 10 and 30 on a strip 60 wide, x=20 gives
							// 1, and x=50 gives 2, the end.
							distances.Add(bounds.Left + (bounds.Width / 2));
						}
						else
						{
							distances.Add(bounds.Top + (bounds.Height / 2));
						}
					}
					else
					{
						//not visible, add the smallest possible value so it is never matched
						distances.Add(Int32.MinValue);
					}
				}
			}
			//add the end of the ToolStrip
			if (Orientation == Orientation.Horizontal)
			{
				if (RightToLeft == RightToLeft.No)
				{
					// The strip's full length is a final entry, so a point past the last midpoint
					// returns Items.Count, meaning "append".
					distances.Add(Width);
				}
				else
				{
					distances.Insert(0, Width);
				}
			}
			else
			{
				distances.Add(Height);
			}

			// Only the coordinate along the strip's orientation decides the slot.
			int position = (Orientation == Orientation.Horizontal) ? p.X : p.Y;

			if (RightToLeft == RightToLeft.No || Orientation == Orientation.Vertical)
			{
				for (int i = 0; i < distances.Count; i++)
				{
					if (position < distances[i]) return i;
				}
			}
			else
			{
				for (int i = distances.Count - 1; i >= 0; i--)
				{
					if (position < distances[i]) return i;
				}
			}
			return -1;
		}
	}
}
