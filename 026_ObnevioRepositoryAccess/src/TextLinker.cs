namespace Obnevio.RepositoryAccess {

    using System;
    using System.Collections.Generic;

    using Obnevio.RepositoryAccess.Common;

    /// <summary>
    /// Represents a range of character positions in a text.
    /// </summary>
    /// <remarks>
    /// Character position numbering is zero-based. A TextRange from 0 to 0 covers the first character.
    /// The start position must be less than or equal to (i.e. not after) the end position.
    /// </remarks>
    [Serializable]
    public struct TextRange : IEquatable<TextRange> {

        /// <summary>Constructs a TextRange instance for the range specified by the two arguments.</summary>
        public TextRange(int start, int end) {
            if (start < 0) {
                throw new ArgumentOutOfRangeException("start", "Positions must be non-negative.");
            }
            if (start > end) {
                throw new ArgumentException("The start argument must be less than or equal to the end argument.");
            }
            startPos = start;
            endPos = end;
        }

        /// <summary>The position from where this TextRange begins</summary>
        public int StartPosition {
            get {
                return startPos;
            }
            // Setting a start beyond the end pulls the end forward, so start <= end always holds.
            // Setting the end before the start throws instead.
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                startPos = value;
                if (value > endPos) {
                    endPos = value;
                }
            }
        }

        /// <summary>The position where this TextRange ends</summary>
        public int EndPosition {
            get {
                return endPos;
            }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value < startPos) {
                    throw new ArgumentOutOfRangeException("value", "The end position must be greater than start position");
                }
                endPos = value;
            }
        }

        /// <summary>The difference between the end position end the start position</summary>
        public int Length {
            // Both ends are counted, so for example 2..2 gives 1.
            get {
                return endPos - startPos + 1;
            }
        }

        /// <summary>
        /// Return the union of two TextRange instances.
        /// </summary>
        public TextRange Union(TextRange other) {
            int leftPos = Math.Min(startPos, other.startPos);
            int rightPos = Math.Max(endPos, other.endPos);
            return new TextRange(leftPos, rightPos);
        }

        /// <summary>
        /// Return the union of a list of TextRange instances.
        /// </summary>
        public static TextRange Union(IList<TextRange> ranges) {
            if (ranges == null) {
                throw new ArgumentNullException("ranges");
            }
            if (ranges.Count == 0) {
                throw new ArgumentException("The list of TextRange values cannot be empty.", "ranges");
            }
            // Fields are changed directly on a struct copy, so the list entries themselves are
            // never altered. An empty or null list throws.
            TextRange result = ranges[0];
            for (int i = 1, len = ranges.Count; i < len; ++i) {
                if (ranges[i].startPos < result.startPos) {
                    result.startPos = ranges[i].startPos;
                }
                if (ranges[i].endPos > result.endPos) {
                    result.endPos = ranges[i].endPos;
                }
            }
            return result;
        }

        /// <summary>Compares two values for equality.</summary>
        public static bool operator == (TextRange lhs, TextRange rhs) {
            return lhs.startPos == rhs.startPos && lhs.endPos == rhs.endPos;
        }

        /// <summary>Compares two values for inequality.</summary>
        public static bool operator != (TextRange lhs, TextRange rhs) {
            return lhs.startPos != rhs.startPos || lhs.endPos != rhs.endPos;
        }

        #pragma warning disable 1591    // Missing XML comment for publicly visible type or member - don't need to document these in the SDK docs

        public bool Equals(TextRange other) {
            return this == other;
        }

        public override bool Equals(Object obj) {
            if (!(obj is TextRange)) {
                return false;
            }
            return this == (TextRange)obj;
        }

        public override int GetHashCode() {
            // Ranges that differ only by swapping small values still hash differently because the
            // end is shifted. Overflow of the shift just wraps.
            return startPos ^ (endPos << 12);
        }

        public override string ToString() {
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}-{1}", startPos, endPos);
        }

        #pragma warning restore 1591    // Missing XML comment for publicly visible type or member

        private int startPos;
        private int endPos;
    }

    /// <summary>
    /// A summary of the physical location of the text of a Obnevio document.
    /// </summary>
    [Serializable]
    public sealed class TextLinker {
        /// <summary>
        /// Constructs a TextLinker object.
        /// </summary>
        /// <param name="text">The WordsReader instance containing the Obnevio document text.</param>
        /// <param name="locations">The WordLocationsReader instance containing the Obnevio document text's location data.</param>
        public TextLinker(WordsReader text, WordLocationsReader locations)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            if (text == null)
                throw new ArgumentNullException("text");

            if (locations == null)
                throw new ArgumentNullException("locations");

            CreateLink(text, locations);
        }

        /// <summary>Gets the number of link objects in the collection.</summary>
        public int WordCount {
            get {
                return links.Count;
            }
        }

        /// <summary>
        /// Takes in a WordReader and WordLocationReader to combine into a collection of 
        /// word text, text start and end positions, and the rectangle for the element
        /// </summary>
        /// <param name="wordsReader">The WordsReader to parse the text and text start and end positions of words</param>
        /// <param name="locationsReader">The WordLocationsReader to parse the rectangle of each word</param>
        private void CreateLink(WordsReader wordsReader, WordLocationsReader locationsReader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            bool result = true;
            PageTextWord word = null;
            while(result)
            {
                // Words and locations are read in pairs. A location is taken even when no word is
                // left, and words left over after the locations run out are dropped.
                result = wordsReader.Read(out word);
                if(locationsReader.EndOfStream == false)
                {
                    LfRectangle rect = locationsReader.Read();
                    if(result == true)
                    {
                        // Rectangles with a negative corner or zero size are discarded, which is
                        // why WordCount can be less than the number of words.
                        if(rect.Left >= 0 && rect.Top >= 0 && rect.Right > rect.Left && rect.Bottom > rect.Top)
                            links.Add(new TextLocation{ rect = rect, textStart = word.StartPosition, textEnd = word.EndPosition });
                    }
                }
            }
        }

        /// <summary>
        /// This function will return a merged set of rectangles for all the words in a text range, to make it easier to visually see 
        /// where a range of text is on the screen.
        /// </summary>
        /// <param name="begin">the start position of the text -- where to start on the page. See TextSearch</param>
        /// <param name="end">the end position of the text -- 1 higher than the last character.</param>
        /// <returns>a set of bounding boxes that include or exceed the portion of the page covered
        /// by the given range of text. This may be empty.</returns>
        public IList<LfRectangle> GetRectanglesInRange(int begin, int end) {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The end is treated as exclusive here, so a word is included only if its start is
            // before end. The TextRange overload passes its inclusive end plus one.
            List<LfRectangle> rectangles = new List<LfRectangle>(16);	// typical size
            if (begin < 0) {
                begin = 0;
            }
            if (begin > end) {
                return rectangles;
            }
            int i = 0;
            // This finds the first word that has not ended before begin. If there is none, the
            // result is empty.
            for (; i < links.Count && links[i].textEnd < begin; i++) {
                // increment i
            }
            if (i == links.Count) {
                return rectangles;
            }
            rectangles.Add(links[i++].rect);
            for (; i < links.Count && links[i].textStart < end; i++) {
                int rNum = rectangles.Count - 1;
                TextLocation currLink = links[i];
                int left = currLink.rect.Left;
                LfRectangle temp = rectangles[rNum];
                // A word is merged into the previous box if it starts no more than 22 px past that
                // box's right edge and lines up within 10 px at the top or bottom. For example, a
                // box ending at x=100 with a word at x=118 and the same top merges into one box.
                if ((left - temp.Right) <= COMBINED_RECT_X_THRESH &&
                    (Math.Abs(links[i].rect.Top - rectangles[rNum].Top) <= COMBINED_RECT_Y_THRESH ||
                     Math.Abs(links[i].rect.Bottom - rectangles[rNum].Bottom) <= COMBINED_RECT_Y_THRESH)) {
                        rectangles.Add(new LfRectangle {
                            X = rectangles[rNum].X,
                            Y = Math.Min(rectangles[rNum].Y, links[i].rect.Y),
                            Width = links[i].rect.Right - rectangles[rNum].Left, // more than this rect's width, but not incorrect
                            Height = Math.Max(rectangles[rNum].Bottom, links[i].rect.Bottom) -
                                     Math.Min(rectangles[rNum].Top, links[i].rect.Top)
                        });
                        // The merged box is added first and the old one removed after, so the last
                        // entry is always the newest box.
                        rectangles.RemoveAt(rNum);
                        continue; // get next rectangle
                }
                rectangles.Add(links[i].rect);
            }
            return rectangles;
        }

        /// <summary>
        /// Returns a merged set of rectangles for all the words in the given text range.
        /// </summary>
        /// <param name="range">the range of text.</param>
        /// <returns>a set of bounding boxes covering the given range of text. This may be empty.</returns>
        public IList<LfRectangle> GetRectanglesInRange(TextRange range) {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetRectanglesInRange(range.StartPosition, range.EndPosition + 1);
        }

        /// <summary>
        /// A method to find the comprehensive list of text ranges for the given rectangle. There may
        /// be more than one text range returned, depending upon how much text overlaps.
        /// </summary>
        /// <param name="rectangle">the rectangle</param>
        /// <returns>a list of text ranges that correspond to the text on the rectangle. </returns>
        public IList<TextRange> GetTextRanges(LfRectangle rectangle) {
            MethodTracer.GetMethodTracer().TraceMethod();
            return GetTextRanges(new LfRectangle[] { rectangle });
        }
        /// <summary>
        /// A method to find the comprehensive list of text ranges for the given set of rectangles. There may
        /// be more than one text range returned for each rectangle, depending upon how much text overlaps.
        /// </summary>
        /// <param name="rectangles">the list of rectangles</param>
        /// <returns>a list of text ranges that correspond to the text on the rectangles. </returns>
        public IList<TextRange> GetTextRanges(IEnumerable<LfRectangle> rectangles) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (rectangles == null) {
                throw new ArgumentNullException("rectangles");
            }
            int start = -1, end = -1;	// the start and end of the current text range.
            bool onRect = false;

            List<TextRange> result = new List<TextRange>();
            // Iterate over all text-to-rectangle links.
            for (int i = 0; i < links.Count; i++) {
                onRect = false;
                // iterate over all rectangles; short circuit out.
                foreach (LfRectangle rect in rectangles) {
                    if (links[i].rect.IntersectsWith(rect)) {
                        if (start == -1) {
                            start = links[i].textStart;
                        }
                        end = links[i].textEnd;
                        onRect = true;
                        break;
                    }
                }
                if (!onRect && start != -1) {
                    // Property initializers run start then end, and setting the start pulls the
                    // end along if needed, so this cannot throw for start <= end.
                    result.Add(new TextRange { StartPosition = start, EndPosition = end });
                    start = end = -1;
                }
            }
            // A range that runs up to the last word has no following miss to close it, so it is
            // added here.
            if (start != -1) {	// fill in the last one
                result.Add(new TextRange { StartPosition = start, EndPosition = end });
            }
            return result;
        }

        /// <summary>
        /// Determines which text is overlapped by a given rectangle.
        /// </summary>
        /// <param name="rectangleNumber">Which rectangle -- number from 0 to WordCount - 1</param>
        /// <param name="startPos">The starting character of the text overlapped by the rectangle.</param>
        /// <param name="endPos">The ending character of the text overlapped by the rectangle.</param>
        public void GetSpanningTextRange(int rectangleNumber, out int startPos, out int endPos) {
            MethodTracer.GetMethodTracer().TraceMethod();
            GetSpanningTextRange(rectangleNumber, rectangleNumber, out startPos, out endPos);
        }

        /// <summary>
        /// Determines which text is overlapped by a given rectangle.
        /// </summary>
        /// <param name="rectangleNumber">Which rectangle -- number from 0 to WordCount - 1</param>
        /// <returns>The text range overlapped by the rectangle.</returns>
        public TextRange GetSpanningTextRange(int rectangleNumber) {
            MethodTracer.GetMethodTracer().TraceMethod();
            int start, end;
            GetSpanningTextRange(rectangleNumber, rectangleNumber, out start, out end);
            return new TextRange(start, end);
        }

        /// <summary>
        /// Determines which text is overlapped by a range of rectangles.
        /// </summary>
        /// <param name="startingRectNumber">The first rectangle -- number from 0 to WordCount - 1</param>
        /// <param name="endingRectNumber">The last rectangle -- number from 0 to WordCount - 1</param>
        /// <param name="startPos">The starting character of the text overlapped by the rectangles.</param>
        /// <param name="endPos">The ending character of the text overlapped by the rectangles.</param>
        public void GetSpanningTextRange(int startingRectNumber, int endingRectNumber, out int startPos, out int endPos) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (startingRectNumber < 0) {
                throw new ArgumentOutOfRangeException("startRectNumber");
            }
            // The argument names passed to the exceptions differ from the parameter names.
            // WordCount is the limit, not the number of words read.
            if (startingRectNumber > endingRectNumber || endingRectNumber >= WordCount) {
                throw new ArgumentOutOfRangeException("endRectNumber");
            }
            startPos = links[startingRectNumber].textStart;
            endPos = links[endingRectNumber].textEnd;
        }
        /// <summary>
        /// Determines which text is overlapped by a range of rectangles.
        /// </summary>
        /// <param name="startingRectNumber">The first rectangle -- number from 0 to WordCount - 1</param>
        /// <param name="endingRectNumber">The last rectangle -- number from 0 to WordCount - 1</param>
        /// <returns>The text range overlapped by the rectangles.</returns>
        public TextRange GetSpanningTextRange(int startingRectNumber, int endingRectNumber) {
            MethodTracer.GetMethodTracer().TraceMethod();
            int start, end;
            GetSpanningTextRange(startingRectNumber, endingRectNumber, out start, out end);
            return new TextRange(start, end);
        }

        /// <summary>
        /// Encapsulates a rectangle with the text that appears in the rectangle.
        /// </summary>
        private struct TextLocation {
            public int textStart;
            public int textEnd;
            public LfRectangle rect;
        }
        
        /// <summary>
        /// The limits are in pixels of the page image and are used only by GetRectanglesInRange.
        /// </summary>
        private const int COMBINED_RECT_X_THRESH = 22;              // 22px ok for 1/4 inch per LFXLANG-1095
        private const int COMBINED_RECT_Y_THRESH = 10;              // or 1/8 inch per LFXLANG-1095
        private List<TextLocation> links = new List<TextLocation>();
    }
}
