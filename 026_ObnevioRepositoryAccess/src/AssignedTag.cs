using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a tag assigned to an entry.
	/// </summary>
	[Serializable]
	public struct AssignedTag
	{
		/// <summary>
		/// Returns the ID of the tag.
		/// </summary>
		public int TagId
		{
			get { return tagId; }
		}

		/// <summary>
		/// Returns the name of the tag.
		/// </summary>
		public string TagName
		{
			get { return tagName; }
		}

		/// <summary>
		/// Returns true if the tag is secure.
		/// </summary>
		public bool IsSecure
		{
			get { return isSecure; }
		}

		/// <summary>
		/// Constructs a new AssignedTag with the given tag ID and name. The Secure
		/// field is false.
		/// </summary>
		/// <param name="tagId"></param>
		/// <param name="tagName"></param>
		public AssignedTag(int tagId, string tagName) : this(tagId, tagName, false)
		{
		}

		/// <summary>
		/// Constructs a new AssignedTag with the given tag ID, name, and secure setting.
		/// </summary>
		/// <param name="tagId"></param>
		/// <param name="tagName"></param>
		/// <param name="isSecure"></param>
		public AssignedTag(int tagId, string tagName, bool isSecure)
		{
			// Tag IDs start at 1, so zero and negative IDs are rejected. The name is not checked
			// and may be null.
			if (tagId < 1)
			{
				throw new ArgumentOutOfRangeException("tagId");
			}
			this.tagId = tagId;
			this.tagName = tagName;
			this.isSecure = isSecure;
		}

		/// <summary>
		/// Tests if the given object is the same as this one.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (!(obj is AssignedTag))
			{
				return false;
			}
			// Equality compares only the tag ID; the name and the secure flag are ignored.
			return this == (AssignedTag) obj;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A hash code for the current Object</returns>
		public override int GetHashCode()
		{
			// The hash uses only the ID, which keeps it consistent with the ID-only equality, so
			// tags with the same ID but different names collide as equal.
			return tagId.GetHashCode();
		}

		/// <summary>
		/// Tests if the two AssignedTags are equal or not. Two AssignedTags are equal if their tag IDs are the same.
		/// </summary>
		/// <param name="tag1"></param>
		/// <param name="tag2"></param>
		/// <returns></returns>
		public static bool operator ==(AssignedTag tag1, AssignedTag tag2)
		{
			return tag1.tagId == tag2.tagId;
		}

		/// <summary>
		/// Tests if the two AssignedTags are not equal. Two AssignedTags are equal if their tag IDs are the same.
		/// </summary>
		/// <param name="tag1"></param>
		/// <param name="tag2"></param>
		/// <returns></returns>
		public static bool operator !=(AssignedTag tag1, AssignedTag tag2)
		{
			return !(tag1 == tag2);
		}

		private int tagId;
		private string tagName;
		private bool isSecure;
	}


	/// <summary>
	/// A collection of AssignedTags.
	/// </summary>
	[Serializable]
	public sealed class AssignedTagCollection : ReadOnlyCollection<AssignedTag>
	{
		/// <summary>
		/// Returns a tag in this collection by their tag name.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">The given tag name is not found in this collection.</exception>
		public AssignedTag this[string name]
		{
			get
			{
				// This is a linear search with case-sensitive name matching. When names are
				// duplicated, the first match in list order wins.
				foreach (AssignedTag t in this.Items)
				{
					if (t.TagName == name)
					{
						return t;
					}
				}
				// A missing name throws rather than returning a default tag.
				throw new ArgumentOutOfRangeException("name", "Tag name not found in collection.");
			}
		}

		/// <summary />
		internal AssignedTagCollection(IList<AssignedTag> tags) : base(tags)
		{
		}

		/// <summary>
		/// Copies this collection to an array.
		/// </summary>
		/// <param name="array"></param>
		public void CopyTo(AssignedTag[] array)
		{
			this.CopyTo(array, 0);
		}

		/// <summary>
		/// Copies a subset of this collection to an array.
		/// </summary>
		/// <param name="index">The index of the first item to copy.</param>
		/// <param name="array">The array to copy to.</param>
		/// <param name="arrayIndex">The index of the first position in the array to copy to.</param>
		/// <param name="count">The number of elements to copy.</param>
		public void CopyTo(int index, AssignedTag[] array, int arrayIndex, int count)
		{
			// All arguments are checked before any element is copied, so a failure leaves the
			// array unchanged.
			if (count < 0)
			{
				throw new System.ArgumentOutOfRangeException("count");
			}
			if (array == null)
			{
				throw new System.ArgumentNullException("array");
			}
			// The range index to index+count must lie within the collection; a count of 0 at index
			// == Count is allowed.
			if (index < 0 || index + count > this.Count)
			{
				throw new System.ArgumentOutOfRangeException("index");
			}
			if (arrayIndex < 0 || arrayIndex + count > array.Length)
			{
				throw new System.ArgumentOutOfRangeException("arrayIndex");
			}
			for (int i = 0, j = index, k = arrayIndex; i < count; ++i)
			{
				array[k++] = this.Items[j++];
			}
		}
	}
}
