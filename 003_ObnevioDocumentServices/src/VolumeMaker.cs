using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using System.Security.Principal;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Provides methods to help create volumes.
    /// </summary>
    public class VolumeMaker
    {
        #region Constructors
        /// <summary>
        /// An internal XmlWriter with additional properties for use
        /// by the VolumeMaker class.
        /// </summary>
        private class InternalXmlWriter : XmlTextWriter
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Obnevio.DocumentServices.VolumeMaker.InternalXmlWriter"/> class.
            /// </summary>
            /// <param name="w">The text writer to write to.</param>
            public InternalXmlWriter(TextWriter w)
                : base(w)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Obnevio.DocumentServices.VolumeMaker.InternalXmlWriter"/> class.
            /// </summary>
            /// <param name="s">The stream to write to.</param>
            public InternalXmlWriter(Stream s)
                : base(s, Encoding.UTF8)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Obnevio.DocumentServices.VolumeMaker.InternalXmlWriter"/> class.
            /// </summary>
            /// <param name="filename">The file to write to.</param>
            public InternalXmlWriter(string filename)
                : base(filename, Encoding.UTF8)
            {
            }

            /// <summary>
            /// This holds exactly one WriterState value, which is the section or element level this
            /// writer is currently in. The public methods compare against it to enforce call order.
            /// </summary>
            public WriterState CurrentState
            {
                get;
                set;
            }

            /// <summary>
            /// The meaning depends on the file being written. In tag.xml and stamp.xml it is the
            /// next id to assign. In toc.xml it is the next page store id, which only EndPage
            /// advances, so page ids never repeat within the volume.
            /// </summary>
            public int Index1
            {
                get;
                set;
            }

            /// <summary>
            /// In toc.xml this is the next electronic-file store id. Electronic documents and
            /// attachment annotations take their ids from this one counter, so a store id is never
            /// given out twice.
            /// </summary>
            public int Index2
            {
                get;
                set;
            }

            /// <summary>
            /// In toc.xml this is the next annotation id on the current page. It starts at 1 and
            /// EndPage sets it back to 1, so annotation ids are unique only within one page.
            /// </summary>
            public int Index3
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Creates an instance of VolumeMaker.  An empty volume is created in the specified path.  If the path is an existing
        /// folder, it must be empty.
        /// </summary>
        /// <param name="path">Specifies the path to create the volume from. The <see cref="VolumeMaker"/> owns the path
        /// until <see cref="EndEntries"/> is called.</param>
        /// <param name="volumeName">Name of the volume.</param>
        public VolumeMaker(string path, string volumeName)
        {
            #region Argument Checking
            // The path is combined with file names below, so it must name a folder and cannot be
            // empty.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("The path argument must not be null or empty.", "path");
            }

            if (string.IsNullOrEmpty(volumeName))
            {
                throw new ArgumentException("The volume name must not be null or empty.", "volumeName");
            }
            #endregion Argument Checking

            RootDirectoryPath = path;
            VolumeName = volumeName;

            // An existing folder is accepted as long as it does not yet hold vol.xml or VOLUME.ID.
            // Only those two files are checked.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string voldir = Path.Combine(RootDirectoryPath, "VOLUME.ID");
            string volxml = Path.Combine(RootDirectoryPath, "vol.xml");
            // This check runs before anything is written. A folder that already holds a volume is
            // therefore left untouched when the exception is thrown.
            if (File.Exists(voldir) || File.Exists(volxml))
            {
                throw new ArgumentException("The specified path already contains a volume.", "path");
            }

            // vol.xml is written completely and closed here, and the writer is reset to null. The
            // Start methods require a null writer, so this reset is what lets them run afterwards.
            writer = new InternalXmlWriter(volxml);
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();

            // write the vol.xml
            writer.WriteStartElement("LF", "vol", "http://obnevio.com/namespaces/cr/");
            // These fixed values describe an uncompressed volume with no size limit. Every edoc
            // and page part written later is therefore stored as a plain file.
            writer.WriteAttributeString("max_size", "0");
            writer.WriteAttributeString("compressed", "F");
            writer.WriteAttributeString("version", "1.0");
            writer.WriteEndElement(); // vol
            writer.Close();
            // A non-null writer means that a section is open. Every Start method refuses to run
            // while one is open.
            writer = null;

            // write the VOLUME.ID
            using (StreamWriter idfile = new StreamWriter(File.Open(voldir, FileMode.CreateNew), Encoding.Unicode))
            {
                idfile.WriteLine("[Required]");
                // This is the number of whole seconds since 1970-01-01, measured on local time. A
                // tick is 100 ns, so 10,000,000 ticks make one second. For example, 25,000,000
                // ticks become 2.
                long ticks = (DateTime.Now.Ticks - new DateTime(1970, 1, 1).Ticks) / 10000000;
                // Random.Next returns a non-negative int, so it always fits in eight hex digits.
                int rand = new Random().Next();
                // Both numbers are padded to eight upper-case hex digits, so X08 and X8 produce
                // the same width. For example, 2 and 255 give "<name>=00000002000000FF". The ticks
                // value is a long and takes more digits if it is ever larger than FFFFFFFF.
                idfile.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}={1:X08}{2:X8}", VolumeName, ticks, rand));
                idfile.WriteLine("[Supplemental]");
                idfile.WriteLine("Company=Sample Document Systems");
            }

            // Entry paths start at the root "\". StartFolder appends each folder name to this path
            // and EndFolder removes it again.
            CurrentFolderPath = "\\";
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets the path to the volume root.
        /// </summary>
        public string RootDirectoryPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the path to the currently open folder in the volume
        /// </summary>
        public string CurrentFolderPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the volume.
        /// </summary>
        public string VolumeName
        {
            get;
            private set;
        }
        #endregion Public Properties

        #region Internal Variables

        /// <summary>
        /// A private enum to keep track of the current "open" element
        /// </summary>
        private enum WriterState
        {
            /// <summary>
            /// Each member is a bit or a sum of bits, so a state can be tested with a mask. Toc is
            /// bit 32, Volume is bit 64, and the values 128 and 256 have no names of their own.
            /// Document is 160 (128 + 32), so it still carries the Toc bit. Page is 416 (256 + 128
            /// + 32), so it carries both the Document and Toc bits. For example, 416 &amp; 32 == 32
            /// and 416 &amp; 160 == 160.
            /// </summary>
            Prop = 1,
            Tag = 2,
            Stamp = 4,
            Link = 8,
            VersionGroup = 16,
            Toc = 32,
            Volume = 64,
            /// <summary>
            /// Because Document includes the Toc bit, StartFolder and StartDocument accept this
            /// state through their "&amp; Toc" check.
            /// </summary>
            Document = 160, // Writer is TOC or in a document
            /// <summary>
            /// Because Page includes the Document bit, StartPage accepts this state through its
            /// "&amp; Document" check and can then close the open page.
            /// </summary>
            Page = 416 // Writer is TOC, in a document, or in a page
        }

        /// <summary>
        /// The current writer
        /// </summary>
        private InternalXmlWriter writer;

        /// <summary>
        /// A bitmask for tracking which XMLs we have written
        /// </summary>
        private WriterState writtenSections;

        #endregion Internal Variables

        #region Prop Elec

        /// <summary>
        /// Starts writing field definitions as well as template definitions.
        /// </summary>
        public void StartTemplatesAndFields()
        {
            // Only one section file can be open at a time because all of them share the single
            // writer field.
            string propPath = Path.Combine(RootDirectoryPath, "prop.xml");

            // The Prop bit of writtenSections is what stops a second prop.xml from being started after
            // the first one has been closed.
            if (writer != null || (this.writtenSections & WriterState.Prop) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // The writer's file name constructor creates the file, or truncates it if it already
            // exists.
            this.writtenSections |= WriterState.Prop;
            writer = new InternalXmlWriter(propPath);
            writer.CurrentState = WriterState.Prop;
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            // write prop.xml opening element
            writer.WriteStartElement("LF", "props", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("version", "1.0");
        }

        /// <summary>
        /// Writes a field defintion to the prop.xml.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <exception cref="ArgumentNullException">The field argument is null.</exception>
        /// <seealso cref="Obnevio.RepositoryAccess.FieldInfo"/>
        public void AddField(FieldInfo field)
        {
            #region Argument Checking
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            // Fields can only be added between StartTemplatesAndFields and EndTemplatesAndFields.
            if (writer == null || writer.CurrentState != WriterState.Prop)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            // The Prop bit is already set by StartTemplatesAndFields, so setting it here again
            // changes nothing.
            writtenSections |= WriterState.Prop;

            // write a prop element
            writer.WriteStartElement("prop", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("name", field.Name);
            // The field type enum is written as a single character, so each value must cast to a
            // meaningful char.
            writer.WriteAttributeString("type", XmlConvert.ToString((char)field.FieldType));
            writer.WriteAttributeString("len", XmlConvert.ToString(field.Length));
            writer.WriteAttributeString("flags", XmlConvert.ToString(field.Flags));
            writer.WriteAttributeString("condition", field.Constraint);
            writer.WriteAttributeString("conditionerr", field.ConstraintError);

            // if this is a list field, print the constraint list
            if (field.FieldType == FieldType.List)
            {
                writer.WriteStartElement("list", "http://obnevio.com/namespaces/cr/");

                FieldItemList items = field.GetItemList();
                // A list field with no items still gets an empty list element, because the element
                // is opened and closed outside this check.
                if (items.Count > 0)
                {
                    foreach (string itemElem in items)
                    {
                        writer.WriteElementString("v", "http://obnevio.com/namespaces/cr/", itemElem);
                    }
                }

                writer.WriteEndElement();
            }

            // close off the prop element
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a template defintion to the prop.xml.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <exception cref="ArgumentNullException">The template argument is null.</exception>
        /// <seealso cref="Obnevio.RepositoryAccess.TemplateInfo"/>
        public void AddTemplate(TemplateInfo template)
        {
            #region Argument Checking
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if (writer == null || writer.CurrentState != WriterState.Prop)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            // write a pset element
            writer.WriteStartElement("pset", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("name", template.Name);
            writer.WriteAttributeString("description", template.Description);

            // append <prop> elements of every prop within the template
            foreach (FieldInfo field in template.Fields)
            {
                // Each template member is written by name only. The field definition itself is
                // expected to be written by AddField.
                writer.WriteElementString("LF", "prop", "http://obnevio.com/namespaces/cr/", field.Name);
            }

            // done
            writer.WriteEndElement();
        }

        /// <summary>
        /// Completes making the Field XML for the volume.  Subclasses
        /// should call this method after all Field XML has been written.
        /// </summary>
        /// <exception cref="InvalidOperationException">VolumeMaker is not in a valid state for the requested operation.</exception>
        /// <seealso cref="StartTemplatesAndFields"/>
        public void EndTemplatesAndFields()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Prop)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the prop.xml
            writer.WriteEndElement(); // props
            writer.Close();
            writer = null;
        }
        #endregion Prop Elec

        #region Linktype
        /// <summary>
        /// Starts writing entry link type definitions to the volume. You may only write link definitions
        /// using the AddEntryLinkType method.
        /// </summary>
        public void StartEntryLinkTypes()
        {
            string linkPath = Path.Combine(RootDirectoryPath, "link.xml");

            //check the state of the object so that we do not overwrite existing link file
            if (writer != null || (this.writtenSections & WriterState.Link) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            this.writtenSections |= WriterState.Link;
            // create link.xml
            writer = new InternalXmlWriter(linkPath);
            writer.CurrentState = WriterState.Link;
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            // write link type opening element
            writer.WriteStartElement("LF", "entrylinktypes", "http://obnevio.com/namespaces/cr/");
        }

        /// <summary>
        /// Writes an entry link type defintion to the link.xml
        /// </summary>
        /// <param name="entryLink">The entry link.</param>
        /// <exception cref="ArgumentNullException">The entryLink argument is null.</exception>
        /// <seealso cref="Obnevio.RepositoryAccess.EntryLinkTypeInfo"/>
        public void AddEntryLinkType(EntryLinkTypeInfo entryLink)
        {
            #region Argument Checking
            // Link types can only be added between StartEntryLinkTypes and EndEntryLinkTypes.
            if (writer == null || writer.CurrentState != WriterState.Link)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            if (entryLink == null)
            {
                throw new ArgumentNullException("entryLink");
            }
            #endregion Argument Checking

            // write a linktype element
            writer.WriteStartElement("linktype", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("desc", entryLink.Description);
            writer.WriteAttributeString("src", entryLink.SourceLabel);
            writer.WriteAttributeString("dest", entryLink.TargetLabel);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Finishes making the link.xml. You may not call AddEntryLinkType after calling this method.
        /// </summary>
        /// <exception cref="InvalidOperationException">VolumeMaker is not in a valid state for the requested operation.</exception>
        /// <seealso cref="StartEntryLinkTypes"/>
        public void EndEntryLinkTypes()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Link)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the link.xml
            writer.WriteEndElement();
            writer.Close();
            writer = null;
        }
        #endregion Linktype

        #region Tag

        /// <summary>
        /// Starts writing the tag definitions to the volume.  You may only
        /// write tag definitions using the AddTag method.
        /// </summary>
        public void StartTags()
        {
            string tagPath = Path.Combine(RootDirectoryPath, "tag.xml");

            // The Tag bit is set when the section starts, so tag.xml can be opened only once for
            // each volume.
            if (writer != null || (this.writtenSections & WriterState.Tag) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            this.writtenSections |= WriterState.Tag;

            // create tag.xml
            writer = new InternalXmlWriter(tagPath);
            writer.CurrentState = WriterState.Tag;
            // Tag ids start at 1 and increase by one with each AddTag call.
            writer.Index1 = 1; // Index1 = TagId
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            // Write the XML tag for our element
            writer.WriteStartElement("LF", "tags", "http://obnevio.com/namespaces/cr/");
        }

        /// <summary>
        /// Writes a tag defintion to the tag.xml
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>The id assigned to the tag in the tag.xml.</returns>
        /// <exception cref="ArgumentNullException">The tag argument is null.</exception>
        public int AddTag(TagInfo tag)
        {
            #region Argument Checking
            if (writer == null || writer.CurrentState != WriterState.Tag)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            if (writer == null || writer.CurrentState != WriterState.Tag)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            writer.WriteStartElement("tag", "http://obnevio.com/namespaces/cr/");
            // This writes the current id before it is advanced. The same number is returned below,
            // so callers can store it for tag assignments.
            writer.WriteAttributeString("tag_id", XmlConvert.ToString(writer.Index1));
            writer.WriteAttributeString("tag_name", tag.Name);
            writer.WriteAttributeString("tag_descrip", tag.Description);
            writer.WriteAttributeString("is_secure", tag.IsSecure ? "1" : "0");
            writer.WriteAttributeString("wm_text", tag.WatermarkText);

            int x, y;
            // The watermark position value is split into separate x and y coordinates.
            DSUtil.ConvertFromWMPosition(tag.WatermarkPosition, out x, out y);
            writer.WriteAttributeString("wm_x", XmlConvert.ToString(x));
            writer.WriteAttributeString("wm_y", XmlConvert.ToString(y));

            writer.WriteAttributeString("wm_angle", XmlConvert.ToString(tag.WatermarkRotationAngle));
            writer.WriteAttributeString("wm_size", XmlConvert.ToString(tag.WatermarkTextSize));
            writer.WriteAttributeString("wm_required", tag.IsWatermarkMandatory ? "1" : "0");

            writer.WriteEndElement();
            // Because of the post-increment, this returns the id written above. For example, the
            // first tag gets 1 and the second gets 2.
            return writer.Index1++;
        }

        /// <summary>
        /// Finishes making the tag.xml. You may not call AddTag after calling this method.
        /// </summary>
        /// <exception cref="InvalidOperationException">VolumeMaker is not in a valid state for the requested operation.</exception>
        /// <seealso cref="StartTags"/>
        public void EndTags()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Tag)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the tag.xml
            writer.WriteEndElement();
            writer.Close();
            writer = null;
        }

        #endregion Tag

        #region Stamp

        /// <summary>
        /// Starts writing the stamp definitions to the volume.  You may only
        /// write stamp definitions using the AddStamp method.
        /// </summary>
        public void StartStamps()
        {
            string stampPath = Path.Combine(RootDirectoryPath, "stamp.xml");

            if (writer != null || (this.writtenSections & WriterState.Stamp) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            this.writtenSections |= WriterState.Stamp;

            //create stamp.xml
            writer = new InternalXmlWriter(stampPath);
            writer.CurrentState = WriterState.Stamp;
            // Stamp ids start at 1. They are the values that stamp annotations refer to through
            // their stampid attribute.
            writer.Index1 = 1; // Index1 = StampID
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            //write stamp definition opening element
            writer.WriteStartElement("LF", "stamps", "http://obnevio.com/namespaces/cr/");
        }

        /// <summary>
        /// Writes a stamp definition to stamp.xml and returns new stampid.
        /// </summary>
        /// <param name="stamp">The stamp.</param>
        /// <returns>The id assigned to the stamp in the stamp.xml.</returns>
        public int AddStamp(StampInfo stamp)
        {
            // The owner recorded on the stamp itself is passed on as the owner.
            return AddStamp(stamp, stamp.OwnerSid);
        }

        /// <summary>
        /// Writes a stamp definition to the stamp.xml using the specified sid as the stamp owner and returns new stampid.
        /// </summary>
        /// <param name="stamp">The stamp.</param>
        /// <param name="ownerSid">The stamp owner sid.</param>
        /// <returns>The id assigned to the stamp in the stamp.xml.</returns>
        public int AddStamp(StampInfo stamp, SecurityIdentifier ownerSid)
        {
            #region Argument Checking
            if (writer == null || writer.CurrentState != WriterState.Stamp)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            if (stamp == null)
            {
                throw new ArgumentNullException("stamp");
            }
            #endregion Argument Checking

            // write a stamp element
            writer.WriteStartElement("stamp", "http://obnevio.com/namespaces/cr/");
            writer.WriteAttributeString("stampName", stamp.Name);
            writer.WriteAttributeString("stampId", XmlConvert.ToString(writer.Index1));

            // When the owner is null, the literal text "NULL" is written in place of a SID.
            string sidHex = "NULL";
            if (ownerSid != null)
            {
                byte[] binSid = new byte[ownerSid.BinaryLength];
                ownerSid.GetBinaryForm(binSid, 0);
                // BitConverter gives dash-separated bytes. For example, the bytes 01 05 become
                // "01-05", and removing the dashes gives "0105".
                sidHex = BitConverter.ToString(binSid).Replace("-", ""); // no "nice" formatting, just the raw, dense hex please!
            }
            writer.WriteAttributeString("stampOwner", sidHex);

            string dataHex = "";
            if (stamp.ImageData != null && stamp.ImageData.Length != 0)
            {
                // The image bytes are hex encoded from an in-memory stream.
                dataHex = DSUtil.HexEncodeFile(new MemoryStream(stamp.ImageData));
            }
            // The "0x" prefix is always written. An empty or missing image therefore produces just
            // "0x".
            writer.WriteAttributeString("data", "0x" + dataHex);
            writer.WriteAttributeString("isHidden", "0");

            writer.WriteEndElement();

            // This returns the stamp id that was written, then advances the counter for the next
            // stamp.
            return writer.Index1++;
        }
        /// <summary>
        /// Finishes making the stamp.xml. You may not call AddStamp after calling this method.
        /// </summary>
        /// <exception cref="InvalidOperationException">VolumeMaker is not in a valid state for the requested operation.</exception>
        /// <seealso cref="StartStamps"/>
        public void EndStamps()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Stamp)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the stamp.xml
            writer.WriteEndElement();
            writer.Close();
            writer = null;
        }
        #endregion Stamp

        #region Toc

        /// <summary>
        /// Starts writing the volume entries.
        /// </summary>
        public void StartEntries()
        {
            string tocPath = Path.Combine(RootDirectoryPath, "toc.xml");

            // toc.xml can be started only once. The entry tree of the whole volume has to be
            // written inside this one section.
            if (writer != null || (this.writtenSections & WriterState.Toc) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            this.writtenSections |= WriterState.Toc;

            //create tocPath
            writer = new InternalXmlWriter(tocPath);
            writer.CurrentState = WriterState.Toc;
            // All three counters start at 1. They are stored on the writer, so they live only
            // while toc.xml is open.
            writer.Index1 = 1; // 1: PageNumber
            writer.Index2 = 1; // 2: ElecNumber
            writer.Index3 = 1; // 3: AnnoNumber
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            //write toc entries opening element
            writer.WriteStartElement("LF", "toc", "http://obnevio.com/namespaces/cr/");
        }

        /// <summary>
        /// Add a folder's entries to the volume.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartFolder(CommonEntryProperties cep)
        {
            // An empty template name means that no pset attribute is written.
            return this.StartFolder(cep, "");
        }

        /// <summary>
        /// Adds a new folder, then closes it immediately.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartEmptyFolder(CommonEntryProperties cep)
        {
            // The folder is closed right away, so it can have no children.
            Guid folderId = StartFolder(cep);
            EndFolder();
            return folderId;
        }

        /// <summary>
        /// Add a folder's entries to the volume using a template.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="templateName">The template name.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartFolder(CommonEntryProperties cep, string templateName)
        {
            return this.StartFolder(cep, templateName, new FieldValueCollection());
        }

        /// <summary>
        /// Adds a new folder using a template, then closes it immediately.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="templateName">The template name.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartEmptyFolder(CommonEntryProperties cep, string templateName)
        {
            Guid folderId = StartFolder(cep, templateName);
            EndFolder();
            return folderId;
        }

        /// <summary>
        /// Add a folder's entries to the volume using a template and fields.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="templateName">The template name.</param>
        /// <param name="fieldValues">The field-value collection.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartFolder(CommonEntryProperties cep, string templateName, FieldValueCollection fieldValues)
        {
            // No tags are set here, so no tag assignments are written for the folder.
            return this.StartFolder(cep, new OptionalEntryProperties { Fields = fieldValues, Template = templateName });
        }

        /// <summary>
        /// Adds a new folder using a template and fields, then closes it immediately.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="templateName">The template name.</param>
        /// <param name="fieldValues">The field-value collection.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartEmptyFolder(CommonEntryProperties cep, string templateName, FieldValueCollection fieldValues)
        {
            Guid folderId = this.StartFolder(cep, templateName, fieldValues);
            this.EndFolder();
            return folderId;
        }

        /// <summary>
        /// Add a folder's entries to the volume using a template, creator, creation time,
        /// fields, and tags.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="oep">The optional information to include in a folder entry.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep or oep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartFolder(CommonEntryProperties cep, OptionalEntryProperties oep)
        {
            #region Argument Checking
            if (cep == null)
            {
                throw new ArgumentNullException("cep");
            }

            if (oep == null)
            {
                throw new ArgumentNullException("oep");
            }

            // "Toc" works because we know we are in the TOC section (or in an entry), nothing else works.
            if (writer == null || (writer.CurrentState & WriterState.Toc) != WriterState.Toc)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            // close entry if already in a page or document
            if (writer.CurrentState == WriterState.Page)
            {
                EndPage();
            }
            if (writer.CurrentState == WriterState.Document)
            {
                EndDocument();
            }

            // The folder element stays open until EndFolder is called. Everything added before
            // then is nested inside it.
            writer.WriteStartElement("LF", "folder", "http://obnevio.com/namespaces/cr/");

            // Generate an entry ID for linking purposes
            Guid entryId = Guid.NewGuid();
            // The generated id is returned so that shortcuts can point to this folder through
            // their linkto attribute.
            writer.WriteAttributeString("id", XmlConvert.ToString(entryId));

            // All attributes must be written before WriteFieldValues and WriteTagAssignment add
            // child elements. The XmlWriter does not allow attributes after element content.
            this.WriteCommonEntryProperties(cep);

            if (!string.IsNullOrEmpty(oep.Template))
            {
                writer.WriteAttributeString("pset", oep.Template);
            }

            this.WriteFieldValues(oep.Fields);

            this.WriteTagAssignment(oep.Tags);

            // Opening a folder does not change CurrentState. The writer stays at Toc, and nesting
            // depth is recorded only through this path.
            CurrentFolderPath = EntryPath.Merge(CurrentFolderPath, cep.Name);
            return entryId;
        }

        /// <summary>
        /// Adds a new folder using a template, creator, creation time,
        /// fields, and tags, then closes it immediately.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a folder entry.</param>
        /// <param name="oep">The optional information to include in a folder entry.</param>
        /// <returns>The folder's unique identifier.</returns>
        /// <exception cref="ArgumentNullException">The cep or oep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartEmptyFolder(CommonEntryProperties cep, OptionalEntryProperties oep)
        {
            Guid folderId = this.StartFolder(cep, oep);
            this.EndFolder();
            return folderId;
        }

        /// <summary>
        /// Completes the making of the current folder entry.
        /// </summary>
        public void EndFolder()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Toc)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            writer.WriteEndElement();

            // This moves the current path up to the parent folder, matching the merge done in
            // StartFolder.
            CurrentFolderPath = EntryPath.GetFolderPath(CurrentFolderPath);
        }

        /// <summary>
        /// Adds a shortcut entry to the volume.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a shortcut entry.</param>
        /// <param name="target">The target ID.</param>
        /// <returns>The shortcut's entry ID .</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid AddShortcut(CommonEntryProperties cep, Guid target)
        {
            #region Argument Checking
            if (cep == null)
            {
                throw new ArgumentNullException("cep");
            }

            // A shortcut can be written only at folder level, never inside an open document.
            if (writer == null || writer.CurrentState != WriterState.Toc)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            // write a shortcut element
            writer.WriteStartElement("LF", "shortcut", "http://obnevio.com/namespaces/cr/");
            this.WriteCommonEntryProperties(cep);

            // The target is written as given. This method does not check that an entry with that
            // id exists in the volume.
            writer.WriteAttributeString("linkto", XmlConvert.ToString(target));

            // Generate an entry ID for linking purposes
            Guid entryId = Guid.NewGuid();
            writer.WriteAttributeString("id", XmlConvert.ToString(entryId));

            // close off the shortcut
            writer.WriteEndElement();

            return entryId;
        }

        /// <summary>
        /// Add a document's entries to the volume.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a document entry.</param>
        /// <returns>The document's entry ID.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartDocument(CommonEntryProperties cep)
        {
            // Empty optional properties mean that no template, language, fields or tags are
            // written.
            return this.StartDocument(cep, new OptionalEntryProperties());
        }

        /// <summary>
        /// Add a document's entries to the volume using a language.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a document entry.</param>
        /// <param name="language">The document's language.</param>
        /// <returns>The document's entry ID.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartDocument(CommonEntryProperties cep, string language)
        {
            return this.StartDocument(cep, new OptionalEntryProperties { Language = language });
        }

        /// <summary>
        /// Add a document's entries to the volume using a language and template.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a document entry.</param>
        /// <param name="language">The document's language.</param>
        /// <param name="templateName">The template name.</param>
        /// <returns>The document's entry ID.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartDocument(CommonEntryProperties cep, string language, string templateName)
        {
            return this.StartDocument(cep, new OptionalEntryProperties { Language = language, Template = templateName });
        }

        /// <summary>
        /// Add a document's entries to the volume using a language, template, and fields.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a document entry.</param>
        /// <param name="language">The document's language.</param>
        /// <param name="templateName">The template name.</param>
        /// <param name="fieldValues">The field-value collection.</param>
        /// <returns>The document's entry ID.</returns>
        /// <exception cref="ArgumentNullException">The cep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartDocument(CommonEntryProperties cep, string language, string templateName, FieldValueCollection fieldValues)
        {
            return this.StartDocument(cep, new OptionalEntryProperties { Language = language, Template = templateName, Fields = fieldValues });
        }


        /// <summary>
        /// Add a document's entries to the volume using a language, template, creator, creation time,
        /// fields, and tags.
        /// </summary>
        /// <param name="cep">The non-template specific information to include in a document entry.</param>
        /// <param name="oep">The optional information to include in a document entry.</param>
        /// <returns>The document's entry ID.</returns>
        /// <exception cref="ArgumentNullException">The cep or oep argument is null.</exception>
        /// <seealso cref="CommonEntryProperties"/>
        public Guid StartDocument(CommonEntryProperties cep, OptionalEntryProperties oep)
        {
            #region Argument Checking
            if (cep == null)
            {
                throw new ArgumentNullException("cep");
            }

            if (oep == null)
            {
                throw new ArgumentNullException("oep");
            }

            // "Toc" works because we know we are in the TOC section (or in an entry), nothing else works.
            if (writer == null || (writer.CurrentState & WriterState.Toc) != WriterState.Toc)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }
            #endregion Argument Checking

            // close entry if already in a page or document
            if (writer.CurrentState == WriterState.Page)
            {
                EndPage();
            }
            if (writer.CurrentState == WriterState.Document)
            {
                EndDocument();
            }

            // From here on, the document can receive pages and electronic files until EndDocument
            // is called or the next entry is started.
            writer.CurrentState = WriterState.Document;

            // write a document element
            writer.WriteStartElement("LF", "doc", "http://obnevio.com/namespaces/cr/");

            // Attributes are written in this order so that all of them come before the field and
            // tag child elements written below.
            if (!string.IsNullOrEmpty(oep.Template))
            {
                writer.WriteAttributeString("pset", oep.Template);
            }
            if (!string.IsNullOrEmpty(oep.Language))
            {
                writer.WriteAttributeString("language", oep.Language);
            }

            // Generate an entry ID for linking purposes
            Guid entryId = Guid.NewGuid();
            writer.WriteAttributeString("id", XmlConvert.ToString(entryId));

            this.WriteCommonEntryProperties(cep);

            this.WriteFieldValues(oep.Fields);

            this.WriteTagAssignment(oep.Tags);

            return entryId;
        }

        /// <summary>
        /// Adds an electronic document to the volume with default electronic document properties. The resulting file is empty, but the file path is returned.
        /// </summary>
        /// <returns>The file path </returns>
        /// <exception cref="Obnevio.RepositoryAccess.RepositoryAccessException">A Repository Access error occurred.</exception>
        public string AddElecDocument()
        {
            return this.AddElecDocument(new ElecDocumentAttributes());
        }

        /// <summary>
        /// Adds a given electronic document to the volume with default electronic document properties.
        /// </summary>
        /// <exception cref="ArgumentException">The <paramref name="externalResource"/> cannot be accessed.</exception>
        /// <exception cref="Obnevio.RepositoryAccess.RepositoryAccessException">A Repository Access error occurred.</exception>
        public void AddElecDocument(string externalResource)
        {
            AddElecDocument(new ElecDocumentAttributes(), externalResource);
        }

        /// <summary>
        /// Writes an electronic document to the volume.
        /// </summary>
        /// <param name="attributes">The electronic document attributes.</param>
        /// <returns>The full path to the electronic document which has been added.</returns>
        /// <exception cref="InvalidOperationException">VolumeMaker is not in a valid state for the requested operation.</exception>
        public string AddElecDocument(ElecDocumentAttributes attributes)
        {
            #region Argument_Checking
            // This requires exactly Document. An electronic file cannot be added while a page is
            // open.
            if (writer == null || writer.CurrentState != WriterState.Document)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            #endregion Argument_Checking

            writer.WriteStartElement("LF", "edoc", "http://obnevio.com/namespaces/cr/");
            // The edoc element stores only the store id. The file content goes to the path
            // returned below.
            writer.WriteAttributeString("storeid", XmlConvert.ToString(writer.Index2));
            // A null MIME type or extension is written as an empty attribute.
            writer.WriteAttributeString("contenttype", attributes.MimeType ?? "");
            writer.WriteAttributeString("ext", attributes.Extension ?? "");
            writer.WriteAttributeString("edoc_encrypted", "0");
            writer.WriteAttributeString("edoc_compressed", "0");
            writer.WriteEndElement();

            // Several store ids can map to the same directory, so the directory is created only if
            // it is missing.
            string edocStoreDir = Path.Combine(RootDirectoryPath, DSUtil.GetEdocStoreDirectory(writer.Index2));
            if (!Directory.Exists(edocStoreDir))
            {
                Directory.CreateDirectory(edocStoreDir);
            }

            // The path is computed from the current id, and then the counter advances. The file at
            // that path is left empty for the caller to fill in.
            return Path.Combine(RootDirectoryPath, DSUtil.GetEdocStorePath(writer.Index2++));
        }

        /// <summary>
        /// Writes an electronic document to the volume and copies the content
        /// from the given file.
        /// </summary>
        /// <param name="attributes">The electronic document attributes.</param>
        /// <param name="externalResource">The file to copy the content from.</param>
        /// <exception cref="ArgumentException">The <paramref name="externalResource"/> cannot be found.</exception>
        public void AddElecDocument(ElecDocumentAttributes attributes, string externalResource)
        {
            // The check happens before any XML is written. A missing source file therefore leaves
            // toc.xml unchanged.
            if (externalResource == null || !File.Exists(externalResource))
            {
                throw new ArgumentException("External resource not found.");
            }

            // The copy overwrites whatever is at the path that was just reserved.
            File.Copy(externalResource, this.AddElecDocument(attributes), true);
        }
        #endregion Toc

        #region Page

        /// <summary>
        /// Starts a page with default page attributes. This creates a multi-paged document.
        /// </summary>
        public void StartPage()
        {
            // The test passes for Document and for Page. Starting a page while another page is
            // open first closes the open one.
            if (writer == null || (writer.CurrentState & WriterState.Document) != WriterState.Document)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // close entry if already in a page
            if (writer.CurrentState == WriterState.Page)
            {
                EndPage();
            }

            writer.CurrentState = WriterState.Page;

            // write a <page> opening element.
            writer.WriteStartElement("LF", "pg", "http://obnevio.com/namespaces/cr/");
            // Index1 is not advanced here. The store id advances only in EndPage, so every call
            // that writes a page part for this page uses the same id.
            writer.WriteAttributeString("storeid", XmlConvert.ToString(writer.Index1));

            string pageStoreDir = Path.Combine(RootDirectoryPath, DSUtil.GetPageStoreDirectory(writer.Index1));
            if (!Directory.Exists(pageStoreDir))
            {
                Directory.CreateDirectory(pageStoreDir);
            }
        }

        /// <summary>
        /// Starts a page with the specified attributes.
        /// </summary>
        /// <param name="pageProp">The page attributes.</param>
        /// <exception cref="ArgumentNullException">The pageProp argument is null.</exception>
        public void StartPage(PageAttributes pageProp)
        {
            // The page attributes must be written directly after the pg element opens, before any
            // annotation child is written.
            this.StartPage();
            this.AddPageAttributes(pageProp);
        }

        /// <summary>
        /// Gets the path at which the given part of the current page is stored.
        /// </summary>
        /// <param name="pagePart">The page part.</param>
        /// <returns>The full path to the page part file.</returns>
        public string AddPagePart(PagePart pagePart)
        {
            // Page parts can be written only while a page is open, because the path depends on the
            // current page store id.
            if (writer == null || writer.CurrentState != WriterState.Page)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            return Path.Combine(RootDirectoryPath, DSUtil.GetPagePartStorePath(writer.Index1, pagePart));
        }

        /// <summary>
        /// Copies the content of the given file into the given part of the current page.
        /// </summary>
        /// <param name="pagePart">The page part.</param>
        /// <param name="externalResource">The file to copy the content from.</param>
        public void AddPagePart(PagePart pagePart, string externalResource)
        {
            if (externalResource == null || !File.Exists(externalResource))
            {
                throw new ArgumentException("External resource not found.");
            }

            // The image is converted into a server-compatible form and the text is converted to
            // Unicode. All other parts are copied byte for byte, overwriting any existing file.
            switch (pagePart)
            {
                case PagePart.Image:
                    {
                        DSUtil.ConvertToServerCompatible(externalResource, AddPagePart(pagePart));
                        break;
                    }
                case PagePart.Text:
                    {
                        DSUtil.ConvertToUnicodeEncoding(externalResource, AddPagePart(pagePart), null);
                        break;
                    }
                default:
                    {
                        File.Copy(externalResource, AddPagePart(pagePart), true);
                        break;
                    }
            }
        }

        #region Annotations

        /// <summary>
        /// Adds an annotation to the current page with default metadata.  Metadata of annotations, such as creation time
        /// and creator, can be specified by overload.
        /// </summary>
        /// <param name="annotation">An Annotation object defining the annotation.  Use the Annotations class factory.</param>
        /// <returns>If annotation is an attachment, returns the path to the file part of the annotation.</returns>
        public string AddAnnotation(AnnotationBase annotation)
        {
            // The creation time, modification time and creator are taken from the annotation
            // itself.
            return AddAnnotation(annotation, new OptionalAnnotationProperties { CreationTimeUtc = annotation.CreatedUtc, LastModifiedTimeUtc = annotation.LastModifiedUtc, Creator = annotation.Creator });
        }

        /// <summary>
        /// Add an Annotation to the current Page.
        /// </summary>
        /// <param name="annotation">An Annotation object that defines the type of annotation to add to the page.  Use the Annotations class factory.</param>
        /// <param name="prop">Metadata for annotation.</param>
        public string AddAnnotation(AnnotationBase annotation, OptionalAnnotationProperties prop)
        {
            string externalPath = null;

            #region Argument Checking
            if (this.writer == null || this.writer.CurrentState != WriterState.Page)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            if (prop == null)
            {
                throw new ArgumentNullException("prop");
            }

            #endregion

            writer.WriteStartElement("LF", "ann", "http://obnevio.com/namespaces/cr/");
            {
                // This id is unique only within the current page, because EndPage resets the
                // counter to 1.
                writer.WriteAttributeString("id", XmlConvert.ToString(writer.Index3++));
                writer.WriteAttributeString("type", XmlConvert.ToString((int)annotation.AnnotationType));
                // The "s" format has no time zone, so "Z" is appended. The values are therefore
                // treated as UTC, in the form yyyy-MM-ddTHH:mm:ssZ.
                writer.WriteAttributeString("created", prop.CreationTimeUtc.ToString("s") + "Z");
                writer.WriteAttributeString("modified", prop.LastModifiedTimeUtc.ToString("s") + "Z");
                writer.WriteAttributeString("protected", annotation.IsProtected ? "1" : "0");
                writer.WriteAttributeString("private", annotation.IsPrivate ? "1" : "0");
                writer.WriteAttributeString("creator", (prop.Creator == null ? "" : prop.Creator.ToString()));
                writer.WriteAttributeString("comment", annotation.Comment ?? "");

                // Each type writes its own attributes first. Any child elements, such as text,
                // points or rects, come last because attributes cannot follow them.
                switch (annotation.AnnotationType)
                {
                    case AnnotationType.Attachment:
                        {
                            AttachmentAnnotation attachmentAnnotation = annotation as AttachmentAnnotation;
                            writer.WriteAttributeString("attach_mimetype", attachmentAnnotation.MimeType);
                            writer.WriteAttributeString("attach_filename", attachmentAnnotation.FileName);
                            writer.WriteAttributeString("pos1", XmlConvert.ToString(attachmentAnnotation.Position.X));
                            writer.WriteAttributeString("pos2", XmlConvert.ToString(attachmentAnnotation.Position.Y));

                            string iconHex = "";
                            if (attachmentAnnotation.Icon != null && attachmentAnnotation.Icon.Length != 0)
                            {
                                iconHex = BitConverter.ToString(attachmentAnnotation.Icon).Replace("-", ""); // no "nice" formatting, just the raw, dense hex please!
                            }
                            writer.WriteAttributeString("icon", "0x" + iconHex);

                            // Attachment content takes the next id from the same counter as edoc
                            // files, so the two kinds never collide.
                            writer.WriteAttributeString("attach_storeid", XmlConvert.ToString(writer.Index2));

                            string attachStoreDir = Path.Combine(RootDirectoryPath, DSUtil.GetEdocStoreDirectory(writer.Index2));
                            if (!Directory.Exists(attachStoreDir))
                            {
                                Directory.CreateDirectory(attachStoreDir);
                            }

                            // The returned path is where the caller writes the attachment bytes.
                            externalPath = Path.Combine(RootDirectoryPath, DSUtil.GetEdocStorePath(writer.Index2++));
                            break;
                        }
                    case AnnotationType.Bitmap:
                        {
                            BitmapAnnotation bitmapAnnotation = annotation as BitmapAnnotation;
                            WriteLfRectangle(new LfRectangle(bitmapAnnotation.Position, bitmapAnnotation.Size));
                            writer.WriteAttributeString("rotation", XmlConvert.ToString(bitmapAnnotation.Rotation));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(bitmapAnnotation.Opacity));

                            string dataHex = "";
                            if (bitmapAnnotation.ImageData != null && bitmapAnnotation.ImageData.Length != 0)
                            {
                                dataHex = BitConverter.ToString(bitmapAnnotation.ImageData).Replace("-", ""); // no "nice" formatting, just the raw, dense hex please!
                            }
                            writer.WriteAttributeString("data", "0x" + dataHex);
                            break;
                        }
                    case AnnotationType.Callout:
                        {
                            CalloutAnnotation calloutAnnotation = annotation as CalloutAnnotation;
                            WriteLfRectangle(calloutAnnotation.BoxCoordinates);
                            writer.WriteAttributeString("pos5", XmlConvert.ToString(calloutAnnotation.FocusPosition.X));
                            writer.WriteAttributeString("pos6", XmlConvert.ToString(calloutAnnotation.FocusPosition.Y));
                            writer.WriteAttributeString("style1", XmlConvert.ToString((int)calloutAnnotation.BorderStyle));
                            writer.WriteAttributeString("style2", XmlConvert.ToString((int)calloutAnnotation.FocusStyle));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(calloutAnnotation.BorderThickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(calloutAnnotation.Opacity));
                            writer.WriteAttributeString("textsize", XmlConvert.ToString(calloutAnnotation.TextSize));
                            // A transparent fill is written as -1. Any other fill is written as a
                            // BGR integer.
                            writer.WriteAttributeString("color1", (calloutAnnotation.FillColor == LfColor.TRANSPARENT ? "-1" : XmlConvert.ToString(calloutAnnotation.FillColor.ToBgr())));
                            writer.WriteAttributeString("color2", XmlConvert.ToString(calloutAnnotation.BorderColor.ToBgr()));
                            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", calloutAnnotation.Text ?? "");
                            break;
                        }
                    case AnnotationType.Highlight:
                        {
                            HighlightAnnotation highlightAnnotation = annotation as HighlightAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(highlightAnnotation.Color.ToBgr()));
                            WriteTextAnnotation(highlightAnnotation);
                            break;
                        }
                    case AnnotationType.Line:
                        {
                            LineAnnotation lineAnnotation = annotation as LineAnnotation;
                            writer.WriteAttributeString("pos1", XmlConvert.ToString(lineAnnotation.BeginPosition.X));
                            writer.WriteAttributeString("pos2", XmlConvert.ToString(lineAnnotation.BeginPosition.Y));
                            writer.WriteAttributeString("pos3", XmlConvert.ToString(lineAnnotation.EndPosition.X));
                            writer.WriteAttributeString("pos4", XmlConvert.ToString(lineAnnotation.EndPosition.Y));
                            writer.WriteAttributeString("color1", XmlConvert.ToString(lineAnnotation.Color.ToBgr()));
                            writer.WriteAttributeString("color2", XmlConvert.ToString(lineAnnotation.EndColor.ToBgr()));
                            writer.WriteAttributeString("style1", XmlConvert.ToString((int)lineAnnotation.BeginStyle));
                            writer.WriteAttributeString("style2", XmlConvert.ToString((int)lineAnnotation.EndStyle));
                            writer.WriteAttributeString("style3", XmlConvert.ToString((int)lineAnnotation.Style));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(lineAnnotation.Thickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(lineAnnotation.Opacity));
                            break;
                        }
                    case AnnotationType.Note:
                        {
                            NoteAnnotation note = annotation as NoteAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(note.Color.ToBgr()));
                            writer.WriteAttributeString("pos1", XmlConvert.ToString(note.Position.X));
                            writer.WriteAttributeString("pos2", XmlConvert.ToString(note.Position.Y));
                            writer.WriteAttributeString("keephist", note.KeepHistory ? "1" : "0");
                            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", note.Text ?? "");
                            break;
                        }
                    case AnnotationType.Polyline:
                        {
                            PolylineAnnotation polylineAnnotation = annotation as PolylineAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(polylineAnnotation.Color.ToBgr()));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(polylineAnnotation.Thickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(polylineAnnotation.Opacity));
                            writer.WriteAttributeString("style1", XmlConvert.ToString((int)polylineAnnotation.Style));
                            WritePoints(polylineAnnotation.Points);
                            break;
                        }
                    case AnnotationType.Rectangle:
                        {
                            RectangleAnnotation rectangleAnnotation = annotation as RectangleAnnotation;
                            WriteLfRectangle(rectangleAnnotation.Coordinates);
                            writer.WriteAttributeString("color1", (rectangleAnnotation.FillColor == LfColor.TRANSPARENT ? "-1" : XmlConvert.ToString(rectangleAnnotation.FillColor.ToBgr())));
                            writer.WriteAttributeString("color2", XmlConvert.ToString(rectangleAnnotation.BorderColor.ToBgr()));
                            writer.WriteAttributeString("style1", XmlConvert.ToString((int)rectangleAnnotation.BorderStyle));
                            writer.WriteAttributeString("style2", XmlConvert.ToString((int)rectangleAnnotation.Style));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(rectangleAnnotation.BorderThickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(rectangleAnnotation.Opacity));
                            break;
                        }
                    case AnnotationType.Redaction:
                        {
                            RedactionAnnotation redactionAnnotation = annotation as RedactionAnnotation;
                            // The fixed values stand for the two redaction fill modes, whiteout
                            // and the alternative.
                            writer.WriteAttributeString("color1", (redactionAnnotation.IsWhiteout ? "65535" : "0"));
                            WriteTextAnnotation(redactionAnnotation);
                            break;
                        }
                    case AnnotationType.Stamp:
                        {
                            StampAnnotation stampAnnotation = annotation as StampAnnotation;
                            WriteLfRectangle(stampAnnotation.Coordinates);
                            writer.WriteAttributeString("color1", XmlConvert.ToString(stampAnnotation.Color.ToBgr()));
                            writer.WriteAttributeString("rotation", XmlConvert.ToString(stampAnnotation.Rotation));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(stampAnnotation.Opacity));
                            // This must be an id returned by AddStamp for this volume.
                            writer.WriteAttributeString("stampid", XmlConvert.ToString(stampAnnotation.StampId));
                            break;
                        }
                    case AnnotationType.Strikeout:
                        {
                            StrikeoutAnnotation strikeoutAnnotation = annotation as StrikeoutAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(strikeoutAnnotation.Color.ToBgr()));
                            WriteTextAnnotation(strikeoutAnnotation);
                            break;
                        }
                    case AnnotationType.Textbox:
                        {
                            TextBoxAnnotation textBoxAnnotation = annotation as TextBoxAnnotation;
                            WriteLfRectangle(textBoxAnnotation.Coordinates);
                            writer.WriteAttributeString("color1", (textBoxAnnotation.FillColor == LfColor.TRANSPARENT ? "-1" : XmlConvert.ToString(textBoxAnnotation.FillColor.ToBgr())));
                            writer.WriteAttributeString("color2", XmlConvert.ToString(textBoxAnnotation.BorderColor.ToBgr()));
                            writer.WriteAttributeString("textsize", XmlConvert.ToString(textBoxAnnotation.TextSize));
                            writer.WriteAttributeString("style1", XmlConvert.ToString((int)textBoxAnnotation.BorderStyle));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(textBoxAnnotation.BorderThickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(textBoxAnnotation.Opacity));
                            writer.WriteElementString("text", "http://obnevio.com/namespaces/cr/", textBoxAnnotation.Text ?? "");
                            break;
                        }
                    case AnnotationType.Underline:
                        {
                            UnderlineAnnotation underlineAnnotation = annotation as UnderlineAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(underlineAnnotation.Color.ToBgr()));
                            WriteTextAnnotation(underlineAnnotation);
                            break;
                        }
                    case AnnotationType.FreeHand:
                        {
                            FreeHandAnnotation freeHandAnnotation = annotation as FreeHandAnnotation;
                            writer.WriteAttributeString("color1", XmlConvert.ToString(freeHandAnnotation.Color.ToBgr()));
                            writer.WriteAttributeString("thickness", XmlConvert.ToString(freeHandAnnotation.Thickness));
                            writer.WriteAttributeString("opacity", XmlConvert.ToString(freeHandAnnotation.Opacity));
                            WritePoints(freeHandAnnotation.Points);
                            break;
                        }
                }// switch
            } // write all xml
            // Annotation types that have no case here still get the common attributes and an empty
            // element.
            writer.WriteEndElement();
            return externalPath;
        }

        #endregion Annotations

        /// <summary>
        /// Completes the making of a page.
        /// </summary>
        public void EndPage()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Page)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // This closes pg. The page counter then advances and the annotation counter restarts,
            // so the next page gets fresh ids.
            writer.WriteEndElement();

            writer.Index1++; // Index1 = "Page Number"
            writer.Index3 = 1; // Index3 = "Annotation"
            // Going back to Document lets the caller start another page, add an edoc, or end the
            // document.
            writer.CurrentState = WriterState.Document;
        }

        #endregion Page

        #region End of Toc, End of Vol

        /// <summary>
        /// Completes the document element for the current entry.
        /// </summary>
        public void EndDocument()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Document)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            writer.WriteEndElement();
            // Returning to Toc lets the caller start the next entry or close the enclosing folder.
            writer.CurrentState = WriterState.Toc;
        }

        /// <summary>
        /// Completes the toc.xml.
        /// </summary>
        public void EndEntries()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.Toc)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the toc.xml
            writer.WriteEndElement();
            // The writer must be closed and set to null before EndVolume runs, because EndVolume
            // starts new sections and Start methods require a null writer.
            writer.Close();
            writer = null;

            // This fills in any definition file that was never written, so every volume ends up
            // with all of its sections.
            EndVolume();
        }

        #endregion End of Toc, End of Vol

        #region Helper Methods

        /// <summary>
        /// Write the optional page properties from a page object tree.
        /// </summary>
        private void AddPageAttributes(PageAttributes pageProp)
        {
            #region Argument Checking
            if (pageProp == null)
            {
                throw new ArgumentNullException("pageProp");
            }
            #endregion Argument Checking

            // Attributes of Page
            if (pageProp.HasImage)
            {
                // The rotation value is read as two bits. Bit 2 means rotated and bit 1 means
                // flipped. For example, 3 gives rotated="1" and flipped="0"… rather, 3 gives
                // rotated="1" and flipped="1", while 2 gives rotated="1" and flipped="0".
                int imageRotation = (int)pageProp.Rotation;
                writer.WriteAttributeString("rotated", ((imageRotation & 2) == 2 ? "1" : "0"));
                writer.WriteAttributeString("flipped", ((imageRotation & 1) == 1 ? "1" : "0"));
                writer.WriteAttributeString("imgwidth", XmlConvert.ToString(pageProp.ImageWidth));
                writer.WriteAttributeString("imgheight", XmlConvert.ToString(pageProp.ImageHeight));
                writer.WriteAttributeString("imgxdpi", XmlConvert.ToString(pageProp.ImageXResolution));
                writer.WriteAttributeString("imgydpi", XmlConvert.ToString(pageProp.ImageYResolution));
                writer.WriteAttributeString("imgbpp", XmlConvert.ToString(pageProp.ImageDepth));
            } // if image
            // The has-flags are written for every page. The image size and resolution attributes
            // are written only when the page has an image.
            writer.WriteAttributeString("hasimg", (pageProp.HasImage ? "1" : "0"));
            writer.WriteAttributeString("img_encrypted", "0");

            writer.WriteAttributeString("hasloc", (pageProp.HasWordLocations ? "1" : "0"));
            writer.WriteAttributeString("loc_encrypted", "0");

            writer.WriteAttributeString("hastxt", (pageProp.HasText ? "1" : "0"));
            writer.WriteAttributeString("txt_encrypted", "0");

            writer.WriteAttributeString("haslft", (pageProp.HasThumbnail ? "1" : "0"));
            writer.WriteAttributeString("lft_encrypted", "0");

        }

        /// <summary>
        /// Starts the version groups sections.
        /// </summary>
        private void StartVersionGroups()
        {
            string vergrpPath = Path.Combine(RootDirectoryPath, "vergrp.xml");

            //check the state of the object so that we do not overwrite existing version group file
            if (writer != null || (this.writtenSections & WriterState.VersionGroup) != 0)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            this.writtenSections |= WriterState.VersionGroup;
            // create vergrp.xml
            writer = new InternalXmlWriter(vergrpPath);
            writer.CurrentState = WriterState.VersionGroup;
            // Version groups can only be written empty here, because no method adds entries to
            // this section.
            writer.Index1 = 1;
            writer.WriteStartDocument();
            this.WriteStartingXmlComment();
            // write version groups opening element
            writer.WriteStartElement("LF", "versiongroups", "http://obnevio.com/namespaces/cr/");
        }

        /// <summary>
        /// Ends the version group XML section.
        /// </summary>
        private void EndVersionGroups()
        {
            // make sure that call order is correct
            if (writer == null || writer.CurrentState != WriterState.VersionGroup)
            {
                throw new InvalidOperationException("VolumeMaker is not in a valid state for the requested operation.");
            }

            // finish the vergrp.xml
            writer.WriteEndElement();
            writer.Close();
            writer = null;
        }

        /// <summary>
        /// Cleans up the volume, making sure that all XML sections are present. This
        /// is called by EndEntries.
        /// </summary>
        private void EndVolume()
        {
            // We need to make sure that all the XML sections
            // are present, even if they are empty.

            if ((this.writtenSections & WriterState.Prop) == 0)
            {
                this.StartTemplatesAndFields();
                this.EndTemplatesAndFields();
            }

            if ((this.writtenSections & WriterState.Link) == 0)
            {
                this.StartEntryLinkTypes();
                this.EndEntryLinkTypes();
            }

            if ((this.writtenSections & WriterState.Stamp) == 0)
            {
                this.StartStamps();
                this.EndStamps();
            }

            if ((this.writtenSections & WriterState.Tag) == 0)
            {
                this.StartTags();
                this.EndTags();
            }

            if ((this.writtenSections & WriterState.VersionGroup) == 0)
            {
                this.StartVersionGroups();
                this.EndVersionGroups();
            }
        }

        /// <summary>
        /// Translate a string to replace the (/) characters with (\).
        /// </summary>
        /// <param name="xmlValue">The value to translate.</param>
        /// <returns>The translated value.</returns>
        private static string EscapeName(string xmlValue)
        {
            // A forward slash in an entry name is stored as a backslash.
            return xmlValue.Replace('/', '\\');
        }

        /// <summary>
        /// Write a list of points information to the toc.xml
        /// </summary>
        /// <param name="points">The list of points.</param>
        private void WritePoints(IEnumerable<LfPoint> points)
        {
            writer.WriteStartElement("points", "http://obnevio.com/namespaces/cr/");
            // An empty sequence still produces an empty points element.
            foreach (LfPoint p in points)
            {
                writer.WriteStartElement("point", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("x", XmlConvert.ToString(p.X));
                writer.WriteAttributeString("y", XmlConvert.ToString(p.Y));
                writer.WriteEndElement(); // point
            } // foreach
            writer.WriteEndElement(); // points
        }

        /// <summary>
        /// Write common information to the toc.xml
        /// </summary>
        /// <param name="cep">The CommonEntryProperties object.</param>
        private void WriteCommonEntryProperties(CommonEntryProperties cep)
        {
            writer.WriteAttributeString("name", EscapeName(cep.Name));
            // These are treated as UTC in the same way as annotation times. "s" plus "Z" gives
            // yyyy-MM-ddTHH:mm:ssZ.
            writer.WriteAttributeString("created", cep.CreationTimeUtc.ToString("s") + "Z");
            writer.WriteAttributeString("modified", cep.LastModifiedTimeUtc.ToString("s") + "Z");
            writer.WriteAttributeString("comment", cep.Comment ?? "");
            if (cep.Creator != null)
            {
                writer.WriteAttributeString("creatorsid", cep.Creator.ToString());
            } // if
            // When no color is set, the attribute is left out.
            if (cep.Color != null)
            {
                writer.WriteAttributeString("entrycolor", XmlConvert.ToString(cep.Color.Value.ToBgr()));
            } // if
        }

        /// <summary>
        /// Write the field-value collection to the toc.xml
        /// </summary>
        /// <param name="fieldValues">The collection of fields and values to write.</param>
        private void WriteFieldValues(FieldValueCollection fieldValues)
        {
            // add prop values
            if (fieldValues == null)
            {
                return;
            }

            if (fieldValues.Count > 0)
            {
                foreach (KeyValuePair<string, object> pair in fieldValues)
                {
                    // Note: if we encounter a null value, we still have to write an empty element!
                    Array values = pair.Value as Array;

                    // A scalar value is wrapped in a one-element array so that every field takes
                    // the same path. A string is not an Array and stays a single value.
                    if (values == null)
                    {
                        values = new object[] { pair.Value };
                    }
                    else if (values.Rank > 1)
                    {
                        throw new ArgumentException(
                            "Field value arrays must be one dimensional.",
                            "fieldValues");
                    }

                    for (int i = 0; i < values.Length; i++)
                    {
                        writer.WriteStartElement("pv", "http://obnevio.com/namespaces/cr/");
                        writer.WriteAttributeString("name", pair.Key);
                        // pos is the zero-based index within the value array. For example,
                        // {"a","b"} gives pos 0 and pos 1 under the same name.
                        writer.WriteAttributeString("pos", XmlConvert.ToString(i));

                        // A null element still produces an empty pv element, so the positions keep
                        // lining up.
                        if (values.GetValue(i) != null)
                        {
                            writer.WriteString(values.GetValue(i).ToString());
                        } // if

                        writer.WriteEndElement();
                    } // foreach array element
                } // foreach prop-value pair
            } // if there are prop values
        }

        /// <summary>
        /// Write tag assignment information to the toc.xml.
        /// </summary>
        /// <param name="tags">The dictionary of tag information.</param>
        private void WriteTagAssignment(IDictionary<int, string> tags)
        {
            // add et descrips
            if (tags == null)
            {
                return;
            }

            // The key is a tag id as returned by AddTag, and a null description is written as an
            // empty string.
            foreach (KeyValuePair<int, string> pair in tags)
            {
                writer.WriteStartElement("ta", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("id", XmlConvert.ToString(pair.Key));
                writer.WriteAttributeString("et_descrip", pair.Value ?? "");
                writer.WriteEndElement(); // ta
            }
        }

        /// <summary>
        /// Writes a TextAnnotation object to the toc.xml
        /// </summary>
        /// <param name="textAnnotation">The text annotation.</param>
        private void WriteTextAnnotation(TextAnnotation textAnnotation)
        {
            writer.WriteAttributeString("pos1", XmlConvert.ToString(textAnnotation.TextStart));
            writer.WriteAttributeString("pos2", XmlConvert.ToString(textAnnotation.TextEnd));

            // The rects element is always written, even when it has no rectangles.
            writer.WriteStartElement("rects", "http://obnevio.com/namespaces/cr/");
            for (int i = 0; i < textAnnotation.ImageRectangles.Count; i++)
            {
                writer.WriteStartElement("rect", "http://obnevio.com/namespaces/cr/");
                writer.WriteAttributeString("x1", XmlConvert.ToString(textAnnotation.ImageRectangles[i].Left));
                writer.WriteAttributeString("y1", XmlConvert.ToString(textAnnotation.ImageRectangles[i].Top));
                writer.WriteAttributeString("x2", XmlConvert.ToString(textAnnotation.ImageRectangles[i].Right));
                writer.WriteAttributeString("y2", XmlConvert.ToString(textAnnotation.ImageRectangles[i].Bottom));
                writer.WriteEndElement(); // rect
            }
            writer.WriteEndElement(); // rects
        }

        /// <summary>
        /// Writes a LfRectangle object to the toc.xml
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        private void WriteLfRectangle(LfRectangle rectangle)
        {
            writer.WriteAttributeString("pos1", XmlConvert.ToString(rectangle.Left));
            writer.WriteAttributeString("pos2", XmlConvert.ToString(rectangle.Top));
            writer.WriteAttributeString("pos3", XmlConvert.ToString(rectangle.Right));
            writer.WriteAttributeString("pos4", XmlConvert.ToString(rectangle.Bottom));
        }

        /// <summary>
        /// Writes the starting XML comment.
        /// </summary>
        private void WriteStartingXmlComment()
        {
            // This must come after WriteStartDocument so that the comment follows the XML
            // declaration. The time is local time.
            writer.WriteComment(string.Format("Created by Obnevio.DocumentServices.VolumeMaker at {0:u}", DateTime.Now));
        }
        #endregion Helper Methods
    }
}
