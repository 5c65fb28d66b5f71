/*
 * Holds a toolbar's position value and its point, with XML reading and writing of both, and an
 * ordering from top to bottom and then left to right. The Id property is neither written by
 * WritePosition nor set by ReadPosition.
 */
using System.Xml;
using System.IO;
using System.Drawing;

namespace Obnevio.ComponentModel
{
    public class LfToolbarLocation
    {
        #region Constructors 

        public LfToolbarLocation(int x, int y, LfToolbarPosition position)
        {
            this.location = new Point(x, y);
            this.position = position;
        }

        public LfToolbarLocation(Point location, LfToolbarPosition position)
        {
            this.location = location;
            this.position = position;
        }

        #endregion

        #region Public Members

        public LfToolbarPosition Position
        {
            get { return position; }
        }

        public int X
        {
            get { return location.X; }
            // Point is a struct, so a new Point with the old Y replaces the whole value.
            set { location = new Point(value, this.Y); }
        }

        public int Y
        {
            get { return location.Y; }
            set { location = new Point(this.X, value); }
        }

        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Id of the toolbar
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        #region Statics

        /// <summary>
        /// Sets the reader options, moves to the first node, and hands off to the XmlReader
        /// overload. The readers are disposed once the result is built.
        /// </summary>
        public static LfToolbarLocation ReadPosition(string xml)
        {
            using (StringReader textReader = new StringReader(xml))
            {
                using (XmlReader reader = new XmlTextReader(textReader))
                {
                    ((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.None;
                    ((XmlTextReader)reader).DtdProcessing = DtdProcessing.Prohibit;
                    ((XmlTextReader)reader).XmlResolver = null;
                    reader.Read();
                    return ReadPosition(reader);
                }
            }
        }

        /// <summary>
        /// Reads position info from a Xml stream
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static LfToolbarLocation ReadPosition(XmlReader reader)
        {
            // Accepts a ToolbarLocation element either on its own or wrapped in a Toolbar element,
            // and returns null when no ToolbarLocation follows. The children must come in the
            // order Left, Top, Position. For example, Left 10 and Top 20 give the point (10, 20).
            LfToolbarLocation retValue = null;
            bool atToolbar = false;
            if (reader.IsStartElement("Toolbar"))
            {
                reader.ReadStartElement("Toolbar");
                atToolbar = true;
            }
            if (reader.IsStartElement("ToolbarLocation"))
            {
                reader.ReadStartElement("ToolbarLocation");

                string left = reader.ReadElementString("Left");
                string top = reader.ReadElementString("Top");
                string position = reader.ReadElementString("Position");

                // int.Parse throws FormatException on non-numeric text. Enum.Parse is
                // case-sensitive and throws ArgumentException on an unknown name.
                int xPos = int.Parse(left);
                int yPos = int.Parse(top);
                LfToolbarPosition toolbarPosition =
                    (LfToolbarPosition)System.Enum.Parse(typeof(LfToolbarPosition), position);

                reader.ReadEndElement(); // ToolbarLocation
                retValue = new LfToolbarLocation(xPos, yPos, toolbarPosition);
            }
            if (atToolbar)
            {
                // Consumes the closing Toolbar tag. Any other content after ToolbarLocation makes
                // this throw XmlException.
                reader.ReadEndElement();
            }
            return retValue;
        }

        /// <summary>
        /// Writes the position info to an xml stream.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="location"></param>
        public static void WritePosition(XmlWriter writer, LfToolbarLocation location)
        {
            // Writes only the ToolbarLocation element, without a Toolbar wrapper or the Id.
            // ReadPosition accepts both shapes.
            writer.WriteStartElement("ToolbarLocation");
            writer.WriteElementString("Left", location.X.ToString());
            writer.WriteElementString("Top", location.Y.ToString());
            writer.WriteElementString("Position", location.Position.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Compares toolbars from top-left to bottom right
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int Compare(LfToolbarLocation x, LfToolbarLocation y)
        {
            // Null sorts before any location. Y is compared first, so (100, 2) comes before (0,
            // 10), and (3, 10) comes before (5, 10).
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            if (x.Y != y.Y)
            {
                return x.Y.CompareTo(y.Y);
            }
            return x.X.CompareTo(y.X);
        }

        #endregion

        #region Override Object

        public override string ToString()
        {
            // Yields the position name, a comma, and Point's own text, such as "{X=10,Y=20}".
            return string.Format("{0}, {1}", this.Position.ToString(), this.Location.ToString());
        }

        #endregion

        #region Members

        private LfToolbarPosition position;
        private string id;
        private Point location = Point.Empty;

        #endregion
    }
}
