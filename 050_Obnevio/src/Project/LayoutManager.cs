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

        /// <summary>
        /// Reads a layout from the element at the reader's position.
        /// </summary>
        public delegate void LoadTarget(XmlReader reader);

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
        public bool LoadLayout(string name, IXmlSerializable target, LayoutCultureRequirement requirement = LayoutCultureRequirement.None)
        {
            Layout layout;
            if (name == null || !layouts.TryGetValue(name, out layout))
            {
                return false;
            }
            if (!MeetsRequirement(layout, requirement))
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

        /// <summary>
        /// As <see cref="LoadLayout(string, IXmlSerializable, LayoutCultureRequirement)"/>, the
        /// target reading the first element inside the layout.
        /// </summary>
        public bool LoadLayout(string name, LoadTarget target, LayoutCultureRequirement requirement)
        {
            Layout layout;
            if (name == null || !layouts.TryGetValue(name, out layout) || !MeetsRequirement(layout, requirement))
            {
                return false;
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(layout.Xml)))
            {
                reader.MoveToContent();
                reader.ReadStartElement("Layout");
                reader.MoveToContent();
                target(reader);
            }
            return true;
        }

        private static bool MeetsRequirement(Layout layout, LayoutCultureRequirement requirement)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            return !((requirement == LayoutCultureRequirement.RightToLeftOnly && layout.RightToLeft != culture.TextInfo.IsRightToLeft)
                || (requirement == LayoutCultureRequirement.Exactly && layout.CultureName != culture.Name));
        }

        /// <summary>
        /// Writes every layout, with its name and culture, as one Layouts element.
        /// </summary>
        public void SaveApplicationLayout(XmlWriter writer)
        {
            writer.WriteStartElement("Layouts");
            writer.WriteAttributeString("Version", typeof(LayoutManager).Assembly.GetName().Version.ToString());
            foreach (KeyValuePair<string, Layout> pair in layouts)
            {
                writer.WriteStartElement("Layout");
                writer.WriteAttributeString("Name", pair.Key);
                writer.WriteAttributeString("Culture", pair.Value.CultureName);
                writer.WriteAttributeString("RightToLeft", XmlConvert.ToString(pair.Value.RightToLeft));
                using (XmlReader reader = XmlReader.Create(new StringReader(pair.Value.Xml)))
                {
                    reader.MoveToContent();
                    writer.WriteRaw(reader.ReadInnerXml());
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the layouts <see cref="SaveApplicationLayout"/> wrote from the Layouts element at
        /// the reader's position, replacing those of the same names; layouts written by a version
        /// older than minimumVersion are not loaded. Returns whether they were loaded.
        /// </summary>
        public bool LoadApplicationLayout(XmlReader reader, System.Version minimumVersion)
        {
            reader.MoveToContent();
            string version = reader.GetAttribute("Version");
            if (version != null && minimumVersion != null && new System.Version(version) < minimumVersion)
            {
                reader.Skip();
                return false;
            }
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return true;
            }
            reader.ReadStartElement("Layouts");
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                string name = reader.GetAttribute("Name");
                Layout layout = new Layout { CultureName = reader.GetAttribute("Culture") ?? string.Empty, RightToLeft = reader.GetAttribute("RightToLeft") == "true" };
                string inner = string.Empty;
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    inner = reader.ReadInnerXml();
                }
                layout.Xml = "<Layout>" + inner + "</Layout>";
                if (name != null)
                {
                    layouts[name] = layout;
                }
            }
            reader.ReadEndElement();
            return true;
        }
    }
}
