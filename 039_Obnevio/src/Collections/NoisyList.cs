using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.Collections
{
	/// <summary>
	/// Represents a strongly typed list of objects that can be accessed by index. Provides events notifying
	/// the calling class of such methods as Add and Remove.
	/// </summary>
	/// <typeparam name="T">The type of the elements contained in the list.</typeparam>
	[Serializable]
	public class NoisyList<T> : List<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
	{
		/// <summary>
		/// Delegate for initializing the ItemAdded event using the <see cref="NoisyList&lt;T&gt;.OnItemAdded"/> method.
		/// </summary>
		public event ItemAddedEventHandler ItemAdded;

		/// <summary>
		/// Delegate for initializing the ItemRangeAdded event using the <see cref="NoisyList&lt;T&gt;.OnItemRangeAdded"/> method.
		/// </summary>
		public event ItemRangeAddedEventHandler ItemRangeAdded;

		/// <summary>
		/// Delegate for initializing the ItemInserted event using the <see cref="NoisyList&lt;T&gt;.OnItemInserted"/> method.
		/// </summary>
		public event ItemInsertedEventHandler ItemInserted;

		/// <summary>
		/// Delegate for initializing the ItemRangeInserted event using the <see cref="NoisyList&lt;T&gt;.OnItemRangeInserted"/> method.
		/// </summary>
		public event ItemRangeInsertedEventHandler ItemRangeInserted;

		/// <summary>
		/// Delegate for initializing the ItemRemoved event using the <see cref="NoisyList&lt;T&gt;.OnItemRemoved"/> method.
		/// </summary>
		public event ItemRemovedEventHandler ItemRemoved;

		/// <summary>
		/// Delegate for initializing the RemoveAllItems event using the <see cref="NoisyList&lt;T&gt;.OnRemoveAllItems"/> method.
		/// </summary>
		public event RemoveAllItemsEventHandler RemoveAllItems;

		/// <summary>
		/// Delegate for initializing the ItemRemovedAt event using the <see cref="NoisyList&lt;T&gt;.OnItemRemovedAt"/> method.
		/// </summary>
		public event ItemRemovedAtEventHandler ItemRemovedAt;

		/// <summary>
		/// Delegate for initializing the ContentsChanged event using the <see cref="NoisyList&lt;T&gt;.OnContentsChanged"/> method.
		/// </summary>
		public event ContentsChangedEventHandler ContentsChanged;

		/// <summary>
		/// Delegate for initializing the ItemsCleared event using the <see cref="NoisyList&lt;T&gt;.OnCleared"/> method.
		/// </summary>
		public event ItemsClearedEventHandler ItemsCleared;

		/// <summary>
		/// Creates a new <see cref="NoisyList&lt;T&gt;"/> instance.
		/// </summary>
		public NoisyList() : base() {}

		/// <summary>
		/// Creates a new <see cref="NoisyList&lt;T&gt;"/> instance that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
		/// </summary>
		/// <param name="collection">The collection whose elements are copied to the new list.</param>
		public NoisyList(IEnumerable<T> collection) : base( collection ) {}

		/// <summary>
		/// Creates a new <see cref="NoisyList&lt;T&gt;"/> instance that is empty and has the specified initial capacity.
		/// </summary>
		/// <param name="capacity">The number of elements that the new list can initially store.</param>
		public NoisyList(int capacity) : base( capacity ) {}

		/// <summary>
		/// Adds an object to the end of the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		/// <param name="item">The object to add to the end of the <see cref="NoisyList&lt;T&gt;"/>. The value can be a null reference (Nothing in Visual Basic).</param>
		public new void Add(T item)
		{			
			// The list is changed first, then the specific event fires, then ContentsChanged, so
			// handlers see the new contents. If a handler throws, the change has already happened
			// and the later events are not raised.
			base.Add (item);
			OnItemAdded (this, new ItemAddedEventArgs (item));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="NoisyList&lt;T&gt;"/>.</param>
		public new void AddRange(IEnumerable<T> collection)
		{
			// The event args hold the caller's enumerable itself, not a copy. A deferred sequence
			// is enumerated again whenever a handler reads it and may then yield different items.
			base.AddRange (collection);
			OnItemRangeAdded (this, new ItemRangeAddedEventArgs (collection));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Inserts an element into the <see cref="NoisyList&lt;T&gt;"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be a null reference (Nothing in Visual Basic).</param>
		public new void Insert(int index, T item)
		{
			base.Insert (index, item);
			// Index is the position the item now occupies. Elements from that position onward have
			// moved up by one.
			OnItemInserted (this, new ItemInsertedEventArgs (index, item));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Inserts the elements of a collection into the <see cref="NoisyList&lt;T&gt;"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the new elements should be inserted.</param>
		/// <param name="collection">The collection whose elements should be inserted into the <see cref="NoisyList&lt;T&gt;"/>.</param>
		public new void InsertRange(int index, IEnumerable<T> collection)
		{
			// Index is where the first inserted element now sits. The collection is passed by
			// reference, as in AddRange.
			base.InsertRange (index, collection);
			OnItemRangeInserted (this, new ItemRangeInsertedEventArgs (index, collection));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		/// <param name="item">The object to remove from the <see cref="NoisyList&lt;T&gt;"/>. The value can be a null reference (Nothing in Visual Basic) for reference types.</param>
		/// <returns>
		/// <b>true</b> if item is successfully removed; otherwise, <b>false</b>. This method also returns <b>false</b> if item was not found in the <see cref="NoisyList&lt;T&gt;"/>.
		/// </returns>
		public new bool Remove(T item)
		{
			bool retVal = base.Remove(item);
			if (retVal)
			{
				OnItemRemoved (this, new ItemRemovedEventArgs (item));
				OnContentsChanged(this, EventArgs.Empty);
			}
			return retVal;
		}

		/// <summary>
		/// Removes the all elements that match the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="match">The Predicate delegate that defines the conditions of the elements to remove.</param>
		/// <returns>The number of elements removed from the List&lt;T&gt; .</returns>
		public new int RemoveAll(Predicate<T> match)
		{
			// FindAll must run before base.RemoveAll, because the matching items are gone
			// afterwards. The predicate is therefore called twice per element. It must give the
			// same answer both times, or the reported items will differ from those actually
			// removed.
			IEnumerable<T> predicateList = this.FindAll(match);
			int retVal = base.RemoveAll (match);
			OnRemoveAllItems (this, new RemoveAllItemsEventArgs (match, predicateList));
			OnContentsChanged(this, EventArgs.Empty);
			return retVal;
		}		

		/// <summary>
		/// Removes the element at the specified index of the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public new void RemoveAt(int index)
		{
			// The item is read before removal so the event can report it. An out-of-range index
			// throws here, before anything changes and before any event fires.
			T removedItem = this[index];
			base.RemoveAt(index);			
			OnItemRemovedAt (this, new ItemRemovedAtEventArgs (index, removedItem));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removes all elements from the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		public new void Clear()
		{
			// This snapshot must be taken before base.Clear, which empties this list. Handlers get
			// the snapshot through ItemsCleared. No per-item ItemRemoved events are raised.
			IEnumerable<T> tempList = new List<T>(this);
			base.Clear();
			OnCleared(this, new ItemsClearedEventArgs(tempList));
			OnContentsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Merges the list with the given list.
		/// </summary>
		/// <param name="list">The list to be merged, will not be modified.</param>
		public void Merge(NoisyList<T> list)
		{
			// Membership uses Contains with default equality. Each new item goes through this.Add,
			// so each one raises its own ItemAdded and ContentsChanged. Items added earlier in
			// this loop are seen by Contains, so duplicates within list are added only once.
			foreach(T item in list)
			{
				if (!this.Contains(item))
				{
					this.Add(item);
				}
			}
		}

		/// <summary>
		/// Merges the list with the given list.
		/// </summary>
		/// <param name="list">The list to be merged, will not be modified.</param>
		/// <param name="comparison">Used to compare the items in the lists, where two list items that return the same value 
		/// are considered to be the same.</param>
		public void Merge(NoisyList<T> list, Comparison<T> comparison)
		{
			// Two items count as the same when comparison returns 0. The inner scan also covers
			// items added earlier in this call, so repeats within list are added only once. The
			// cost is the product of the two list lengths.
			foreach(T item in list)
			{
				bool isFound = false;
				foreach(T myItem in this)
				{
					if (comparison(item, myItem) == 0)
					{
						isFound = true;
					}
				}
				if (!isFound)
				{
					this.Add(item);
				}
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that add a new item to the list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemAdded(object sender, ItemAddedEventArgs e)
		{
			// Handlers run synchronously on the calling thread, after the list has changed. These
			// methods are virtual; an override that does not call the base method stops the event
			// from reaching subscribers.
			if (ItemAdded != null)
			{
				ItemAdded(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that add a new range item to the list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemRangeAdded(object sender, ItemRangeAddedEventArgs e)
		{
			if (ItemRangeAdded != null)
			{
				ItemRangeAdded(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that adds an item at a given index.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemInserted(object sender, ItemInsertedEventArgs e)
		{
			if (ItemInserted != null)
			{
				ItemInserted(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that adds an item's range at a given index.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemRangeInserted(object sender, ItemRangeInsertedEventArgs e)
		{
			if (ItemRangeInserted != null)
			{
				ItemRangeInserted(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that remove an item from the list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that remove all the items from the list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnRemoveAllItems(object sender, RemoveAllItemsEventArgs e)
		{
			if (RemoveAllItems != null)
			{
				RemoveAllItems(sender, e);
			}
		}

		/// <summary>
		/// Called by all <see cref="NoisyList&lt;T&gt;"/> methods that remove an item from the list at a given index.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnItemRemovedAt(object sender, ItemRemovedAtEventArgs e)
		{
			if (ItemRemovedAt != null)
			{
				ItemRemovedAt(sender, e);
			}
		}

		/// <summary>
		/// Called whenever the contents of the list changes.  Encompasses the other methods.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnContentsChanged(object sender, EventArgs e)
		{
			// This fires after every change made through the methods above, including Merge (once
			// per added item) and Clear.
			if (ContentsChanged != null)
			{
				ContentsChanged(sender, e);
			}
		}

		/// <summary>
		/// Called whenever the list gets cleared
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">Args used for the event.</param>
		public virtual void OnCleared(object sender, ItemsClearedEventArgs e)
		{
			if (ItemsCleared != null)
			{
				ItemsCleared(sender, e);
			}
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="NoisyList&lt;T&gt;"/>.
		/// </summary>
		/// <param name="item">The object to locate.</param>
		/// <returns>The index of the item if found; otherwise, -1.</returns>
		int IList<T>.IndexOf(T item)
		{
			// The class lists IList<T> and ICollection<T> again in its base list. Because of that,
			// these explicit members replace the List<T> mappings, and calls through those
			// interfaces reach the event-raising methods. Calls through a List<T> reference still
			// reach the base members and raise nothing.
			return base.IndexOf(item);
		}

		/// <summary>
		/// Inserts an element into the <see cref="NoisyList&lt;T&gt;"/> at the specified index, raising the list events.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert.</param>
		void IList<T>.Insert(int index, T item)
		{
			Insert(index, item);
		}

		/// <summary>
		/// Removes the element at the specified index, raising the list events.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		void IList<T>.RemoveAt(int index)
		{
			RemoveAt(index);
		}

		/// <summary>
		/// Adds an object to the end of the <see cref="NoisyList&lt;T&gt;"/>, raising the list events.
		/// </summary>
		/// <param name="item">The object to add.</param>
		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		/// <summary>
		/// Removes all elements from the <see cref="NoisyList&lt;T&gt;"/>, raising the list events.
		/// </summary>
		void ICollection<T>.Clear()
		{
			Clear();
		}

		/// <summary>
		/// Removes the first occurrence of a specific object, raising the list events.
		/// </summary>
		/// <param name="item">The object to remove.</param>
		/// <returns><b>true</b> if item is successfully removed; otherwise, <b>false</b>.</returns>
		bool ICollection<T>.Remove(T item)
		{
			return Remove(item);
		}

		/// <summary>
		/// Defines the event signature for the ItemAdded event handler.
		/// </summary>
		public delegate void ItemAddedEventHandler(object sender, ItemAddedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemRangeAdded event handler.
		/// </summary>
		public delegate void ItemRangeAddedEventHandler(object sender, ItemRangeAddedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemInserted event handler.
		/// </summary>
		public delegate void ItemInsertedEventHandler(object sender, ItemInsertedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemRangeInserted event handler.
		/// </summary>
		public delegate void ItemRangeInsertedEventHandler(object sender, ItemRangeInsertedEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemRemoved event handler.
		/// </summary>
		public delegate void ItemRemovedEventHandler(object sender, ItemRemovedEventArgs e);

		/// <summary>
		/// Defines the event signature for the RemoveAllItems event handler.
		/// </summary>
		public delegate void RemoveAllItemsEventHandler(object sender, RemoveAllItemsEventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemRemovedAt event handler.
		/// </summary>
		public delegate void ItemRemovedAtEventHandler(object sender, ItemRemovedAtEventArgs e);
		
		/// <summary>
		/// Defines the event signature for the ContentsChanged event handler.
		/// </summary>
		public delegate void ContentsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Defines the event signature for the ItemsCleared event handler.
		/// </summary>
		public delegate void ItemsClearedEventHandler(object sender, ItemsClearedEventArgs e);

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemAdded"/> event.
		/// </summary>
		public class ItemAddedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the item that has been added to the list.
			/// </summary>
			private T item = default(T);

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemAddedEventArgs"/> instance.
			/// </summary>
			/// <param name="item">The item that has been added to the list.</param>
			public ItemAddedEventArgs(T item) : base()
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
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemRangeAdded"/> event.
		/// </summary>
		public class ItemRangeAddedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the collection that has been added to the list.
			/// </summary>
			private IEnumerable<T> collection = default(IEnumerable<T>);

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemRangeAddedEventArgs"/> instance.
			/// </summary>
			/// <param name="collection">The collection that has been added to the list.</param>
			public ItemRangeAddedEventArgs(IEnumerable<T> collection) : base()
			{
				// This stores the caller's collection as given. It is not copied.
				this.collection = collection;
			}

			/// <summary>
			/// Gets the collection stored in these args.
			/// </summary>
			public IEnumerable<T> Collection
			{
				get { return collection; }
			}
		}

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemInserted"/> event.
		/// </summary>
		public class ItemInsertedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the index that the item has been inserted at.
			/// </summary>
			private int index;

			/// <summary>
			/// Stores the item that has been inserted at the index.
			/// </summary>
			private T item;

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemInsertedEventArgs"/> instance.
			/// </summary>
			/// <param name="index">The index that the item has been inserted at.</param>
			/// <param name="item">The item that has been inserted at the index.</param>
			public ItemInsertedEventArgs(int index, T item) : base()
			{
				this.index   = index;
				this.item = item;
			}

			/// <summary>
			/// Gets teh index stored in the args.
			/// </summary>
			public int Index
			{
				get { return index; }
			}

			/// <summary>
			/// Gets the item stored in the args.
			/// </summary>
			public T Item
			{
				get { return item; }
			}
		}

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemRangeInserted"/> event.
		/// </summary>
		public class ItemRangeInsertedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the index that the collection has been inserted at.
			/// </summary>
			private int index;

			/// <summary>
			/// Stores the collection that has been inserted at the index.
			/// </summary>
			private IEnumerable<T> collection;

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemRangeInsertedEventArgs"/> instance.
			/// </summary>
			/// <param name="index">The index that the collection has been inserted at.</param>
			/// <param name="collection">The collection that has been inserted at the index.</param>
			public ItemRangeInsertedEventArgs(int index, IEnumerable<T> collection) : base()
			{
				this.index   = index;
				this.collection = collection;
			}

			/// <summary>
			/// Gets teh index stored in the args.
			/// </summary>
			public int Index
			{
				get { return index; }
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
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemRemoved"/> event.
		/// </summary>
		public class ItemRemovedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the item that was removed from the list.
			/// </summary>
			private T item = default(T);

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemRemovedEventArgs"/> instance.
			/// </summary>
			/// <param name="item">The item that was removed from the list.</param>
			public ItemRemovedEventArgs(T item) : base()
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
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.RemoveAllItems"/> event.
		/// </summary>
		public class RemoveAllItemsEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the Predicate that was used to remove items from the list.
			/// </summary>
			private Predicate<T> match;

			/// <summary>
			/// Stores the collection that contains the removed items.
			/// </summary>
			private IEnumerable<T> collection;

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.RemoveAllItemsEventArgs"/> instance.
			/// </summary>
			/// <param name="match">The predicate that defines the conditions of the elements to remove.</param>
			/// <param name="collection">The collection of items removed from the <see cref="NoisyList&lt;T&gt;"/></param>
			public RemoveAllItemsEventArgs(Predicate<T> match, IEnumerable<T> collection) : base()
			{
				this.match = match;
				// The collection here is the FindAll result, a separate list that the later
				// removal does not change.
				this.collection = collection;
			}

			/// <summary>
			/// Gets the Predicate stored in the args.
			/// </summary>
			public Predicate<T> Match
			{
				get { return match; }
			}

			/// <summary>
			/// Gets the Collection stored in the args.
			/// </summary>
			public IEnumerable<T> Collection
			{
				get { return collection; }
			}
		}

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemRemovedAt"/> event.
		/// </summary>
		public class ItemRemovedAtEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the index of the item that was removed from the list.
			/// </summary>
			private int index;

			/// <summary>
			/// Stores the item that was removed from the list.
			/// </summary>
			private T item = default (T);

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemRemovedAtEventArgs"/> instance.
			/// </summary>
			/// <param name="index">The index of the item that was removed from the list.</param>
			/// <param name="item">The object that was removed from the list.</param>
			public ItemRemovedAtEventArgs(int index, T item) : base()
			{
				this.index = index;
				this.item = item;
			}

			/// <summary>
			/// Gets the index field stored in the args.
			/// </summary>
			public int Index
			{
				get { return index; }
			}

			/// <summary>
			/// Gets the item stored in the args.
			/// </summary>
			public T Item
			{
				get { return item; }
			}
		}

		/// <summary>
		/// Defines the event args supplied from the <see cref="NoisyList&lt;T&gt;.ItemsCleared"/> event.
		/// </summary>
		public class ItemsClearedEventArgs : EventArgs
		{
			/// <summary>
			/// Stores the objects that were cleared from the list.
			/// </summary>
			private IEnumerable<T> collection;

			/// <summary>
			/// Creates a new <see cref="NoisyList&lt;T&gt;.ItemsClearedEventArgs"/> instance.
			/// </summary>
			/// <param name="collection">The objects that were cleared from the list.</param>
			public ItemsClearedEventArgs(IEnumerable<T> collection) : base()
			{
				// The collection passed from Clear is a fresh snapshot, so later changes to the
				// list do not affect it.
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
	}
}
