/*
 * Keeps an in-memory window of listing rows keyed by 1-based row index, plus a separate set of
 * marked rows that map a row index to an item id. GetRowData serves a row from the cache or asks
 * the registered callback to load it, and CacheRowData stores loaded rows after ResizeCache evicts
 * older ones to respect cacheLimit. The marked-row set has its own enumerator, which
 * GetNextMarkedRow walks and the unmark and reset methods rebuild. Serialization keeps the
 * counters, the limit and the marks, but not the cached rows or the callback, so SetCallback must
 * be called again before uncached rows can be loaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess
{
    /// <summary>A class for cache manipulation.</summary>
    [Serializable]
    internal sealed class ScrollingCache : ISerializable
    {
        #region Data members.
        /// <summary>The index of the first cached row.</summary>
        private int firstRowIndex;

        private int rowCount;
        private int cacheLimit;
        /// <summary>
        /// Sorted by row index so ResizeCache can walk the keys in ascending order and find
        /// contiguous runs.
        /// </summary>
        private SortedDictionary<int, EntryListingRow> rowCache;
        /// <summary>
        /// Row index to item id; several rows may share one item id, and IsEntryMarked searches the
        /// values.
        /// </summary>
        private SortedDictionary<int, int> markedRows;
        /// <summary>
        /// Shared cursor for GetNextMarkedRow; MarkRow does not rebuild it, so after marking a row
        /// call ResetMarkedRowIterator before iterating, or the enumerator rejects the changed
        /// dictionary.
        /// </summary>
        private SortedDictionary<int, int>.Enumerator itorMarkedRow;
        private RowDataCallBackFn cacheCallBack;
        private EntryListingBase caller;

        #endregion Data members.

        #region Call back

        /// <summary>
        /// Returns 0 on success; any other value is passed to ObnevioRepositoryException by
        /// GetRowData.
        /// </summary>
        public delegate int RowDataCallBackFn(EntryListingBase caller, int rowIndex);

        #endregion

        /// <summary>Constructs a cache with limit and call back function.</summary>
        /// <param name="cacheLimit">Cache limit.</param>
        /// <param name="callBack">Callback funtion used to load data to cache.</param>
        /// <param name="caller">Caller of constructor.</param>
        public ScrollingCache(int cacheLimit, RowDataCallBackFn callBack, EntryListingBase caller)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            rowCache = new SortedDictionary<int, EntryListingRow>();
            markedRows = new SortedDictionary<int, int>();
            this.cacheLimit = cacheLimit;
            this.cacheCallBack = new RowDataCallBackFn(callBack);
            this.caller = caller;
            // Row indexes start at 1; GetRowData rejects anything below this.
            firstRowIndex = 1;
            // A RowCount of 0 means the upper bound is unknown, and GetRowData then checks only
            // the lower bound.
            rowCount = 0;

            itorMarkedRow = markedRows.GetEnumerator();
        }

        /// <summary>Sets call back function.</summary>
        /// <param name="callBack">Callback funtion used to load data to cache.</param>
        /// <param name="caller">Caller of constructor.</param>
        public void SetCallback(RowDataCallBackFn callBack, EntryListingBase caller)
        {
            cacheCallBack = new RowDataCallBackFn(callBack);
            this.caller = caller;
        }

        #region ISerializable Members

        /// <summary>Serialization constructor.</summary>
        /// <param name="info">Serialization object.</param>
        /// <param name="context">Streaming context.</param>
        public ScrollingCache(SerializationInfo info, StreamingContext context)
        {
            // Only these three counters and the marks are restored; rowCache starts empty and
            // cacheCallBack and caller stay null.
            firstRowIndex = (int)info.GetValue("FirstRowIndex", typeof(int));
            rowCount = (int)info.GetValue("RowCount", typeof(int));
            cacheLimit = (int)info.GetValue("CacheLimit", typeof(int));
            rowCache = new SortedDictionary<int, EntryListingRow>();

            // Marks travel as a plain key/value array and are re-inserted here, which restores
            // their sort order.
            KeyValuePair<int, int>[] temp = (KeyValuePair<int, int>[])info.GetValue("MarkedRows", typeof(KeyValuePair<int, int>[]));
            markedRows = new SortedDictionary<int, int>();
            for (int i = 0; i < temp.Length; i++)
            {
                markedRows[temp[i].Key] = temp[i].Value;
            }

            itorMarkedRow = markedRows.GetEnumerator();
        }

        /// <summary>Reflects the class name and instance data of a cache to be serialized member.</summary>
        /// <param name="info">Serialization object.</param>
        /// <param name="context">Streaming context.</param>
        [System.Security.SecurityCritical]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FirstRowIndex", firstRowIndex);
            info.AddValue("RowCount", rowCount);
            info.AddValue("CacheLimit", cacheLimit);

            KeyValuePair<int, int>[] temp = new KeyValuePair<int, int>[markedRows.Count];
            markedRows.CopyTo(temp, 0);
            info.AddValue("MarkedRows", temp);
        }

        #endregion

        #region cache integrity control

        public int RowCount
        {
            get
            {
                return rowCount;
            }
            set
            {
                // Negative values are ignored silently rather than rejected.
                if (value < 0)
                    return;

                rowCount = value;
            }
        }

        #endregion

        #region cache management

        /// <summary>
        /// Keys that are not cached are skipped, and a count of zero or less removes nothing; marks
        /// are not touched.
        /// </summary>
        public void RemoveFromCache(int rowIndex, int count)
        {
            for (int i = 0; i < count; i++)
            {
                rowCache.Remove(rowIndex + i);
            }
        }

        /// <summary>
        /// Drops only cached row data; marked rows and the iterator are kept.
        /// </summary>
        public void Clear()
        {
            rowCache.Clear();
        }

        public int CacheLimit
        {
            get
            {
                return cacheLimit;
            }
            set
            {
                // Zero or negative values are ignored here, though the constructor stores any
                // value; a limit of zero or less turns off eviction in ResizeCache.
                if (value > 0)
                    cacheLimit = value;
            }
        }

        /// <summary>Caches the part of the dataset obtained from ResultSetRows.</summary>
        /// <param name="rowIndex">The index of the first row to be cached.</param>
        /// <param name="data">The part of the dataset to be cached.</param>
        public void CacheRowData(int rowIndex, EntryListingRow[] data)
        {
            int count = data.Length;

            // Eviction runs before the new rows are stored, so the rows being added are never the
            // ones removed.
            ResizeCache(rowIndex, count);

            for (int i = 0; i < count; i++)
            {
                rowCache[rowIndex + i] = data[i];
            }
        }

        public bool IsRowCached(int rowIndex)
        {
            return rowCache.ContainsKey(rowIndex);
        }

        public void MarkRow(int rowIndex, int itemId)
        {
            // Re-marking a row overwrites its previous item id.
            markedRows[rowIndex] = itemId;
        }

        public bool IsEntryMarked(int entryId)
        {
            // This scans every value, so it costs time in proportion to the number of marks.
            return markedRows.ContainsValue(entryId);
        }

        public bool UnmarkRow(int rowIndex)
        {
            if (markedRows.ContainsKey(rowIndex))
            {
                // The enumerator is rebuilt after removal at the same position, so the next
                // GetNextMarkedRow call returns the row after the current one.
                int currentKey = itorMarkedRow.Current.Key;
                bool removed = markedRows.Remove(rowIndex);
                // For example, with marks 2, 5 and 9 and the cursor on 5, removing 2 leaves 5 and
                // 9; one key is at or below 5, so the new enumerator is advanced once to 5 and the
                // next call returns 9.
                int skip = 0;
                foreach (int key in markedRows.Keys)
                {
                    if (key > currentKey)
                        break;
                    skip++;
                }
                itorMarkedRow = markedRows.GetEnumerator();
                while (skip-- > 0)
                {
                    itorMarkedRow.MoveNext();
                }
                return removed;
            }
            return false;
        }

        public void UnmarkAllRows()
        {
            markedRows.Clear();
            itorMarkedRow = markedRows.GetEnumerator();
        }

        public int GetMarkedRowCount()
        {
            return markedRows.Count;
        }

        public bool IsRowMarked(int rowIndex)
        {
            return markedRows.ContainsKey(rowIndex);
        }

        public int GetMarkedIDByRow(int rowIndex)
        {
            // Throws KeyNotFoundException when the row is not marked; check IsRowMarked first.
            return markedRows[rowIndex];
        }

        public IList<int> GetMarkedRows()
        {
            // Returns a fixed-size copy in ascending row order, so later marks do not change it.
            int[] rows = new int[markedRows.Count];
            markedRows.Keys.CopyTo(rows, 0);
            return rows;
        }

        public IList<int> GetMarkedEntryIds()
        {
            int[] entryIds = new int[markedRows.Count];
            // Ids come back in row order, not id order, and duplicates are kept.
            markedRows.Values.CopyTo(entryIds, 0);
            return entryIds;
        }

        public void ResetMarkedRowIterator()
        {
            itorMarkedRow = markedRows.GetEnumerator();
        }

        public bool GetNextMarkedRow(out int rowIndex, out int itemId)
        {
            rowIndex = 0;
            itemId = 0;
            if (itorMarkedRow.MoveNext())
            {
                rowIndex = itorMarkedRow.Current.Key;
                itemId = itorMarkedRow.Current.Value;
                return true;
            }

            return false;
        }

        #endregion

        #region private methods

        public EntryListingRow GetRowData(int rowIndex)
        {
            // For example, with RowCount 50 the valid range is 1 through 50; row 51 throws here.
            if (rowIndex < firstRowIndex || (RowCount != 0 && rowIndex >= firstRowIndex + RowCount))
            {
                throw new ObnevioRepositoryException("Out of the range of the cache.");
            }
            else
            {
                EntryListingRow row = null;
                if (rowCache.TryGetValue(rowIndex, out row))
                {
                    return row;
                }
                else if (cacheCallBack != null)
                {
                    // The callback is expected to fill rowCache, for instance through
                    // CacheRowData; a zero return with the row still missing leads to the failure
                    // below.
                    int ret = cacheCallBack(caller, rowIndex);
                    if (ret != 0)
                    {
                        throw new ObnevioRepositoryException(ret);
                    }
                    if (rowCache.TryGetValue(rowIndex, out row))
                    {
                        return row;
                    }
                    else
                    {
                        throw new ObnevioRepositoryException("Load data to cache failed.");
                    }
                }
                else
                {
                    // Reached after deserialization or whenever no callback was set, if the row is
                    // not already cached.
                    throw new ObnevioRepositoryException("Cache missing.");
                }
            }
        }

        private void ResizeCache(int rowIndex, int count)
        {
            // A batch larger than the limit empties the cache, yet CacheRowData still stores the
            // whole batch afterward.
            if (cacheLimit > 0 && count > cacheLimit)
            {
                rowCache.Clear();
                return;
            }

            if (cacheLimit > 0 && rowCache.Count + count > cacheLimit)
            {
                int centerIndex = rowIndex;
                int centerCount = count;

                // Rows already cached inside the new range are overwritten rather than added, so
                // the scan below subtracts them from this count.
                int overflow = rowCache.Count + count - cacheLimit;
                int[] indexes = new int[rowCache.Count];
                rowCache.Keys.CopyTo(indexes, 0);
                List<int> cachedRows = new List<int>(indexes);

                int lastIndex = 0;
                int index = 0;
                int upperRemoveStart = 0;
                int lowerRemoveEnd = 0;

                // Walks the sorted keys in contiguous runs: runs ending before rowIndex - 1 move
                // upperRemoveStart past them, and the first run starting beyond rowIndex + count +
                // 1 sets lowerRemoveEnd and stops the scan.
                for (index = cachedRows.Count > 0 ? 1 : 0; lastIndex != cachedRows.Count; )
                {
                    if (cachedRows[lastIndex] >= rowIndex && cachedRows[lastIndex] < rowIndex + count)
                    {
                        overflow--;
                    }

                    if (index == cachedRows.Count || cachedRows[lastIndex] + 1 != cachedRows[index])
                    {
                        if (cachedRows[lastIndex] < centerIndex - 1)
                        {
                            upperRemoveStart = index;
                        }
                        if (index == cachedRows.Count || cachedRows[index] > centerIndex + centerCount + 1)
                        {
                            lowerRemoveEnd = index;
                            break;
                        }
                    }

                    lastIndex = index;
                    ++index;
                }

                // Nothing needs evicting when the overlap with the new range covers the overflow.
                if (overflow <= 0)
                {
                    return;
                }

                int preRemoveCount = rowCache.Count;

                // Drops every whole run lying below the new range at once, even when fewer rows
                // would cover the overflow. For example, with limit 10, keys 1 to 5 and 20 to 24
                // cached and 3 rows added at 30, overflow is 3, both runs lie below 29, and all
                // ten rows are removed.
                if (upperRemoveStart == cachedRows.Count || (cachedRows.Count > 0 && upperRemoveStart < cachedRows.Count 
                    && cachedRows[upperRemoveStart] < centerIndex))
                {
                    for (int i = 0; i < upperRemoveStart; ++i)
                    {
                        rowCache.Remove(cachedRows[i]);
                    }
                    cachedRows.RemoveRange(0, upperRemoveStart);
                    lowerRemoveEnd -= upperRemoveStart;
                    upperRemoveStart = 0;                
                }

                // Likewise drops every whole run lying beyond the new range.
                if (lowerRemoveEnd == cachedRows.Count || (cachedRows.Count > 0 && lowerRemoveEnd < cachedRows.Count 
                    && cachedRows[lowerRemoveEnd] > centerIndex + centerCount))
                {
                    for (int i = lowerRemoveEnd; i < cachedRows.Count; ++i)
                    {
                        rowCache.Remove(cachedRows[i]);
                    }
                    cachedRows.RemoveRange(lowerRemoveEnd, cachedRows.Count - lowerRemoveEnd);
                    lowerRemoveEnd = cachedRows.Count;
                }

                // Counts what the whole-run removals freed; a negative result means more was
                // evicted than needed.
                overflow -= preRemoveCount - rowCache.Count;
                if (overflow > 0)
                {
                    // Still over the limit: removes rows one at a time from the lowest index
                    // upward while they lie below rowIndex.
                    for (; overflow > 0 && upperRemoveStart < cachedRows.Count && cachedRows[upperRemoveStart] < centerIndex; --overflow, ++upperRemoveStart)
                    {
                    }
                    for (int i = 0; i < upperRemoveStart; ++i)
                    {
                        rowCache.Remove(cachedRows[i]);
                    }
                    cachedRows.RemoveRange(0, upperRemoveStart);

                    if (overflow > 0)
                    {
                        // Then trims from the highest index downward while rows lie above
                        // rowIndex, always keeping at least the first remaining row.
                        --lowerRemoveEnd;
                        for (; overflow > 0 && lowerRemoveEnd < cachedRows.Count && cachedRows[lowerRemoveEnd] > centerIndex && lowerRemoveEnd != 0; --overflow, --lowerRemoveEnd)
                        {
                        }
                        ++lowerRemoveEnd;
                        for (int i = lowerRemoveEnd; i < cachedRows.Count; ++i)
                        {
                            rowCache.Remove(cachedRows[i]);
                        }
                        if (cachedRows.Count - lowerRemoveEnd > 0)
                        {
                            cachedRows.RemoveRange(lowerRemoveEnd, cachedRows.Count - lowerRemoveEnd);
                        }
                    }
                }
            }
            
        }

        #endregion
    }
}
