/*
 * Keeps field verbs in SuggestedRank order: Add and AddRange append and then sort the whole list,
 * using the collection itself as comparer. Positional writes through Insert or the indexer are
 * refused. The class also compares session items by their Key, so equal items get equal hash
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class FieldVerbCollection: IList<FieldVerb>, IEqualityComparer<ISessionItem>, IComparer<FieldVerb>
	{
		private List<FieldVerb> innerList;

		public FieldVerbCollection()
		{

		}

		/// <summary>
		/// Created lazily on first access, so a new collection holds no list until it is used.
		/// </summary>
		protected virtual List<FieldVerb> InnerList
		{
			get
			{
				if (innerList == null)
					innerList = new List<FieldVerb>();
				return innerList;
			}
		}

		#region IEqualityComparer<ISessionItem> Members

		bool IEqualityComparer<ISessionItem>.Equals(ISessionItem x, ISessionItem y)
		{
			// Exactly one null gives false and both null gives true; only then are the keys
			// compared.
			if ((x == null) ^ (y == null))
				return false;

			if (x == null && y == null)
				return true;

			// Items are compared by Key, and the hash is taken from the Key as well.
			return x.Key == y.Key;
		}

		int IEqualityComparer<ISessionItem>.GetHashCode(ISessionItem obj)
		{
			if (obj == null)
				return 0;
			object key = obj.Key;
			// A null item or a null key hashes to 0, matching the null cases in Equals.
			return key == null ? 0 : key.GetHashCode();
		}

		#endregion

		#region IComparer<FieldVerb> Members

		int IComparer<FieldVerb>.Compare(FieldVerb x, FieldVerb y)
		{
			// Lower rank sorts first, so ranks 5, int.MaxValue and 2 come out as 2, 5,
			// int.MaxValue. List.Sort is not stable, so verbs with equal rank can change places.
			return x.SuggestedRank.CompareTo(y.SuggestedRank);
		}

		#endregion

		#region IList<FieldVerb> Members

		public int IndexOf(FieldVerb item)
		{
			return InnerList.IndexOf(item);
		}

		void IList<FieldVerb>.Insert(int index, FieldVerb item)
		{
			throw ER.NewNotSupportedException();
		}

		public void RemoveAt(int index)
		{
			InnerList.RemoveAt(index);
		}

		public FieldVerb this[int index]
		{
			get
			{
				return InnerList[index];
			}
			[EditorBrowsable(EditorBrowsableState.Never)]
			set
			{
				// Replacing by index throws; only Add and AddRange place verbs, and both re-sort.
				throw ER.NewNotSupportedException();
			}
		}

		#endregion

		#region ICollection<FieldVerb> Members

		public void Add(FieldVerb item)
		{
			InnerList.Add(item);
			InnerList.Sort(this);
		}

		public void AddRange(IEnumerable<FieldVerb> items)
		{
			InnerList.AddRange(items);
			InnerList.Sort(this);
		}

		public void Clear()
		{
			InnerList.Clear();
		}

		public bool Contains(FieldVerb item)
		{
			return InnerList.Contains(item);
		}

		public void CopyTo(FieldVerb[] array)
		{
			InnerList.CopyTo(array);
		}

		public void CopyTo(FieldVerb[] array, int arrayIndex)
		{
			InnerList.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return InnerList.Count; }
		}

		bool ICollection<FieldVerb>.IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(FieldVerb item)
		{
			return InnerList.Remove(item);
		}

		#endregion

		#region IEnumerable<FieldVerb> Members

		public IEnumerator<FieldVerb> GetEnumerator()
		{
			return InnerList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return InnerList.GetEnumerator();
		}

		public FieldVerb[] ToArray()
		{
			return this.InnerList.ToArray();
		}

		/// <summary>
		/// One shared read-only empty list.
		/// </summary>
		public static ReadOnlyCollection<FieldVerb> EmptyList =
			new ReadOnlyCollection<FieldVerb>(new List<FieldVerb>());

		#endregion

	}
}
