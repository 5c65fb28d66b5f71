namespace Obnevio.Project
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Keeps named layouts (window positions, dialog settings) that an object writes of itself as
    /// XML, with the culture they were saved under, and loads them back into the object.
    /// </summary>
    public class LayoutManager
    {
        private readonly Dictionary<string, Layout> layouts = new Dictionary<string, Layout>();

        private class Layout
        {
            public string Xml;
            public string CultureName;
            public bool RightToLeft;
        }

        /// <summary>
        /// Whether a layout of that name was saved.
        /// </summary>
        public bool HasLayout(string name)
        {
            return name != null && layouts.ContainsKey(name);
        }

        /// <summary>
        /// Saves the object's layout under the name, in the current UI culture; a layout of the
        /// same name is replaced.
        /// </summary>
        public void SaveLayout(string name, IXmlSerializable source)
        {
            StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Layout");
                source.WriteXml(writer);
                writer.WriteEndElement();
            }
            CultureInfo culture = CultureInfo.CurrentUICulture;
            layouts[name] = new Layout { Xml = text.ToString(), CultureName = culture.Name, RightToLeft = culture.TextInfo.IsRightToLeft };
        }

        /// <summary>
        /// Loads the named layout into the object when there is one and its culture meets the
        /// requirement: any culture, the same reading direction, or exactly the current culture.
        /// Returns whether it was loaded.
        /// </summary>
        public bool LoadLayout(string name, IXmlSerializable target, LayoutCultureRequirement requirement)
        {
            Layout layout;
            if (name == null || !layouts.TryGetValue(name, out layout))
            {
                return false;
            }
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if ((requirement == LayoutCultureRequirement.RightToLeftOnly && layout.RightToLeft != culture.TextInfo.IsRightToLeft)
                || (requirement == LayoutCultureRequirement.Exactly && layout.CultureName != culture.Name))
            {
                return false;
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(layout.Xml)))
            {
                reader.MoveToContent();
                target.ReadXml(reader);
            }
            return true;
        }
    }
}
