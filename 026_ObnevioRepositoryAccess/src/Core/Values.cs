using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A run of consecutive pages, Start to End inclusive (1-based).
    /// </summary>
    [Serializable]
    public sealed class PageRange
    {
        public PageRange(int start, int end)
        {
            if (start < 1)
                throw new ArgumentOutOfRangeException("start");
            // A single page has End equal to Start.
            if (end < start)
                throw new ArgumentOutOfRangeException("end");
            Start = start;
            End = end;
        }

        /// <summary>A range written as "5" or "1-5".</summary>
        public PageRange(string range)
            : this(int.Parse(range.Split('-')[0], CultureInfo.InvariantCulture), int.Parse(range.Split('-')[range.Split('-').Length - 1], CultureInfo.InvariantCulture))
        {
        }

        public int Start { get; private set; }

        public int End { get; private set; }

        public int PageCount
        {
            // Both ends count: 3-5 holds 3 pages.
            get { return End - Start + 1; }
        }

        public override string ToString()
        {
            return Start == End
                ? Start.ToString(CultureInfo.InvariantCulture)
                : Start.ToString(CultureInfo.InvariantCulture) + "-" + End.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A set of pages, kept as sorted, non-overlapping ranges. Its string form ("1-3,5") is the
    /// form of the protocol's "pg" query parameter.
    /// </summary>
    [Serializable]
    public sealed class PageSet : IEnumerable<PageRange>
    {
        /// <summary>
        /// Kept sorted by Start, with no two ranges overlapping or touching. AddRange restores this
        /// after every call, and IsSubsetOf and ToString rely on it.
        /// </summary>
        private readonly List<PageRange> ranges = new List<PageRange>();

        public PageSet()
        {
        }

        public PageSet(PageRange range)
        {
            AddRange(range);
        }

        public PageSet(IEnumerable<int> pages)
        {
            foreach (int page in pages)
                AddPage(page);
        }

        /// <summary>Number of separate ranges in the set.</summary>
        public int RangeCount
        {
            get { return ranges.Count; }
        }

        /// <summary>The ranges, in page order.</summary>
        public IList<PageRange> Ranges
        {
            get { return ranges.AsReadOnly(); }
        }

        public void AddPage(int page)
        {
            AddRange(new PageRange(page, page));
        }

        public void AddRange(int start, int end)
        {
            AddRange(new PageRange(start, end));
        }

        /// <summary>Adds a range, merging it with the ranges it overlaps or touches.</summary>
        public void AddRange(PageRange range)
        {
            int start = range.Start, end = range.End;
            List<PageRange> kept = new List<PageRange>(ranges.Count + 1);
            foreach (PageRange r in ranges)
            {
                // A range stays separate only with at least one missing page in between. With 1-3
                // present, adding 5-6 keeps two ranges, while adding 4 joins them into 1-4.
                if (r.End < start - 1 || r.Start > end + 1)
                {
                    kept.Add(r);
                }
                else
                {
                    // Every range met widens the new one, so one call can join several: 1-2 and
                    // 5-6 plus 3-4 give 1-6.
                    start = Math.Min(start, r.Start);
                    end = Math.Max(end, r.End);
                }
            }
            kept.Add(new PageRange(start, end));
            // The merged range was added last, so the list must be sorted again.
            kept.Sort((a, b) => a.Start.CompareTo(b.Start));
            ranges.Clear();
            ranges.AddRange(kept);
        }

        public bool Contains(int page)
        {
            return ranges.Any(r => page >= r.Start && page <= r.End);
        }

        /// <summary>Number of pages in the set.</summary>
        public int GetTotalPageCount()
        {
            return ranges.Sum(r => r.PageCount);
        }

        /// <summary>True when every page of this set is also in <paramref name="other"/>.</summary>
        public bool IsSubsetOf(PageSet other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            // Touching ranges are always merged, so a covered range of this set lies inside one
            // single range of the other set.
            return ranges.All(r => other.ranges.Any(o => o.Start <= r.Start && o.End >= r.End));
        }

        /// <summary>The page numbers of the set, in order.</summary>
        public int[] ToArray()
        {
            List<int> pages = new List<int>();
            // Every range is expanded, so the array is as long as GetTotalPageCount.
            foreach (PageRange r in ranges)
                for (int page = r.Start; page <= r.End; page++)
                    pages.Add(page);
            return pages.ToArray();
        }

        public IEnumerator<PageRange> GetEnumerator()
        {
            return ranges.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The protocol form, e.g. "1-3,5"; empty for an empty set.</summary>
        public override string ToString()
        {
            return string.Join(",", ranges.Select(r => r.ToString()));
        }

        /// <summary>Parses the protocol form, e.g. "1-3,5".</summary>
        public static PageSet Parse(string text)
        {
            PageSet set = new PageSet();
            if (string.IsNullOrEmpty(text))
                return set;
            foreach (string part in text.Split(','))
            {
                // Spaces around a part are allowed, and parts may come in any order or overlap:
                // "5, 1-3,2" gives "1-3,5". An end before its start throws from PageRange.
                string[] ends = part.Trim().Split('-');
                int start = int.Parse(ends[0], CultureInfo.InvariantCulture);
                int end = ends.Length > 1 ? int.Parse(ends[1], CultureInfo.InvariantCulture) : start;
                set.AddRange(start, end);
            }
            return set;
        }
    }

    /// <summary>
    /// A byte range of a stream (Start to End inclusive); a negative end means "to the end".
    /// </summary>
    [Serializable]
    public struct StreamRange
    {
        public StreamRange(long start, long end)
        {
            Start = start;
            End = end;
        }

        public long Start { get; private set; }

        public long End { get; private set; }
    }
}

namespace Obnevio.RepositoryAccess.Common
{
    /// <summary>A rectangle in page pixel coordinates.</summary>
    [Serializable]
    public struct LfRectangle
    {
        public LfRectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public LfRectangle(LfPoint location, LfSize size)
            : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int Left
        {
            get { return X; }
        }

        public int Top
        {
            get { return Y; }
        }

        public int Right
        {
            // Right and Bottom are exclusive: X 10 with Width 5 gives Right 15, the first column
            // past the rectangle.
            get { return X + Width; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        public LfSize Size
        {
            get { return new LfSize(Width, Height); }
        }

        public void Offset(int dx, int dy)
        {
            // On a struct this changes only this copy. A rectangle read from a property must be
            // stored back.
            X += dx;
            Y += dy;
        }

        public bool IntersectsWith(LfRectangle rect)
        {
            // Rectangles that only share an edge do not intersect, since Right and Bottom are
            // exclusive.
            return rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{X={0},Y={1},Width={2},Height={3}}}", X, Y, Width, Height);
        }

        public override bool Equals(object obj)
        {
            return obj is LfRectangle && this == (LfRectangle)obj;
        }

        public override int GetHashCode()
        {
            // Equal rectangles give equal hashes, as == compares the same four fields.
            return X ^ (Y << 8) ^ (Width << 16) ^ (Height << 24);
        }

        public static bool operator ==(LfRectangle left, LfRectangle right)
        {
            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(LfRectangle left, LfRectangle right)
        {
            return !(left == right);
        }
    }

    /// <summary>A width and height in pixels.</summary>
    [Serializable]
    public struct LfSize
    {
        public LfSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>A time of day without a date; its string form is "HH:mm:ss".</summary>
    [Serializable]
    public struct TimeOfDay : IComparable<TimeOfDay>
    {
        /// <summary>
        /// The millisecond is 0.
        /// </summary>
        public TimeOfDay(int hour, int minute, int second) : this(hour, minute, second, 0)
        {
        }

        public TimeOfDay(int hour, int minute, int second, int millisecond)
        {
            if (hour < 0 || hour > 23) throw new ArgumentOutOfRangeException("hour");
            if (minute < 0 || minute > 59) throw new ArgumentOutOfRangeException("minute");
            if (second < 0 || second > 59) throw new ArgumentOutOfRangeException("second");
            if (millisecond < 0 || millisecond > 999) throw new ArgumentOutOfRangeException("millisecond");
            Hour = hour;
            Minute = minute;
            Second = second;
            Millisecond = millisecond;
        }

        public int Hour { get; private set; }
        public int Minute { get; private set; }
        public int Second { get; private set; }
        public int Millisecond { get; private set; }

        public static TimeOfDay FromDateTime(DateTime time)
        {
            return new TimeOfDay(time.Hour, time.Minute, time.Second, time.Millisecond);
        }

        /// <summary>This time on 0001-01-01.</summary>
        public DateTime ToDateTime()
        {
            // 0001-01-01 only carries the time, so comparing and formatting depend on the time
            // alone.
            return new DateTime(1, 1, 1, Hour, Minute, Second, Millisecond);
        }

        /// <summary>This time on the date of <paramref name="date"/>.</summary>
        public DateTime ToDateTime(DateTime date)
        {
            // The time of day of date is dropped; only its date is kept.
            return date.Date + ToDateTime().TimeOfDay;
        }

        public static TimeOfDay Parse(string text)
        {
            // Seconds and milliseconds not given are 0: "08:30" gives 08:30:00. Hours are read on
            // the 24-hour clock.
            return FromDateTime(DateTime.ParseExact(text.Trim(), new[] { "HH:mm:ss", "HH:mm:ss.fff", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
        }

        public int CompareTo(TimeOfDay other)
        {
            // On the shared carrier date this orders by hour, then minute, second and millisecond.
            return ToDateTime().CompareTo(other.ToDateTime());
        }

        public override string ToString()
        {
            // Milliseconds are written only when not zero. Both "08:30:00" and "08:30:00.250"
            // parse back through Parse.
            return ToDateTime().ToString(Millisecond == 0 ? "HH:mm:ss" : "HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>This time in a date and time format, such as "HH:mm:ss".</summary>
        public string ToString(string format)
        {
            return ToDateTime().ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
