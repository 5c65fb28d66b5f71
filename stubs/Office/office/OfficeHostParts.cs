// Stand-in for the Office object model (office.dll): working parts the stand-in Word, Excel and PowerPoint share.
// They are not in the real office.dll; the stand-in applications (ApplicationClass in each interop project) use them.
// A document's properties are kept beside its file, in "<file>.properties.xml".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    /// <summary>A document property collection: 1-based or by name (case-insensitive), as Office reads it.</summary>
    public class OfficeDocumentProperties : DocumentProperties
    {
        private readonly List<OfficeDocumentProperty> items = new List<OfficeDocumentProperty>();

        public DocumentProperty this[object Index]
        {
            get
            {
                if (Index is string name)
                {
                    OfficeDocumentProperty found = items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (found == null)
                        throw new ArgumentException("No document property named '" + name + "'.");
                    return found;
                }
                int i = Convert.ToInt32(Index, CultureInfo.InvariantCulture);
                if (i < 1 || i > items.Count)
                    throw new ArgumentOutOfRangeException("Index");
                return items[i - 1];
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public DocumentProperty Add(string Name, bool LinkToContent, object Type = null, object Value = null, object LinkSource = null)
        {
            if (string.IsNullOrEmpty(Name) || items.Any(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException("A document property needs a new name.", "Name");
            MsoDocProperties type = Type is MsoDocProperties t ? t : MsoDocProperties.msoPropertyTypeString;
            OfficeDocumentProperty property = new OfficeDocumentProperty(this, Name, type, Value is System.Reflection.Missing ? null : Value);
            items.Add(property);
            return property;
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        internal void Remove(OfficeDocumentProperty property)
        {
            items.Remove(property);
        }

        /// <summary>Sets a property, adding it when it is absent.</summary>
        public void Set(string name, object value)
        {
            OfficeDocumentProperty found = items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                Add(name, false, value is DateTime ? MsoDocProperties.msoPropertyTypeDate : value is bool ? MsoDocProperties.msoPropertyTypeBoolean
                    : value is int ? MsoDocProperties.msoPropertyTypeNumber : value is double ? MsoDocProperties.msoPropertyTypeFloat
                    : MsoDocProperties.msoPropertyTypeString, value);
            else
                found.Value = value;
        }

        internal XElement ToXml(string elementName)
        {
            return new XElement(elementName, items.Select(p => new XElement("property",
                new XAttribute("name", p.Name), new XAttribute("type", p.Type.ToString()),
                Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        internal void FromXml(XElement element)
        {
            if (element == null)
                return;
            foreach (XElement p in element.Elements("property"))
            {
                MsoDocProperties type = (MsoDocProperties)Enum.Parse(typeof(MsoDocProperties), (string)p.Attribute("type"));
                string text = p.Value;
                object value = text;
                if (type == MsoDocProperties.msoPropertyTypeNumber) value = int.Parse(text, CultureInfo.InvariantCulture);
                else if (type == MsoDocProperties.msoPropertyTypeFloat) value = double.Parse(text, CultureInfo.InvariantCulture);
                else if (type == MsoDocProperties.msoPropertyTypeBoolean) value = bool.Parse(text);
                else if (type == MsoDocProperties.msoPropertyTypeDate) value = DateTime.Parse(text, CultureInfo.InvariantCulture);
                Set((string)p.Attribute("name"), value);
                ((OfficeDocumentProperty)this[(string)p.Attribute("name")]).Type = type;
            }
        }
    }

    public class OfficeDocumentProperty : DocumentProperty
    {
        private readonly OfficeDocumentProperties owner;

        internal OfficeDocumentProperty(OfficeDocumentProperties owner, string name, MsoDocProperties type, object value)
        {
            this.owner = owner;
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
        public MsoDocProperties Type { get; set; }

        public void Delete()
        {
            owner.Remove(this);
        }
    }

    /// <summary>The built-in and custom properties of one document file, kept in "&lt;file&gt;.properties.xml".</summary>
    public class OfficeDocumentPropertyStore
    {
        public OfficeDocumentProperties BuiltIn { get; } = new OfficeDocumentProperties();
        public OfficeDocumentProperties Custom { get; } = new OfficeDocumentProperties();

        public OfficeDocumentPropertyStore(string title)
        {
            BuiltIn.Set("Title", title);
            BuiltIn.Set("Author", Environment.UserName);
            BuiltIn.Set("Creation Date", DateTime.Now);
            BuiltIn.Set("Last Save Time", DateTime.Now);
        }

        public static string PathFor(string documentPath)
        {
            return documentPath + ".properties.xml";
        }

        public void Load(string documentPath)
        {
            string path = PathFor(documentPath);
            // Without a sidecar file the constructor's defaults stay; Word itself reads these
            // properties from inside the document file.
            if (!File.Exists(path))
                return;
            XElement root = XElement.Load(path);
            BuiltIn.FromXml(root.Element("builtin"));
            Custom.FromXml(root.Element("custom"));
        }

        public void Save(string documentPath)
        {
            BuiltIn.Set("Last Save Time", DateTime.Now);
            new XElement("properties", BuiltIn.ToXml("builtin"), Custom.ToXml("custom")).Save(PathFor(documentPath));
        }
    }

    /// <summary>A file dialog without a screen: Show picks InitialFileName when one is set, else it is cancelled.</summary>
    public class OfficeFileDialog : FileDialog, FileDialogSelectedItems
    {
        private readonly List<string> selected = new List<string>();

        public string Title { get; set; }
        public string InitialFileName { get; set; }
        public FileDialogSelectedItems SelectedItems { get { return this; } }

        public int Show()
        {
            selected.Clear();
            if (string.IsNullOrEmpty(InitialFileName))
                return 0;
            selected.Add(Path.GetFullPath(InitialFileName));
            return -1;
        }

        int FileDialogSelectedItems.Count { get { return selected.Count; } }

        string FileDialogSelectedItems.Item(int Index)
        {
            return selected[Index - 1];
        }
    }

    /// <summary>The loaded ribbon the host hands to an add-in's onLoad callback; it counts what it is asked to redraw.</summary>
    public class OfficeRibbonUI : IRibbonUI
    {
        public int InvalidateCount { get; private set; }
        public List<string> InvalidatedControls { get; } = new List<string>();

        /// <summary>
        /// This only counts the call; Office would call the add-in's get callbacks again for every
        /// control.
        /// </summary>
        public void Invalidate()
        {
            InvalidateCount++;
        }

        /// <summary>
        /// This only records the id; Office would call that control's callbacks again.
        /// </summary>
        public void InvalidateControl(string ControlID)
        {
            InvalidatedControls.Add(ControlID);
        }
    }

    public class OfficeRibbonControl : IRibbonControl
    {
        public OfficeRibbonControl(string id, object context, string tag = null)
        {
            Id = id;
            Context = context;
            Tag = tag;
        }

        public string Id { get; }
        public object Context { get; }
        public string Tag { get; }
    }

    /// <summary>The host's record of a loaded add-in; Object is what the add-in publishes.</summary>
    public class OfficeCOMAddIn : COMAddIn
    {
        public OfficeCOMAddIn(string progId)
        {
            ProgId = progId;
            Description = progId;
        }

        public string Description { get; set; }
        public string ProgId { get; }
        public bool Connect { get; set; }
        public object Object { get; set; }
    }

    /// <summary>The signatures of a stand-in document: it never has any.</summary>
    public class OfficeSignatureSet : SignatureSet
    {
        public int Count { get { return 0; } }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}

namespace Microsoft.Office.Core
{
    /// <summary>The command bars of a stand-in application: any bar asked for by name exists and holds no controls.</summary>
    public class OfficeCommandBars : CommandBars
    {
        private readonly System.Collections.Generic.Dictionary<string, OfficeCommandBar> bars = new System.Collections.Generic.Dictionary<string, OfficeCommandBar>();

        /// <summary>
        /// An unknown name creates an empty bar here, whereas Office raises an error for a bar that
        /// does not exist.
        /// </summary>
        public CommandBar this[object Index]
        {
            get
            {
                string name = System.Convert.ToString(Index, System.Globalization.CultureInfo.InvariantCulture);
                OfficeCommandBar bar;
                if (!bars.TryGetValue(name, out bar))
                    bars[name] = bar = new OfficeCommandBar(name);
                return bar;
            }
        }
    }

    public class OfficeCommandBar : CommandBar
    {
        public OfficeCommandBar(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The stand-in bars hold no controls, so no control is found.</summary>
        public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null)
        {
            return null;
        }
    }
}
