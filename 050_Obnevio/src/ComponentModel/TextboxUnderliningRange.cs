/*
 * An immutable record of a text range and the color to underline it with. The constructor stores
 * both indices as given and does not check that the start comes before the end or that either lies
 * within the text.
 */
using System.Drawing;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Used to specify a range of text and its line color.
    /// </summary>
    public class TextboxUnderliningRange
    {
        private int startIndex;
        private int endIndex;
        private Color color;

        public TextboxUnderliningRange(int startIndex, int endIndex, Color color)
        {
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            this.color = color;
        }

        public int StartIndex
        {
            get {return startIndex;}
        }

        public int EndIndex
        {
            get { return endIndex; }
        }

        public Color Color
        {
            get { return color; }
        }
    }
}
