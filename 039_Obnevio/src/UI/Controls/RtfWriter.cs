using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace Obnevio.UI
{
    /// <summary>
    /// Builds rich text from runs of plain text, each written in a named color and a named
    /// font (for example a token link in blue underlined text).
    /// </summary>
    public class RtfWriter
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Font> fonts = new Dictionary<string, Font>();
        private readonly List<KeyValuePair<string, KeyValuePair<string, string>>> runs = new List<KeyValuePair<string, KeyValuePair<string, string>>>();
        private Font defaultFont = SystemFonts.DefaultFont;
        private Color defaultColor = SystemColors.WindowText;

        /// <summary>
        /// The color of runs whose color name is not set.
        /// </summary>
        public Color DefaultColor
        {
            get { return defaultColor; }
            set { defaultColor = value; }
        }

        /// <summary>
        /// The font of runs whose font name is not set.
        /// </summary>
        public Font DefaultFont
        {
            get { return defaultFont; }
            set { defaultFont = value ?? SystemFonts.DefaultFont; }
        }

        /// <summary>
        /// The colors set, by name.
        /// </summary>
        public Dictionary<string, Color> Colors
        {
            get { return colors; }
        }

        /// <summary>
        /// The runs added: each text with its color and font names.
        /// </summary>
        public IList<KeyValuePair<string, KeyValuePair<string, string>>> Items
        {
            get { return runs.AsReadOnly(); }
        }

        /// <summary>
        /// Writes the paragraphs right to left.
        /// </summary>
        public bool RightToLeft { get; set; }

        public void SetColor(string key, Color color)
        {
            colors[key] = color;
        }

        public void SetFont(string key, Font font)
        {
            fonts[key] = font;
        }

        /// <summary>
        /// Adds a run of text in the named color and font (unknown names use the defaults).
        /// </summary>
        public void Add(string text, string colorKey, string fontKey)
        {
            runs.Add(new KeyValuePair<string, KeyValuePair<string, string>>(text ?? string.Empty, new KeyValuePair<string, string>(colorKey, fontKey)));
        }

        /// <summary>
        /// Adds a run of text in the named color and the default font.
        /// </summary>
        public void Add(string text, string colorKey)
        {
            Add(text, colorKey, null);
        }

        /// <summary>
        /// Starts a new line.
        /// </summary>
        public void AddLineBreak()
        {
            Add("\n", null, null);
        }

        public void Clear()

        {
            runs.Clear();
        }

        /// <summary>
        /// Disposes the fonts set, except the default font.
        /// </summary>
        public void DisposeFonts()
        {
            foreach (Font font in fonts.Values)
            {
                if (font != defaultFont)
                {
                    font.Dispose();
                }
            }
            fonts.Clear();
        }

        /// <summary>
        /// The rich text of the runs added.
        /// </summary>
        public string Rtf
        {
            get
            {
                List<string> fontNames = new List<string>();
                List<Color> colorTable = new List<Color>();
                StringBuilder body = new StringBuilder();
                body.Append(RightToLeft ? @"\rtlpar " : @"\ltrpar ");
                foreach (KeyValuePair<string, KeyValuePair<string, string>> run in runs)
                {
                    Color color;
                    if (run.Value.Key == null || !colors.TryGetValue(run.Value.Key, out color))
                    {
                        color = DefaultColor;
                    }
                    Font font;
                    if (run.Value.Value == null || !fonts.TryGetValue(run.Value.Value, out font))
                    {
                        font = defaultFont;
                    }
                    int fontIndex = fontNames.IndexOf(font.Name);
                    if (fontIndex < 0)
                    {
                        fontNames.Add(font.Name);
                        fontIndex = fontNames.Count - 1;
                    }
                    int colorIndex = colorTable.IndexOf(color);
                    if (colorIndex < 0)
                    {
                        colorTable.Add(color);
                        colorIndex = colorTable.Count - 1;
                    }
                    body.AppendFormat(CultureInfo.InvariantCulture, @"{{\f{0}\fs{1}\cf{2}", fontIndex, (int)Math.Round(font.SizeInPoints * 2), colorIndex + 1);
                    if (font.Bold) body.Append(@"\b");
                    if (font.Italic) body.Append(@"\i");
                    if (font.Underline) body.Append(@"\ul");
                    if (font.Strikeout) body.Append(@"\strike");
                    body.Append(' ');
                    AppendEscaped(body, run.Key);
                    body.Append('}');
                }

                StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
                for (int i = 0; i < fontNames.Count; i++)
                {
                    rtf.AppendFormat(CultureInfo.InvariantCulture, @"{{\f{0}\fnil {1};}}", i, fontNames[i]);
                }
                rtf.Append(@"}{\colortbl ;");
                foreach (Color color in colorTable)
                {
                    rtf.AppendFormat(CultureInfo.InvariantCulture, @"\red{0}\green{1}\blue{2};", color.R, color.G, color.B);
                }
                rtf.Append('}');
                rtf.Append(body);
                rtf.Append('}');
                return rtf.ToString();
            }
        }

        private static void AppendEscaped(StringBuilder rtf, string text)
        {
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        rtf.Append('\\').Append(c);
                        break;
                    case '\n':
                        rtf.Append(@"\par ");
                        break;
                    case '\r':
                        break;
                    case '\t':
                        rtf.Append(@"\tab ");
                        break;
                    default:
                        if (c > 127)
                        {
                            rtf.AppendFormat(CultureInfo.InvariantCulture, @"\u{0}?", (short)c);
                        }
                        else
                        {
                            rtf.Append(c);
                        }
                        break;
                }
            }
        }
    }
}
