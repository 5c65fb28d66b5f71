/*
 * Exposes a tracked collection's values as a typed enumerator by forwarding each member to one
 * inner TrackedCollectionEnumerator, so the generic and non-generic interfaces share a single
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MileVia.DirectoryServices.AccountManagement
{
  /// <summary>
  /// Enumerates the values of a tracked collection.
  /// </summary>
  internal class ValueCollectionEnumerator<T> : IEnumerator<T>, IDisposable, IEnumerator
  {
    private TrackedCollectionEnumerator<T> _inner;

    internal ValueCollectionEnumerator(TrackedCollection<T> trackingList, List<TrackedCollection<T>.ValueEl> combinedValues)
    {
      // The inner enumerator is built once here and holds all iteration state; this class keeps
      // none of its own.
      _inner = new TrackedCollectionEnumerator<T>("ValueCollectionEnumerator", trackingList, combinedValues);
    }

    public T Current
    {
      get { return _inner.Current; }
    }

    object IEnumerator.Current
    {
      // Element values of a value type are boxed when read through the non-generic interface.
      get { return Current; }
    }

    public bool MoveNext()
    {
      return _inner.MoveNext();
    }

    bool IEnumerator.MoveNext()
    {
      return MoveNext();
    }

    public void Reset()
    {
      _inner.Reset();
    }

    void IEnumerator.Reset()
    {
      Reset();
    }

    public void Dispose()
    {
      _inner.Dispose();
    }
  }
}
