/*
 * MetadataItem pairs a value with a display string through the Display<object> base. It adds a
 * Browsable flag that stays false unless a constructor or the setter changes it.
 * MetadataItemCollection is a list of these items, and every member after construction reaches the
 * storage through the virtual InnerList. Besides the IList members, it has Add overloads that wrap
 * raw values or Display<object> instances in new items. It also has lookups by display text or by
 * value, and type-filtered queries over the stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.ComponentModel
{
	public class MetadataItem : Obnevio.Collections.Display<object>
	{		
		private bool browsable;
		public MetadataItem() : base(null, string.Empty)
		{ }

		public MetadataItem(object value)
			: base(value)
		{ }
		/// <summary>
		/// The text serves as both value and display. A string argument binds here rather than to
		/// the object overload, so Add("x") yields Value "x" and DisplayValue "x".
		/// </summary>
		public MetadataItem(string metadata) : base(metadata, metadata)
		{}
		public MetadataItem(object value, string display) : base(value, display)
		{}

        public MetadataItem(string value, bool browsable)
            : base(value, value)
        {
            this.browsable = browsable;
        }
        public MetadataItem(object value, bool browsable)
            : base(value)
        {
            this.browsable = browsable;
        }
        public MetadataItem(object value, string display, bool browsable)
            : base(value, display)
        {
            this.browsable = browsable;
        }

		[Obsolete("Use the DisplayValue or Value Properties")]
		public string Metadata
		{
			get { return base.DisplayValue; }
			set { base.DisplayValue = value; }
		}

		public bool Browsable
		{
			get { return this.browsable; }
			set { this.browsable = value; }
		}

		[Obsolete]
		public Guid Guid
		{
			get { return Guid.Empty; }
			set { }
		}
	}

	public class MetadataItemCollection : IList<MetadataItem>
	{
		#region IList<MetadataItem> Members
		[ProtectedField("InnerList")]
		private List<MetadataItem> innerList;
		public MetadataItemCollection()
		{
			innerList = new List<MetadataItem>();
		}

		public int Count
		{
			get
			{
				return this.InnerList.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Count, the indexer, Add and the enumerators each fetch this anew, so an override must
		/// return the same list on every call.
		/// </summary>
		protected virtual List<MetadataItem> InnerList
		{
			get
			{
				return this.innerList;
			}
		}

		public MetadataItem this[int index]
		{
			get
			{
				return this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}

		public int IndexOf(MetadataItem item)
		{
			return this.InnerList.IndexOf(item);
		}

		public void Insert(int index, MetadataItem item)
		{
			this.InnerList.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			this.InnerList.RemoveAt(index);
		}

		public void Add(MetadataItem item)
		{
			this.InnerList.Add(item);
		}

		public void Clear()
		{
			this.InnerList.Clear();
		}

		public bool Contains(MetadataItem item)
		{
			return this.InnerList.Contains(item);
		}

		public void CopyTo(MetadataItem[] array, int arrayIndex)
		{
			this.InnerList.CopyTo(array, arrayIndex);
		}

		public bool Remove(MetadataItem item)
		{
			return this.InnerList.Remove(item);
		}
		#endregion

		#region IEnumerable<MetadataItem> Members

		public IEnumerator<MetadataItem> GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Returns the new item so the caller can adjust it, for example set Browsable, which
		/// starts out false here.
		/// </summary>
		public MetadataItem Add(string item)
		{
			MetadataItem metadataItem = new MetadataItem(item);
			this.Add(metadataItem);
			return metadataItem;
		}
		[Obsolete]
		public MetadataItem Add(string item, Guid guid)
		{
			MetadataItem metadataItem = new MetadataItem(item);
			this.InnerList.Add(metadataItem);
			return metadataItem;
		}
		/// <summary>
		/// Loops over a snapshot array so that removing items does not break the enumeration. Every
		/// item with a matching DisplayValue is removed, not only the first. The comparison is
		/// case- and culture-sensitive, and two nulls compare equal.
		/// </summary>
		public void Remove(string metadata)
		{
			foreach (MetadataItem metadataItem in this.InnerList.ToArray())
			{
				if (string.Compare(metadataItem.DisplayValue, metadata) == 0)
				{
					this.Remove(metadataItem);
				}
			}
		}
		/// <summary>
		/// Uses the same comparison as Remove(string) and stops at the first match.
		/// </summary>
		public bool Contains(string item)
		{
			foreach (MetadataItem metadataItem in this.InnerList)
			{
				if (string.Compare(metadataItem.DisplayValue, item) == 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// New and CreateMetadata only build an item; it is not in the collection until it is
		/// passed to Add.
		/// </summary>
		public MetadataItem New()
		{
			return new MetadataItem();
		}
		public MetadataItem CreateMetadata(string item)
		{
			return new MetadataItem(item);
		}
		public void Add(object metadata)
		{
			MetadataItem m = new MetadataItem(metadata);
			this.InnerList.Add(m);
		}
		public void Add(object metadata, string display)
		{
			MetadataItem m = new MetadataItem(metadata, display);
			this.InnerList.Add(m);
		}
        public void Add(object metadata, string display, bool browsable)
        {
            MetadataItem m = new MetadataItem(metadata, display, browsable);
            this.InnerList.Add(m);
        }
        /// <summary>
        /// A new browsable item is built from the argument's Value and DisplayValue; the argument
        /// object itself is not stored.
        /// </summary>
        public void Add(Obnevio.Collections.Display<object> metadata)
        {
            MetadataItem m = new MetadataItem(metadata.Value, metadata.DisplayValue, true);
            this.InnerList.Add(m);
        }

        public void Add(Obnevio.Collections.Display<object> metadata, bool browsable)
        {
            MetadataItem metaItem = new MetadataItem(metadata.Value, metadata.DisplayValue, browsable);
            this.InnerList.Add(metaItem);
        }
		
		/// <summary>
		/// Checks each item two ways: reference equality with the item itself, then value equality
		/// when item.Value has the same runtime type as metadata and Comparer.Default returns 0.
		/// For example, a stored boxed 5 matches (object)5 but not 5L, because int and long differ.
		/// Values that are not IComparable make Comparer.Default throw ArgumentException unless
		/// they are the same reference.
		/// </summary>
		public bool Contains(object metadata)
		{
			foreach (MetadataItem item in this.InnerList)
			{
				if (metadata == item)
				{
					return true;
				}
				if (item.Value != null && metadata != null && item.Value.GetType() == metadata.GetType() && System.Collections.Comparer.Default.Compare(item.Value, metadata) == 0)
				{
					return true;
				}
			}
			return false;
		}

		public T[] RetrieveMetadataValues<T>()
		{
			return this.RetrieveMetadataValues<T>(null);
		}

		/// <summary>
		/// Keeps non-null values whose runtime type is assignable to T, in list order, and then
		/// applies match if one is given. Example: values {"a", 3, null, "b"} with T = string give
		/// ["a", "b"]; a null value never appears, even for T = object.
		/// </summary>
		public T[] RetrieveMetadataValues<T>(Predicate<T> match)
		{
			List<T> args = new List<T>();
			Type type = typeof(T);
			foreach (MetadataItem item in this.InnerList)
			{
				if (item.Value != null)
				{
					Type t2 = item.Value.GetType();
					if (type.IsAssignableFrom(t2))
					{
						if (match == null || match((T)item.Value))
						{
							args.Add((T)item.Value);
						}
					}
				}
			}
			return args.ToArray();
		}

		public MetadataItem[] RetrieveMetadataItemsOfType(Type type)
		{
			return this.RetrieveMetadataItemsOfType(type, null);
		}

		/// <summary>
		/// Uses the same type filter as RetrieveMetadataValues but returns the items, and match
		/// receives the raw Value.
		/// </summary>
		public MetadataItem[] RetrieveMetadataItemsOfType(Type type, Predicate<object> match)
		{
			List<MetadataItem> list = new List<MetadataItem>();
			foreach (MetadataItem item in this.InnerList)
			{
				if (item.Value != null)
				{
					Type t2 = item.Value.GetType();
					if (type.IsAssignableFrom(t2))
					{
						if (match == null || match(item.Value))
						{
							list.Add(item);
						}
					}
				}
			}
			return list.ToArray();
		}

		

		
	}
}
