using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.Windows.Forms
{
    /// <summary>
    /// Draws wavy underlines under ranges of a text box's text (the valid, invalid and warning
    /// tokens of a token text box), after the text box has painted itself.
    /// </summary>
    public class TextboxUnderliningComponent : IUnderliningComponent
    {
        private readonly SelneDorBox textbox;
        private readonly List<TextboxUnderliningRange> ranges = new List<TextboxUnderliningRange>();
        private bool enabled = true;

        public TextboxUnderliningComponent(SelneDorBox textbox)
        {
            this.textbox = textbox;
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    // Repaint so the underlines appear or vanish at once.
                    textbox.Invalidate();
                }
            }
        }

        public IList<TextboxUnderliningRange> UnderlineRanges
        {
            get { return ranges; }
        }

        /// <summary>
        /// The underlines are drawn on each paint of the text box.
        /// </summary>
        public bool InterceptPaintMessage
        {
            // Paint is intercepted only when enabled and there is something to draw.
            get { return enabled && ranges.Count > 0; }
        }

        public void HandlePaintMessage()
        {
            // No drawing on a disposed box or one with no window handle.
            if (textbox.IsDisposed || !textbox.IsHandleCreated)
            {
                return;
            }
            using (Graphics g = textbox.CreateGraphics())
            {
                Draw(textbox, g);
            }
        }

        public void Draw(SelneDorBox box, Graphics g)
        {
            if (!enabled)
            {
                return;
            }
            foreach (TextboxUnderliningRange range in ranges)
            {
                Rectangle[] bounds;
                if (!GetBounds(box, range.StartIndex, range.EndIndex, out bounds))
                {
                    continue;
                }
                using (Pen pen = new Pen(range.Color))
                {
                    foreach (Rectangle bound in bounds)
                    {
                        // The wave spans Bottom - 2 to Bottom, staying within the line's
                        // rectangle.
                        DrawWave(g, pen, bound.Left, bound.Right, bound.Bottom - 2);
                    }
                }
            }
        }

        /// <summary>
        /// The rectangles (one a line) that the characters from startIndex to endIndex take in
        /// the text box; false when the range is empty or outside the text.
        /// </summary>
        public static bool GetBounds(TextBoxBase box, int startIndex, int endIndex, out Rectangle[] bounds)
        {
            bounds = new Rectangle[0];
            int length = box.TextLength;
            // StartIndex must be inside the text and endIndex (exclusive) past it; endIndex is
            // then clipped to the length. Example: length 10, range 8..15 becomes 8..10.
            if (startIndex < 0 || endIndex <= startIndex || startIndex >= length)
            {
                return false;
            }
            endIndex = Math.Min(endIndex, length);
            int lineHeight = box.Font.Height;
            List<Rectangle> result = new List<Rectangle>();
            int lineStart = startIndex;
            Point start = box.GetPositionFromCharIndex(startIndex);
            // Each character is visited; a line ends where the Y position changes, or at endIndex.
            for (int i = startIndex + 1; i <= endIndex; i++)
            {
                // Index length has no character position, so the right edge of the last character
                // is used.
                Point position = i < length ? box.GetPositionFromCharIndex(i) : EndPosition(box, i - 1);
                bool lineBreak = i < endIndex && position.Y != start.Y;
                if (lineBreak || i == endIndex)
                {
                    // At endIndex the next character may already sit on the following line, so the
                    // right edge of the previous character is used instead. Example: "hello" on
                    // one line, range 1..3, gives one rectangle from the X of index 1 to the X of
                    // index 3.
                    Point end = lineBreak ? EndPosition(box, i - 1) : position;
                    if (end.Y != start.Y)
                    {
                        end = EndPosition(box, i - 1);
                    }
                    // Min and Abs keep the width positive when the end lies left of the start.
                    result.Add(new Rectangle(Math.Min(start.X, end.X), start.Y, Math.Abs(end.X - start.X), lineHeight));
                    // The next line's rectangle starts at the character that broke the line.
                    start = position;
                    lineStart = i;
                }
            }
            bounds = result.ToArray();
            return bounds.Length > 0;
        }

        private static Point EndPosition(TextBoxBase box, int lastIndex)
        {
            Point position = box.GetPositionFromCharIndex(lastIndex);
            string character = box.Text.Substring(lastIndex, 1);
            // NoPadding measures the character's own width, without the padding TextRenderer adds
            // by default.
            int width = TextRenderer.MeasureText(character, box.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
            return new Point(position.X + width, position.Y);
        }

        private static void DrawWave(Graphics g, Pen pen, int left, int right, int y)
        {
            // Spans under 2 px get no wave.
            if (right - left < 2)
            {
                return;
            }
            List<Point> points = new List<Point>();
            bool up = true;
            // Points every 2 px alternate between y and y + 2: a zigzag 2 px high. Example: left
            // 10, right 16 gives points at x 10, 12, 14, 16.
            for (int x = left; x <= right; x += 2)
            {
                points.Add(new Point(x, up ? y : y + 2));
                up = !up;
            }
            if (points.Count > 1)
            {
                g.DrawLines(pen, points.ToArray());
            }
        }

        public void Dispose()
        {
            ranges.Clear();
        }
    }
}
