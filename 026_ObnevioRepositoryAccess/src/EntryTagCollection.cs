/*
 * Exposes entry tags as a read-only list over the list passed to the internal constructor, and
 * adds CopyTo overloads that copy all or part of it into an array.
 */
namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  [Serializable]
  public sealed class EntryTagCollection : ReadOnlyCollection<IEntryTag>, IEntryTagCollection
  {
    internal EntryTagCollection (IList<IEntryTag> entryTags) : base(entryTags)
    {
    }

    public void CopyTo (IEntryTag[] array)
    {
      base.CopyTo(array, 0);
    }

    public void CopyTo (int index, IEntryTag[] array, int arrayIndex, int count)
    {
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(count));
      }
      if (array == null)
      {
        throw new ArgumentNullException(nameof(array));
      }
      // The source range must lie inside the collection: with 5 tags, index 3 and count 3 end at
      // 6, which exceeds 5, so it throws.
      if ((index < 0) || ((index + count) > this.Count))
      {
        throw new ArgumentOutOfRangeException(nameof(index));
      }
      if ((arrayIndex < 0) || ((arrayIndex + count) > array.Length))
      {
        throw new ArgumentOutOfRangeException(nameof(arrayIndex));
      }
      int copied = 0;
      int source = index;
      int target = arrayIndex;
      // A count of zero passes every check and copies nothing.
      while (copied < count)
      {
        array[target++] = Items[source++];
        copied++;
      }
    }
  }
}
