/*
 * Holds a document's settings (name, folder path, volume, template and field values, tags, and two
 * token flags), saves and restores them as session XML, and writes them out as a
 * "DocumentProperties" element when published. WriteXml and ReadXml must agree on element order,
 * because OnReadSessionXmlProperties reads each child by name in the order
 * OnWriteSessionXmlProperties writes them. Publish clears usesCount and then passes the name,
 * folder path, tag values and string field values through CheckCountTokenUsage. That method
 * returns its input unchanged but records whether the count token appears. UsesCountToken
 * therefore reflects the most recent Publish. DocumentLength is not stored here; it reads and
 * writes the parent session item, which must be a DocumentClass.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// The template lives inside the QFFields instance, so the Template and Fields properties share
    /// one object, and replacing fields would also change Template.
    /// </summary>
    public class QFDocumentProperties : IBPPublisher, ISessionXmlSerialize, ILfSerializable, IObnevioDocumentProperties
    {
        private string documentName;
        private string folderPath;
        /// <summary>
        /// The field starts non-null, but the Volume setter accepts null, so the getter recreates
        /// it on demand.
        /// </summary>
        private VolumeProperties volume = new VolumeProperties();
        /// <summary>
        /// Also holds the selected template, which the Template property reads and writes. The
        /// constructor attaches a FieldValidation validator to it.
        /// </summary>
        private QFFields fields = new QFFields();
        private QFTags tags = new QFTags();
        /// <summary>
        /// Both token flags default to true, and ReadXml also falls back to true when the attribute
        /// is absent, so older session files keep the same behaviour.
        /// </summary>
        private bool assignTagTokens = true;
        private bool assignFieldTokens = true;
        /// <summary>
        /// Set only by CheckCountTokenUsage and cleared at the start of each Publish.
        /// </summary>
        private bool usesCount = false;
        /// <summary>
        /// Read from resources once per instance and compared without regard to case against token
        /// names found in published text.
        /// </summary>
        private readonly string countToken;

        public QFDocumentProperties()
        {
            countToken = Resources.CountToken;
            fields.Validator = new FieldValidation();
        }

        [SRDisplayName("DocumentName")]
        [SRInstructions("DocumentNameInstructions")]
        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.DocumentNameControl, Obnevio.BatchProcessor.UI", false, Location = Obnevio.ComponentModel.EditPanelLocation.Title)]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(TitleBarHeight = 0, Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, MarginTop = 7, MarginBottom = 15)]
        [Obnevio.ComponentModel.Sortable(0)]
        public string DocumentName
        {
            get { return this.documentName; }
            set
            {
                // The change hook runs only when the value actually differs. String equality here
                // compares contents, so assigning an equal string raises nothing.
                if (this.documentName != value)
                {
                    string oldValue = this.documentName;
                    this.documentName = value;
                    // OnPropertyChanged does nothing in this class. Subclasses override it to
                    // react to changes in DocumentName, FolderPath and Volume.
                    OnPropertyChanged("DocumentName", oldValue, value);
                }
            }
        }

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.FolderPathEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [SRDisplayName("FolderPath")]
        [SRCategory("Category_Settings")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false)]
        [Obnevio.ComponentModel.Sortable(1)]
        public string FolderPath
        {
            get { return this.folderPath; }
            set
            {
                if (this.folderPath != value)
                {
                    string oldValue = this.folderPath;
                    this.folderPath = value;
                    OnPropertyChanged("FolderPath", oldValue, value);
                }
            }
        }

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.TemplateComboBox, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [SRDisplayName("TemplateDisplayName")]
        [SRCategory("Category_Fields")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, TitleFontSize = 8)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [Obnevio.ComponentModel.Sortable(1)]
        public virtual TemplateProperties Template
        {
            get
            {
                // Writes go straight to the field collection and do not call OnPropertyChanged,
                // unlike DocumentName, FolderPath and Volume.
                return this.fields.Template;
            }
            set
            {
                if (this.fields.Template != value)
                {
                    this.fields.Template = value;
                }
            }
        }

        [Obnevio.ComponentModel.DesignerVisible(false)]
        [Obnevio.ComponentModel.EditControl(typeof(BatchProcessor.UI.FieldViewerEditPanel), false, ShowInstructions = false)]
        [SRCategory("Category_Fields")]
        [Obnevio.ComponentModel.Sortable(100)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -8)]
        public virtual BPFields Fields
        {
            get
            {
                return this.fields;
            }
        }

        [Obnevio.ComponentModel.DesignerVisible(false)]
        [Obnevio.ComponentModel.EditControl(typeof(BatchProcessor.UI.TagsEditControl), false)]
        [SRCategory("Category_Tags")]
        [SRInstructions("TagsInstructions")]
        [SRDisplayName("TagsDisplayName")]
        [Obnevio.ComponentModel.Sortable(100)]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, TitleFontSize = 8, TitleBarHeight = 0, Offset = -2)]
        public virtual Tags Tags
        {
            get
            {
                return this.tags;
            }
        }

        [SRCategory("Category_Settings")]
        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.VolumeItemEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
        [SRDisplayName("VolumeProperties")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, TitleFontSize = 8)]
        [Obnevio.ComponentModel.Sortable(30)]
        public virtual VolumeProperties Volume
        {
            get
            {
                // Covers the case where Volume was set to null. Callers such as Publish and
                // OnWriteSessionXmlProperties then get an empty VolumeProperties instead of a null
                // reference.
                if (this.volume == null)
                {
                    volume = new VolumeProperties();
                }
                return this.volume;
            }
            set
            {
                if (this.volume != value)
                {
                    VolumeProperties oldValue = this.volume;
                    this.volume = value;
                    OnPropertyChanged("Volume", oldValue, value);
                }
            }
        }

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.DocumentPageCountEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [Obnevio.ComponentModel.Sortable(3)]
        [SRDisplayName("DocumentLengthProperty")]
        [SRInstructions("DocumentLengthInstructions")]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(Border = 0, SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Unselected, TitleBorderOnly = false, TitleFontSize = 8)]
        public virtual int DocumentLength
        {
            // Both accessors depend on the parent being a DocumentClass. A parent of another type
            // throws InvalidCastException, and a null parent throws NullReferenceException.
            get { return ((DocumentClass)((ISessionItem)this).Parent).DocumentLength; }
            set { ((DocumentClass)((ISessionItem)this).Parent).DocumentLength = value; }
        }

        [Obnevio.ComponentModel.DesignerVisible(false)]
        public bool UsesCountToken
        {
            // Only meaningful after Publish has run, because it reports what that call's
            // CheckCountTokenUsage scans found.
            get { return usesCount; }
        }

        [System.ComponentModel.Browsable(false)]
        [Obnevio.ComponentModel.DesignerVisible(false)]
        public bool AssignTagTokens
        {
            get
            {
                return this.assignTagTokens;
            }
            set
            {
                this.assignTagTokens = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Obnevio.ComponentModel.DesignerVisible(false)]
        public bool AssignFieldTokens
        {
            get
            {
                return this.assignFieldTokens;
            }
            set
            {
                this.assignFieldTokens = value;
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // The element name is the runtime type name, so a subclass writes and expects its own
            // element name, and ReadXml matches the same name.
            string name = GetType().Name;
            writer.WriteStartElement(name);

            // Attributes must be written before any child element, so both flags come first and
            // the properties are written afterwards.
            XmlUtility.WriteAttributeString(writer, "AssignTagTokens", this.assignTagTokens);
            XmlUtility.WriteAttributeString(writer, "AssignFieldTokens", this.assignFieldTokens);

            this.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            string name = GetType().Name;
            // If the reader is not on this type's element, nothing is read and the reader is not
            // moved.
            if (reader.Name == name)
            {
                this.assignTagTokens = XmlUtility.GetAttributeAsBoolean(reader, "AssignTagTokens", true);
                this.assignFieldTokens = XmlUtility.GetAttributeAsBoolean(reader, "AssignFieldTokens", true);
                // Moves from the start tag to the first child so that OnReadSessionXmlProperties
                // starts on DocumentName.
                reader.Read();
                this.OnReadSessionXmlProperties(reader, version, provider);

                // The closing tag is consumed only if the reader is still positioned on it after
                // the properties were read.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
                    reader.ReadEndElement();
            }
        }

        public void Publish(XmlWriter writer, IServiceProvider provider)
        {
            // start document element
            usesCount = false;
            // usesCount was just cleared, so a count token found during an earlier Publish does
            // not carry over. Scanning then runs in this order: document name, folder path, tag
            // values, field strings.
            writer.WriteStartElement("DocumentProperties");

            // check for count token usage.
            CheckCountTokenUsage(this.DocumentName);

            // folder
            writer.WriteStartElement("Folder");

            // folder path
            writer.WriteElementString("Path", this.CheckCountTokenUsage(this.FolderPath));

            // folder tags
            this.PublishFolderTags(writer);

            // publish folder fields.
            this.PublishFolderFields(writer);

            // Closes Folder after Path and the folder-level Tags and Fields. Volume, document
            // Tags, Fields and AdditionalFields follow as siblings.
            writer.WriteEndElement();

            // volume
            writer.WriteElementString("Volume", this.Volume.Name);

            // Tags are published before Fields, so tag values are scanned first. Once a match sets
            // usesCount, later values are not scanned.
            this.PublishTags(writer);

            // publish all field information
            this.PublishFields(writer);


            // publish additional fields
            PublishAdditionalFields(writer);

            // end of document element
            writer.WriteEndElement();
        }

        /// <summary>
        /// The order written here (DocumentName, FolderPath, Volume, Fields, Tags, Processes) is
        /// the order OnReadSessionXmlProperties expects. Reordering one side breaks loading.
        /// </summary>
        protected virtual void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // write values
            writer.WriteElementString("DocumentName", this.documentName);
            writer.WriteElementString("FolderPath", this.folderPath);
            Volume.WriteXml(writer, provider);
            this.Fields.WriteXml(writer, provider);
            Tags.WriteXml(writer, provider);
            // Processes is always written empty. The reader still skips any content in it, so
            // files that contain entries can load.
            writer.WriteStartElement("Processes");
            writer.WriteEndElement();
        }

        protected virtual void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Each named element is optional. When one is missing, the existing value is kept and
            // the reader stays in place for the next check.
            if (reader.Name == "DocumentName")
                documentName = reader.ReadElementContentAsString();
            if (reader.Name == "FolderPath")
                folderPath = reader.ReadElementContentAsString();
            Volume.ReadXml(reader, version, provider);
            
            // A TemplateProperties element in this position is handed to the field collection's
            // migration reader before the regular Fields data is read.
            if (reader.Name == "TemplateProperties")
                fields.MigrationDeserialize(reader, version, provider);
            
            Fields.ReadXml(reader, version, provider);
            Tags.ReadXml(reader, version, provider);
            if (reader.Name == "Processes")
            {
                // An empty Processes element is a single node, so one Read moves past it.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    // For a non-empty element, nodes are skipped until one named Processes appears
                    // or the input ends (NodeType None), which keeps the loop from running
                    // forever.
                    reader.Read();
                    while (reader.Name != "Processes" && reader.NodeType != XmlNodeType.None)
                    {
                        reader.Read();
                    }
                    if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Process")
                        reader.ReadEndElement();
                }
            }

            // Any end element the reader is on at this point is consumed here, before control
            // returns to ReadXml.
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }
        protected virtual void OnPublishProperties(System.Xml.XmlWriter writer, System.IServiceProvider provider)
        {
            //Does nothing
        }
        /// <summary>
        /// Called from the DocumentName, FolderPath and Volume setters after the new value is
        /// stored, with the old and new values.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            //Does nothing
        }

        /// <summary>
        /// The folder-level tag list is always empty here (Count="0"). Subclasses override this to
        /// publish real folder tags.
        /// </summary>
        protected virtual void PublishFolderTags(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Tags");
            writer.WriteAttributeString("Count", "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same as the folder tags: an empty Fields element with Count="0" unless a subclass
        /// overrides it.
        /// </summary>
        protected virtual void PublishFolderFields(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Fields");
            writer.WriteAttributeString("Count", "0");
            writer.WriteEndElement();
        }

        protected virtual void PublishAdditionalFields(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("AdditionalFields");

            // The cast succeeds because Fields returns the QFFields instance unless a subclass
            // overrides Fields with a different type.
            foreach (FieldProperties field in ((QFFields)Fields).AdditionalFields)
            {
                writer.WriteStartElement("Field");
                writer.WriteAttributeString("Name", field.Name);
                writer.WriteAttributeString("Id", field.Id.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        protected virtual void PublishFields(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Fields");
            // Template must be non-null here, because both its Name and Id are written as
            // attributes.
            writer.WriteAttributeString("Template", this.Fields.Template.Name);

            XmlUtility.WriteAttributeString(writer, "TemplateId", this.Fields.Template.Id);

            XmlUtility.WriteAttributeString(writer, "Count", this.Fields.FieldValueStore.FieldCount);

            foreach (KeyValuePair<string, object[]> item in Fields.FieldValueStore)
            {
                writer.WriteStartElement("Field");
                writer.WriteAttributeString("Name", item.Key);
                
                // A null or zero-length value array still produces one empty Value element, so
                // every Field element has at least one Value child.
                if (item.Value == null || item.Value.Length == 0)
                {
                    writer.WriteElementString("Value", string.Empty);
                }
                else
                {
                    foreach (object value in item.Value)
                    {
                        writer.WriteStartElement("Value");
                        if (value is string)
                        {
                            // Strings are written unchanged; passing them through
                            // CheckCountTokenUsage only records whether the count token appears.
                            writer.WriteValue(CheckCountTokenUsage(value as string));
                        }
                        else if (value == null)
                        {
                            writer.WriteValue(string.Empty);
                        }
                        else
                        {
                            // Byte arrays are written as base64 text, with a Bytes attribute
                            // giving the raw length. For example, a 3-byte array writes Bytes="3"
                            // and four base64 characters.
                            byte[] bytes = value as byte[];
                            if (bytes != null)
                            {
                                writer.WriteAttributeString("Bytes", bytes.Length.ToString());
                                writer.WriteBase64(bytes, 0, bytes.Length);
                            }
                            else
                            {
                                // Any value that is not a string, null or a byte array is written
                                // as an empty Value.
                                writer.WriteValue(string.Empty);
                            }
                        }
                        writer.WriteEndElement();
                    }
                
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        protected virtual void PublishTags(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Tags");
            // Without a value store, Count is 0 and no Tag elements are written.
            int tagCount = this.Tags.HasValueStore ? this.Tags.TagValueStore.TagCount : 0;
            XmlUtility.WriteAttributeString(writer, "Count", tagCount);
            if (this.Tags.HasValueStore)
            {
                foreach (TagProperties tag in this.Tags.TagValueStore.Tags)
                {
                    // Each tag's value comes from the value store by tag and is scanned for the
                    // count token before it is written.
                    string value = Tags.TagValueStore[tag];
                        writer.WriteStartElement("Tag");
                        writer.WriteAttributeString("Name", tag.Name);
                    XmlUtility.WriteAttributeString(writer, "Id", tag.Id);
                        writer.WriteValue(CheckCountTokenUsage(value));
                        writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private string CheckCountTokenUsage(string input)
        {
            // check for count usage, once we get after the folder tokens, we don't need to check anymore.
            if (!usesCount && input != null)
            {
                // Scanning stops once usesCount is true or the input is null. The input is
                // returned unchanged in every case, so callers can wrap values they are about to
                // write.
                foreach (TokenParserMatch token in TokenParser.RetrieveTokens(input))
                {
                    if (string.Equals(token.TokenName, countToken, StringComparison.OrdinalIgnoreCase))
                    {
                        usesCount = true;
                        // One match is enough to set the flag, so the remaining tokens are not
                        // examined.
                        break;
                    }
                }
            }
            return input;
        }
    }
}
