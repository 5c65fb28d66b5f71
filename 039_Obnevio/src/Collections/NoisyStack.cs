using System;
using System.Collections;

using System.Collections.Generic;

namespace Obnevio.Collections
{
	/// <summary>
	/// Represents a simple last-in-first-out (LIFO) collection of objects that raises events when its contents change.
	/// </summary>
	public class NoisyStack<T> : Stack<T>
	{
		/// <summary>
		/// Defines the ItemPushed event handler.
		/// </summary>
		public event ItemPushedEventHandler ItemPushed;

		/// <summary>
		/// Defines the ItemPopped event handler.
		/// </summary>
		public event ItemPoppedEventHandler ItemPopped;

		/// <summary>
		/// Defines the ContentsChanged event handler.
		/// </summary>
		public event ContentsChangedEventHandler ContentsChanged;

		/// <summary>
		/// Delegate for initializing the ItemsCleared event using the <see cref="NoisyStack&lt;T&gt;.OnCleared"/> method.
		/// </summary>
		public event ItemsClearedEventHandler ItemsCleared;

		/// <summary>
		/// Inserts an object at the top of the <see cref="NoisyStack&lt;T&gt;"/>.
		/// </summary>
		/// <param name="item">The <see cref="T"/> to push onto the <see cref="NoisyStack&lt;T&gt;"/>. The value
		/// can be a null reference (Nothing in Visual Basic).</param>
		/// <exception cref="NotSupportedException">The <see cref="NoisyStack&lt;T&gt;"/> is read-only.</exception>
		public new void Push(T item)
		{
			// Same order as NoisyList: the stack is changed first, then ItemPushed, then
			// ContentsChanged. These members hide Stack<T> with new, so a push through a Stack<T>
			// reference raises nothing.
			base.Push (item);
			OnItemPushed (this, new ItemPushedEventArgs (item));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removes and returns the object at the top of the <see cref="NoisyStack&lt;T&gt;"/>.
		/// </summary>
		/// <returns>The <see cref="T"/> removed from the top of the <see cref="NoisyStack&lt;T&gt;"/>.</returns>
		/// <exception cref="InvalidOperationException">The <see cref="NoisyStack&lt;T&gt;"/> is empty.</exception>
		/// <exception cref="NotSupportedException">The <see cref="NoisyStack&lt;T&gt;"/> is read-only.</exception>
		public new T Pop()
		{
			// On an empty stack Stack<T>.Pop throws InvalidOperationException before any event is
			// raised.
			T item = base.Pop();
			OnItemPopped (this, new ItemPoppedEventArgs (item));
			OnContentsChanged(this, EventArgs.Empty);
			return item;
		}

		/// <summary>
		/// Removes all objects from the <see cref="NoisyStack&lt;T&gt;"/>.
		/// </summary>
		/// <exception cref="NotSupportedException">The <see cref="NoisyStack&lt;T&gt;"/> is read-only.</exception>
		public new void Clear()
		{
			// Stack<T>(IEnumerable) pushes items in enumeration order, and a stack enumerates from
			// top to bottom, so the snapshot comes out reversed. For example, after pushing 1, 2,
			// 3, this stack enumerates 3, 2, 1, and the snapshot enumerates 1, 2, 3.
			IEnumerable<T> tempList = new Stack<T>(this);
			base.Clear ();
			// ItemsCleared and ContentsChanged fire even when the stack was already empty.
			OnCleared(this, new ItemsClearedEventArgs(tempList));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called by all <see cref="NoisyStack&lt;T&gt;"/> methods that push items onto the stack.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public void OnItemPushed(object sender, ItemPushedEventArgs e)
		{
			// Unlike NoisyList, these raise methods are not virtual, so a derived class cannot
			// intercept them. Handlers run synchronously after the stack has changed.
			if (ItemPushed != null)
			{
				ItemPushed(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyStack&lt;T&gt;"/> methods that pop items off the stack.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public void OnItemPopped(object sender, ItemPoppedEventArgs e)
		{
			if (ItemPopped != null)
			{
				ItemPopped(sender, e);
			}
		}

		/// <summary>
		/// Called whenever the contents of the stack changes.  Encompasses the other methods.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public void OnContentsChanged(object sender, EventArgs e)
		{
			if (ContentsChanged != null)
			{
				ContentsChanged(sender, e);
			}
		}

		/// <summary>
		/// Called whenever the stack gets cleared.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public void OnCleared(object sender, ItemsClearedEventArgs e)
		{
			if (ItemsCleared != null)
			{
				ItemsCleared(sender, e);
			}
		}

		/// <summary>
		/// Information for the <see cref="NoisyStack&lt;T&gt;.ItemPushed"/> event.
		/// </summary>
		public class ItemPushedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the item involved with the event.
			/// </summary>
			private T item;

			/// <summary>
			/// Creates a new <see cref="NoisyStack&lt;T&gt;.ItemPushedEventArgs"/> instance.
			/// </summary>
			/// <param name="item">The item involved with the event.</param>
			public ItemPushedEventArgs(T item) : base()
			{
				this.item = item;
			}

			/// <summary>
			/// Gets the item stored in these args.
			/// </summary>
			public T Item
			{
				get { return item; }
			}
		}

		/// <summary>
		/// Information for the <see cref="NoisyStack&lt;T&gt;.ItemPopped"/> event.
		/// </summary>
		public class ItemPoppedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the item involved with the event.
			/// </summary>
			private T item;

			/// <summary>
			/// Creates a new <see cref="NoisyStack&lt;T&gt;.ItemPoppedEventArgs"/> instance.
			/// </summary>
			/// <param name="item">The item involved with the event.</param>
			public ItemPoppedEventArgs(T item) : base()
			{
				this.item = item;
			}

			/// <summary>
			/// Gets the item stored in these args.
			/// </summary>
			public T Item
			{
				get { return item; }
			}
		}

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyStack&lt;T&gt;.ItemsCleared"/> event.
		/// </summary>
		public class ItemsClearedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the objects that were cleared from the stack.
			/// </summary>
			private IEnumerable<T> collection;

			/// <summary>
			/// Creates a new <see cref="NoisyStack&lt;T&gt;.ItemsClearedEventArgs"/> instance.
			/// </summary>
			/// <param name="collection">The objects that were cleared from the stack.</param>
			public ItemsClearedEventArgs(IEnumerable<T> collection) : base()
			{
				// The collection is the snapshot taken in Clear. It is ordered bottom first.
				this.collection = collection;
			}

			/// <summary>
			/// Gets the collection stored in the args.
			/// </summary>
			public IEnumerable<T> Collection
			{
				get { return collection; }
			}
		}

		/// <summary>
		/// Defines the event signature for the ItemPushed handler.
		/// </summary>
		public delegate void ItemPushedEventHandler(object sender, ItemPushedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemPopped handler.
		/// </summary>
		public delegate void ItemPoppedEventHandler(object sender, ItemPoppedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ContentsChanged handler.
		/// </summary>
		public delegate void ContentsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemsCleared event handler.
		/// </summary>
		public delegate void ItemsClearedEventHandler(object sender, ItemsClearedEventArgs e);
	}
}
