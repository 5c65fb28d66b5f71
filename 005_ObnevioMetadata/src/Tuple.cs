using System;
using System.Globalization;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Three values of any type.
    /// </summary>
    [Serializable]
    public class Tuple<T1, T2, T3>
    {
        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.Item3 = item3;
        }

        public T1 Item1 { get; set; }

        public T2 Item2 { get; set; }

        public T3 Item3 { get; set; }

        public override string ToString()
        {
            // Uses the invariant culture, so the text is the same under any current culture. The
            // layout comes from SR.Tuple_ToStringFormat.
            return string.Format(CultureInfo.InvariantCulture, SR.Tuple_ToStringFormat, this.Item1, this.Item2, this.Item3);
        }
    }
}
