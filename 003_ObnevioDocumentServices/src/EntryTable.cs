/*
 * Converts an import source XML document into a command document whose toc element holds folder,
 * doc and shortcut elements, with their metadata, electronic documents, pages and annotations. The
 * constructor builds the empty command document, and Load must be called next. Load reads default
 * OCR settings, gives every source id a GUID so links and shortcuts can point forward, reads the
 * two conflict settings and starts a recursive walk. The walk shares instance state: the
 * id-to-GUID map, the OCR settings object and two store-id counters that run across the whole
 * import. Failures on single items go through IssueWarning, and the item is skipped or left
 * partial.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Parses an import format file into the import command XDoc.
    /// </summary>
    internal class EntryTable : Table
    {
        /// <summary>
        /// Created in Load, then reloaded at document and page level during the walk. ConvertPages
        /// reads it to decide whether to OCR and to build the engine, so pages can only be
        /// converted after Load has set it.
        /// </summary>
        private OcrEngineUtility ocrUtility;

        /// <summary>
        /// Construct an EntryTable object.
        /// </summary>
        /// <param name="tableManger">The import manager object.</param>
        /// <param name="name">The name of this table object.</param>
        public EntryTable(TableManager tableManger, string name)
            : base(tableManger, name)
        {
            // Setup the command object's documents.
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));

            // The toc element becomes content.DocumentElement. Load later passes it to
            // RecursiveConvertFolder as the parent of every top-level entry, so it must exist
            // before Load runs. AddAttribute gets null source attributes here, with 1.1 supplied
            // as the value.
            XmlElement command = CreateElement("toc");
            AddAttribute(command, null, "version", "version", "1.1");

            content.AppendChild(command);
        }

        /// <summary>
        /// Initialized active entry mappings. Expected entries are "source id" -> "guid".
        /// </summary>
        private Dictionary<string, Guid> entryMapping = new Dictionary<string, Guid>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// From to-be-added store ids.
        /// </summary>
        private int estoreid = 1;

        /// <summary>
        /// From to-be-added store ids.
        /// </summary>
        private int storeid = 1;

        /// <summary>
        /// Get folder conflict action.
        /// </summary>
        public FolderConflictStrategy FolderConflictAction { get; private set; }

        /// <summary>
        /// Get document conflict action.
        /// </summary>
        public DocumentConflictStrategy DocumentConflictAction { get; private set; }

        /// <summary>
        /// Parse the table.
        /// </summary>
        public override void Load()
        {
            // The steps run in a fixed order. Default OCR settings come first, because document
            // and page settings are loaded on top of them later. The id map comes next, because it
            // must be complete before any link or shortcut is resolved. Then come the conflict
            // settings, and only then the recursive conversion.
            var root = tableManager.GetRootElement();

            //get default ocr settings
            ocrUtility = new OcrEngineUtility();
            // The Default level is loaded once per Load. Document and Page loads are made per
            // entry and per page while walking.
            ocrUtility.Load(tableManager.SelectSingleNode(root, "child::LF:ocrsettings"), OcrEngineSettingLevel.Default);

            // initialize entryMapping from the source file
            foreach (XmlNode n in tableManager.SelectNodes(root, "//LF:document[@id] | //LF:folder[@id] | //LF:shortcut[@id]"))
            {
                // entryMapping is keyed case-insensitively and is filled, before conversion
                // starts, from every document, folder and shortcut with an id anywhere in the
                // source (the // axis). A link or shortcut can therefore name an entry that
                // appears later in the file. Dictionary.Add throws ArgumentException on a repeated
                // key. So two ids that are equal, or differ only in case, make Load fail here; for
                // example, ids A and a collide.
                entryMapping.Add(n.Attributes["id"].Value, Guid.NewGuid());
            }

            // The source root must have a toc child, because tocNode is dereferenced on the next
            // line with no null check. The folders, documents and shortcuts directly under it form
            // the top level of the import.
            XmlNode tocNode = tableManager.SelectSingleNode(root, "child::LF:toc");
            XmlAttribute docConflictAttr = tocNode.Attributes["on_document_conflict"];
            XmlAttribute folderConflictAttr = tocNode.Attributes["on_folder_conflict"];

            // If either conflict attribute is missing or empty, Load returns right after building
            // the map. No entries are converted, the toc element stays empty, and both conflict
            // properties keep the default value of their enum type.
            if (docConflictAttr == null || string.IsNullOrEmpty(docConflictAttr.Value))
            {
                return;
            }
            if (folderConflictAttr == null || string.IsNullOrEmpty(folderConflictAttr.Value))
            {
                return;
            }
            // Unrecognised values do not fail; the converters below fall back to creating a new
            // document or folder.
            this.DocumentConflictAction = DocumentConflictActionFromString(docConflictAttr.Value);
            this.FolderConflictAction = FolderConflictActionFromString(folderConflictAttr.Value);
            // The walk writes straight into the toc element created by the constructor.
            RecursiveConvertFolder(tocNode, this.content.DocumentElement);
        }

        #region translate functions

        /// <summary>
        /// Convert string to FolderConflictStrategy.
        /// </summary>
        /// <param name="str">The conflict action.</param>
        /// <returns>Folder conflict strategy value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static FolderConflictStrategy FolderConflictActionFromString(string str)
        {
            // A string switch compares ordinally, so matching is case-sensitive. Merge is not
            // merge: it falls back to CreateNewFolder, the same result as unique. A null str
            // matches no case either and also yields CreateNewFolder.
            FolderConflictStrategy action = FolderConflictStrategy.CreateNewFolder;

            switch (str)
            {
                case "unique":
                    action = FolderConflictStrategy.CreateNewFolder;
                    break;
                case "merge":
                    action = FolderConflictStrategy.UseExistingFolder;
                    break;
                case "fail":
                    action = FolderConflictStrategy.FailToCreateFolder;
                    break;
            }
            return action;
        }

        /// <summary>
        /// Convert string to DocumentConflictStrategy.
        /// </summary>
        /// <param name="str">The conflict action.</param>
        /// <returns>Document conflict strategy value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static DocumentConflictStrategy DocumentConflictActionFromString(string str)
        {
            // Works like the folder converter: exact, case-sensitive matches. Anything else,
            // including Overwrite with a capital letter or null, gives CreateNewDocument.
            DocumentConflictStrategy action = DocumentConflictStrategy.CreateNewDocument;

            switch (str)
            {
                case "unique":
                    action = DocumentConflictStrategy.CreateNewDocument;
                    break;
                case "overwrite":
                    action = DocumentConflictStrategy.OverwriteDocument;
                    break;
                case "skip":
                    action = DocumentConflictStrategy.SkipDocument;
                    break;
                case "fail":
                    action = DocumentConflictStrategy.FailToCreateDocument;
                    break;
            }
            return action;
        }

        /// <summary>
        /// Convert string to LineStyle.
        /// </summary>
        /// <param name="str">The line style.</param>
        /// <returns>Line style.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static LineStyle LineStyleFromString(string str)
        {
            // Every unknown or differently cased value maps to Solid, so a misspelled style never
            // fails. Callers cast the result to int and write that number into a style attribute.
            switch (str)
            {
                case "solid":
                    return LineStyle.Solid;
                case "dashed1":
                    return LineStyle.Dashed1;
                case "dashed2":
                    return LineStyle.Dashed2;
                case "dashed3":
                    return LineStyle.Dashed3;
                case "dashed4":
                    return LineStyle.Dashed4;
                case "dashed5":
                    return LineStyle.Dashed5;
                case "dashed6":
                    return LineStyle.Dashed6;
                case "cloud1":
                    return LineStyle.Cloud1;
                case "cloud2":
                    return LineStyle.Cloud2;
                default:
                    return LineStyle.Solid;
            }
        }

        /// <summary>
        /// Convert string to TextDirection.
        /// </summary>
        /// <param name="str">The direction string.</param>
        /// <returns>The text direction.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static TextDirection DirectionFromString(string str)
        {
            // Unknown values map to LeftToRight. Callers use this only for non-empty direction
            // attributes; otherwise they write the literal 0 themselves.
            switch (str)
            {
                case "left_to_right":
                    return TextDirection.LeftToRight;
                case "top_to_bottom":
                    return TextDirection.TopToBottom;
                case "right_to_left":
                    return TextDirection.RightToLeft;
                case "bottom_to_top":
                    return TextDirection.BottomToTop;
                default:
                    return TextDirection.LeftToRight;
            }
        }

        /// <summary>
        /// Convert string to EndStyle.
        /// </summary>
        /// <param name="str">The style string.</param>
        /// <returns>Line ending style.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static LineEndingStyle EndStyleFromString(string str)
        {
            // Unknown values map to None. Used for start_style and end_style of line annotations
            // and end_style of callouts.
            switch (str)
            {
                case "none":
                    return LineEndingStyle.None;
                case "open":
                    return LineEndingStyle.Open;
                case "closed":
                    return LineEndingStyle.Closed;
                case "open_reversed":
                    return LineEndingStyle.OpenReversed;
                case "closed_reversed":
                    return LineEndingStyle.ClosedReversed;
                case "butt":
                    return LineEndingStyle.Butt;
                case "diamond":
                    return LineEndingStyle.Diamond;
                case "round":
                    return LineEndingStyle.Round;
                case "square":
                    return LineEndingStyle.Square;
                case "slash":
                    return LineEndingStyle.Slash;
                default:
                    return LineEndingStyle.None;
            }
        }

        /// <summary>
        /// Convert string to RectangleStyle.
        /// </summary>
        /// <param name="str">The style string.</param>
        /// <returns>The rectangle style.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Only accepts known elements")]
        private static BoxStyle RectangleStyleFromString(string str)
        {
            // Unknown values map to Rectangle. Used only for rectangle_style on rectangle
            // annotations.
            switch (str)
            {
                case "rectangle":
                    return BoxStyle.Rectangle;
                case "ellipse":
                    return BoxStyle.Ellipse;
                case "rounded_rectangle":
                    return BoxStyle.RoundedRectangle;
                default:
                    return BoxStyle.Rectangle;
            }
        }

        #endregion

        #region Create functions

        /// <summary>
        /// Add entry attributes
        /// </summary>
        /// <param name="root">The element to which to add the attributes</param>
        /// <param name="attrs">The attributes of the entry to copy from</param>
        /// <param name="id">The ID to set on the entry element</param>
        private void AddEntryAttribute(XmlElement root, XmlAttributeCollection attrs, Guid id)
        {
            // Writes the identity and template attributes shared by folder, doc and shortcut
            // elements; the id is the GUID chosen by RecursiveConvertFolder. Each path through the
            // template branch below writes exactly one pset attribute. It is empty when there are
            // no source attributes, no template attribute, an empty template, an empty insert
            // result or an exception, and holds the resolved name otherwise.
            AddAttribute(root, "id", XmlConvert.ToString(id));
            AddAttribute(root, attrs, "comment", "comment", "");
            AddAttribute(root, attrs, "language", "language", "");

            if (attrs != null)
            {
                XmlAttribute portAttr = attrs["template"];
                if (portAttr != null)
                {
                    if (!string.IsNullOrEmpty(portAttr.Value))
                    {
                        // If the template is not yet known, InsertTemplate supplies the name to
                        // use, which replaces the source value, and an empty result counts as
                        // failure. Example: template X is unknown, so psetname becomes whatever
                        // InsertTemplate returns. If that is empty, a warning is issued on the
                        // template attribute and pset is written empty.
                        string psetname = portAttr.Value;
                        try
                        {
                            if (!tableManager.ContainsTemplate(psetname))
                            {
                                psetname = tableManager.InsertTemplate(psetname);
                            }
                            if (string.IsNullOrEmpty(psetname))
                            {
                                IssueWarning(portAttr, Properties.Resources.ERR_IMGENG_MISSING_PSET, null);
                                AddAttribute(root, "pset", "");
                                // The return ends the method right after the empty pset, so the
                                // entry still gets all its other attributes; only the template is
                                // lost.
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the lookup or insert becomes a warning on the
                            // template attribute. The entry is still converted, just without a
                            // template.
                            IssueWarning(portAttr, Properties.Resources.ERR_IMGENG_ASSIGN_PSET, ex);
                            AddAttribute(root, "pset", "");
                            return;
                        }
                        AddAttribute(root, "pset", psetname);
                    }
                    else
                    {
                        AddAttribute(root, "pset", "");
                    }
                }
                else
                {
                    AddAttribute(root, "pset", "");
                }
            }
            else
            {
                AddAttribute(root, "pset", "");
            }
        }

        /// <summary>
        /// Add entry creation attributes.
        /// </summary>
        /// <param name="root">The root element.</param>
        /// <returns>Creation time.</returns>
        private string AddEntryCreationAttributes(XmlElement root)
        {
            // The Utc serialization mode converts DateTime.Now to UTC. The same string is used for
            // created and modified, so both match exactly. Documents reuse the returned string as
            // the created and modified time of their annotations.
            string timeStr = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
            AddAttribute(root, "created", timeStr);
            AddAttribute(root, "modified", timeStr);
            AddAttribute(root, "creator", tableManager.GetCreator());
            // The same creator SID value is also written as creator on each annotation.
            AddAttribute(root, "creatorsid", tableManager.GetCreatorSid().Value);
            return timeStr;
        }

        /// <summary>
        /// Add document electronic document.
        /// </summary>
        /// <param name="srcCurrent">The source element.</param>
        /// <param name="destParent">The destination parent element.</param>
        /// <returns>
        ///   <c>true</c> if the document has an electronic document; otherwise, <c>false</c>.
        /// </returns>
        private bool ConvertEdoc(XmlNode srcCurrent, XmlElement destParent)
        {
            // Setup electronic_document/edoc.
            XmlNode srcEdocNode = tableManager.SelectSingleNode(srcCurrent, "child::LF:electronic_document");
            // The return value tells RecursiveConvertFolder whether to skip the source pages. It
            // is false when there is no electronic_document, when the file path resolves empty, or
            // when text extraction is not requested. It is true once extraction is requested for a
            // resolved file, even if extraction later fails; in that case the document gets no
            // pages from the source.
            if (srcEdocNode == null)
            {
                return false;
            }

            XmlElement destEdocNode = CreateElement("edoc");
            AddAttribute(destEdocNode, srcEdocNode.Attributes, "content_type", "contenttype", "");
            AddAttribute(destEdocNode, srcEdocNode.Attributes, "extension", "ext", "");
            // estoreid is one counter, starting at 1, shared by edocs, alternate edocs and
            // attachment annotations across the whole import. Example: a first document's edoc
            // takes 1; if it also has two named alternates they take 2 and 3, and the next
            // document's edoc takes 4.
            AddAttribute(destEdocNode, "storeid", XmlConvert.ToString(estoreid));
            string lastModTime = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
            // The source last_modified is copied as edoc_lastmod, with the current UTC time passed
            // as the fallback.
            AddAttribute(destEdocNode, srcEdocNode.Attributes, "last_modified", "edoc_lastmod", lastModTime);

            // The counter advances even if the path below resolves empty, so that number goes to
            // an edoc element with no ds_external.
            ++estoreid;

            string edocPath = ConvertRefFiles(srcEdocNode, null);
            if (!string.IsNullOrEmpty(edocPath))
            {
                AddAttribute(destEdocNode, "ds_external", edocPath);
            }

            // The edoc element is appended whether or not a file path was found.
            destParent.AppendChild(destEdocNode);

            if (string.IsNullOrEmpty(edocPath))
            {
                return false;
            }

            // Go through extract text checking and check availability.
            XmlAttribute eTextAttr = srcEdocNode.Attributes["extract_text"];
            if (eTextAttr == null)
            {
                return false;
            }
            // XmlConvert.ToBoolean accepts true, false, 1 and 0, trimming surrounding whitespace,
            // and throws FormatException for anything else. This call is outside any try, so a bad
            // extract_text value propagates out of ConvertEdoc and out of Load.
            if (!XmlConvert.ToBoolean(eTextAttr.Value))
            {
                return false;
            }
            // When a document has both an extractable edoc and source pages, the extracted text
            // wins. The warning is issued here, and ConvertPages is later skipped because this
            // method returns true.
            if (tableManager.SelectSingleNode(srcCurrent, "child::LF:pages") != null)
            {
                IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_PAGE_OVERWRITTEN, null);
            }
            // Every exit from here on returns true, including this one. So a missing extractor
            // still suppresses source page conversion, leaving the document with an edoc and no
            // pages.
            if (!TextExtractor.IsExtractorAvailable())
            {
                IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_NO_TEXT_EXTRACTOR, null);
                return true;
            }

            // Extract text.
            string fileInTempFileName = null;
            string fileOutTempFileName = null;
            try
            {
                using (TextExtractor extractor = TextExtractor.LoadExtractor())
                {
                    // The extractor runs on a temporary copy with the same extension as the edoc.
                    // File.Copy with overwrite false throws if the target name already exists, and
                    // that exception lands in the catch below.
                    string fileExtension = Path.GetExtension(edocPath);
                    if (!extractor.IsExtensionSupported(fileExtension))
                    {
                        IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_UNSUPPORTED_FILETYPE, null);
                        return true;
                    }
                    fileInTempFileName = GetTempFile(fileExtension);
                    File.Copy(edocPath, fileInTempFileName, false);
                    fileOutTempFileName = GetTempFile();
                    // A false result from Run is reported as an extraction failure. The output
                    // file is only read after this block completes without returning.
                    if (!extractor.Run(fileInTempFileName, fileOutTempFileName))
                    {
                        IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_EXTRACT_TEXT, null);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_EXTRACT_TEXT, ex);
                return true;
            }
            finally
            {
                // Only the input copy is deleted here; the output file is still needed for paging
                // below.
                DSUtil.SafeDeleteFile(fileInTempFileName);
            }

            // Generate pages.
            XmlElement destPages = CreateElement("pages");
            destParent.AppendChild(destPages);

            string textFile = GetTempFile();
            try
            {
                // The extractor output is read as UTF-16 little-endian (Encoding.Unicode).
                // ImportEngineTextPaging gets textFile and the reader, and after Process each page
                // it reports becomes one pg that references textFile with that page's Start and
                // End.
                using (StreamReader streamReader = new StreamReader(File.OpenRead(fileOutTempFileName), Encoding.Unicode))
                {
                    ImportEngineTextPaging ietp = new ImportEngineTextPaging(textFile, streamReader);
                    ietp.Process();

                    foreach (var page in ietp.GetPages())
                    {
                        XmlElement destPage = CreateElement("pg");
                        // Each pg takes the next storeid and uses the same number as its id. The
                        // counter is shared with ConvertPages, so page numbers continue across all
                        // documents. Example: if storeid is 5 and the extracted text splits into
                        // three pages, they get 5, 6 and 7, and the next page anywhere gets 8.
                        AddAttribute(destPage, "storeid", XmlConvert.ToString(storeid));
                        AddAttribute(destPage, "id", XmlConvert.ToString(storeid));
                        // All pages of one edoc point at the same textFile; only their begin and
                        // end values differ.
                        AddAttribute(destPage, "ds_external_text", textFile);
                        AddAttribute(destPage, "ds_text_begin", XmlConvert.ToString(page.Start));
                        AddAttribute(destPage, "ds_text_end", XmlConvert.ToString(page.End));
                        destPages.AppendChild(destPage);
                        ++storeid;
                    }
                }
            }
            catch (Exception ex)
            {
                // A paging failure still returns true, so the source pages are not used as a
                // substitute.
                IssueWarning(srcEdocNode, Properties.Resources.ERR_IMGENG_GENERATE_PAGES, ex);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Add document alternative electronic document.
        /// </summary>
        /// <param name="srcCurrent">The source element.</param>
        /// <param name="destParent">The destination parent element.</param>
        private void ConvertAltEdocs(XmlNode srcCurrent, XmlElement destParent)
        {
            // Only children of alt_electronic_documents are read. When that container exists,
            // altedocs is appended even if every child is skipped.
            XmlNode srcAltEdocsNode = tableManager.SelectSingleNode(srcCurrent, "child::LF:alt_electronic_documents");
            if (srcAltEdocsNode == null)
            {
                return;
            }

            // Setup electronic_document/edoc.
            XmlElement destAltEdocsNode = CreateElement("altedocs");

            XmlNodeList altEdocList = tableManager.SelectNodes(srcAltEdocsNode, "child::LF:alt_electronic_document");
            foreach (XmlNode altEdoc in altEdocList)
            {
                // An alternate without a non-empty name is skipped before it takes an estoreid, so
                // skipped entries leave no gap in the numbering.
                XmlAttribute nameAttr = altEdoc.Attributes["name"];
                if (nameAttr == null || string.IsNullOrEmpty(nameAttr.Value))
                {
                    continue;
                }

                XmlElement destAltEdocNode = CreateElement("altedoc");
                AddAttribute(destAltEdocNode, altEdoc.Attributes, "content_type", "contenttype", "");
                AddAttribute(destAltEdocNode, altEdoc.Attributes, "name", "name", "");
                AddAttribute(destAltEdocNode, "storeid", XmlConvert.ToString(estoreid));

                // Alternates are never text-extracted; they only carry the resolved file path.
                string edocPath = ConvertRefFiles(altEdoc, null);
                if (!string.IsNullOrEmpty(edocPath))
                {
                    AddAttribute(destAltEdocNode, "ds_external", edocPath);
                }

                destAltEdocsNode.AppendChild(destAltEdocNode);
                ++estoreid;
            }
            destParent.AppendChild(destAltEdocsNode);
        }

        /// <summary>
        /// Convert document pages.
        /// </summary>
        /// <param name="srcCurrent">The source element.</param>
        /// <param name="destParent">The destination parent element.</param>
        /// <param name="creationTime">The creation time.</param>
        private void ConvertPages(XmlNode srcCurrent, XmlNode destParent, string creationTime)
        {
            // Turns each source page into one or more pg elements; there are several when an image
            // file holds multiple pages. RecursiveConvertFolder calls this only when ConvertEdoc
            // returned false.
            XmlNode pages = tableManager.SelectSingleNode(srcCurrent, "child::LF:pages");
            if (pages == null)
            {
                return;
            }
            XmlElement destPages = CreateElement("pages");

            XmlNodeList pageNodeList = tableManager.SelectNodes(pages, "child::LF:page");

            // A filebase ref, when present, is the base path passed to ConvertRefFiles for image,
            // text, location and attachment references; otherwise an empty string is passed.
            XmlNode fileBase = tableManager.SelectSingleNode(pages, "child::LF:filebase");
            string basePath = "";
            if (fileBase != null && fileBase.Attributes["ref"] != null)
            {
                basePath = fileBase.Attributes["ref"].Value;
            }

            foreach (XmlNode pageNode in pageNodeList)
            {
                // Page-level OCR settings are loaded into the shared ocrUtility for each page
                // element, after the default and document loads, before deciding whether to OCR
                // this page.
                ocrUtility.Load(tableManager.SelectSingleNode(pageNode, "child::LF:ocrsettings"), OcrEngineSettingLevel.Page);
                // data for the image
                string converAllPath = null; // (image.dll) converted image of all pages
                // startPage and endPage form a half-open range of zero-based pages in the image
                // file. The defaults of 0 and 1 give exactly one pg even when there is no
                // imagepart.
                int startPage = 0; // (image.dll) start page of the converted image (0 based)
                int endPage = 1; // (image.dll) end page of the converted image (0 based)
                bool? enalbeOcr = null; // Whether do OCR on this image
                bool imgFlip = false; // (LFAPI) whether to flip the image
                bool imgRotated = false; // (LFAPI) whether to rotate the image
                string lang = ""; // (lfapi) the language id for the image

                // An ocr attribute on the page overrides the OCR settings. Null means it was not
                // specified, and the decision then falls to ocrUtility.EnableOcr() below.
                XmlAttribute enalbeOcrAttr = pageNode.Attributes["ocr"];
                if (enalbeOcrAttr != null)
                {
                    enalbeOcr = XmlConvert.ToBoolean(enalbeOcrAttr.Value);
                }
                XmlAttribute langAttr = pageNode.Attributes["ocrlanguage"];
                if (langAttr != null)
                {
                    // A missing ocrlanguage leaves lang empty, and the engine's language is then
                    // left unchanged.
                    lang = langAttr.Value ?? "";
                }

                XmlNode srcImageNode = tableManager.SelectSingleNode(pageNode, "child::LF:imagepart");
                if (srcImageNode != null)
                {
                    converAllPath = ConvertRefFiles(srcImageNode, basePath);

                    if (!string.IsNullOrEmpty(converAllPath))
                    {
                        try
                        {
                            // Example: an imagepart that resolves to a five-page file with no
                            // index gives startPage 0 and endPage 5, so five pg elements are
                            // created. If reading the page count throws, endPage falls back to 1
                            // and converAllPath is cleared, so only one pg is produced, with no
                            // image.
                            endPage = DSUtil.GetImagePageCount(converAllPath);
                        }
                        catch (Exception ex)
                        {
                            IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_READING_IMAGE, ex);
                            endPage = 1;
                            converAllPath = null;
                        }

                        XmlAttribute srcIndexAttr = srcImageNode.Attributes["index"];
                        if (srcIndexAttr != null)
                        {
                            // index picks a single page of the image file. Example: index 2 on a
                            // five-page file gives startPage 2 and endPage 3, so only that page is
                            // converted. It is applied even after a page-count failure, and
                            // XmlConvert.ToInt32 throws on non-numeric text outside any try.
                            startPage = XmlConvert.ToInt32(srcIndexAttr.Value);
                            endPage = startPage + 1;
                        }
                        else
                        {
                            startPage = 0;
                        }

                        XmlAttribute rotatedAttr = srcImageNode.Attributes["rotated"];
                        if (rotatedAttr != null)
                        {
                            // rotated and flipped are read only when the image path resolved
                            // non-empty; otherwise both stay false.
                            imgRotated = XmlConvert.ToBoolean(rotatedAttr.Value);
                        }
                        XmlAttribute flippedAttr = srcImageNode.Attributes["flipped"];
                        if (flippedAttr != null)
                        {
                            imgFlip = XmlConvert.ToBoolean(flippedAttr.Value);
                        }
                    }
                }

                // The explicit page attribute wins; otherwise the settings loaded at default,
                // document and page level decide.
                bool enableOCRFinal = enalbeOcr != null ? (bool)enalbeOcr : ocrUtility.EnableOcr();

                // Loop for each subpage
                for (int subpage = startPage; subpage < endPage; subpage++)
                {
                    // Add page node, and page attributes
                    XmlElement destPage = CreateElement("pg");
                    // Written as 1 or 0; every sub-page of one source page gets the same rotated
                    // and flipped values.
                    AddAttribute(destPage, "rotated", imgRotated ? "1" : "0");
                    AddAttribute(destPage, "flipped", imgFlip ? "1" : "0");
                    // storeid is the page counter shared with ConvertEdoc, and id repeats it.
                    AddAttribute(destPage, "storeid", XmlConvert.ToString(storeid));
                    AddAttribute(destPage, "id", XmlConvert.ToString(storeid));
                    AddAttribute(destPage, pageNode.Attributes, "language", "language", "");

                    // Text, location and annotations go only on the first sub-page. Example: a
                    // five-page image produces five pg elements, but only the first carries the
                    // source text and annotations.
                    if (subpage == startPage)
                    {
                        // Add text, etc to the first page
                        XmlNode srcTextNode = tableManager.SelectSingleNode(pageNode, "child::LF:textpart");
                        if (srcTextNode != null)
                        {
                            // With OCR on, the source textpart is ignored with a warning. Because
                            // the locationpart is read inside the else branch, it is skipped too;
                            // OCR output fills both attributes later.
                            if (enableOCRFinal)
                            {
                                IssueWarning(srcTextNode, Properties.Resources.ERR_IMPENG_TEXT_OVERWRITTEN, null);
                            }
                            else
                            {
                                string srcTextPath = ConvertRefFiles(srcTextNode, basePath);

                                if (!string.IsNullOrEmpty(srcTextPath))
                                {
                                    XmlAttribute encodeAttr = srcTextNode.Attributes["encoding"];
                                    string encodeName = null;
                                    if (encodeAttr != null)
                                    {
                                        encodeName = encodeAttr.Value;
                                    }
                                    try
                                    {
                                        // Null is passed as the encoding when no name is given.
                                        // Encoding.GetEncoding throws on an unknown name, and the
                                        // catch below handles that.
                                        System.Text.Encoding srcEncod = null;
                                        if (!string.IsNullOrEmpty(encodeName))
                                        {
                                            srcEncod = System.Text.Encoding.GetEncoding(encodeName);
                                        }
                                        string srcTextPathOutput = GetTempFile();
                                        DSUtil.ConvertToUnicodeEncoding(srcTextPath, srcTextPathOutput, srcEncod);
                                        AddAttribute(destPage, "ds_external_text", srcTextPathOutput);
                                    }
                                    catch (Exception ex)
                                    {
                                        IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_CONVERT_ENCODING, ex);
                                        // This continue runs before the append and the storeid
                                        // increment. A text conversion failure therefore drops the
                                        // whole pg, including its annotations and image, and the
                                        // next pg reuses the same storeid.
                                        continue;
                                    }
                                }

                                // Put location information.
                                XmlNode srcLocationNode = tableManager.SelectSingleNode(pageNode, "child::LF:locationpart");
                                // The locationpart is copied by reference only when a textpart
                                // exists and OCR is off, because this lookup sits inside that
                                // branch.
                                if (srcLocationNode != null)
                                {
                                    string locationFile = ConvertRefFiles(srcLocationNode, basePath);
                                    if (!string.IsNullOrEmpty(locationFile))
                                    {
                                        AddAttribute(destPage, "ds_external_location", locationFile);
                                    }
                                }
                            }
                        }
                        // Annotations get the document's creation time passed down from
                        // RecursiveConvertFolder, and their ids restart at 1 for each page.
                        ConvertAnnotations(pageNode, destPage, creationTime, basePath);
                    }

                    // From here on the pg is already appended and numbered. The continues below
                    // leave the page in place with the attributes set so far, only without its
                    // image, text or location.
                    destPages.AppendChild(destPage);
                    ++storeid;

                    if (!string.IsNullOrEmpty(converAllPath))
                    {
                        // Each sub-page is converted to its own temporary file by page index, so a
                        // five-page source gives five separate image files.
                        string converSubPath = GetTempFile();

                        try
                        {
                            DSUtil.ConvertToServerCompatible(converAllPath, subpage, converSubPath);
                        }
                        catch (Exception ex)
                        {
                            IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_CONVERT_IMG, ex);
                            continue;
                        }

                        AddAttribute(destPage, "ds_external_image", converSubPath);

                        if (enableOCRFinal)
                        {
                            // Checked for each sub-page. With no engine available, the page keeps
                            // its image and gets no OCR text.
                            if (!OcrEngine.IsOcrEngineAvailable())
                            {
                                IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_NO_OCR, null);
                                continue;
                            }
                            // Run the OCR engine
                            string locationFile;
                            string ocrInTextFile;
                            try
                            {
                                // A new engine is loaded from ocrUtility for each sub-page and
                                // disposed by the using block, and a non-empty ocrlanguage
                                // overrides its Language. Run returns a location file and a text
                                // file, and the steps below take them over.
                                using (OcrEngine ocrEngine = ocrUtility.LoadOcrEngine())
                                {
                                    if (!string.IsNullOrEmpty(lang))
                                    {
                                        ocrEngine.Language = lang;
                                    }
                                    ocrEngine.Run(converSubPath, out locationFile, out ocrInTextFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                IssueWarning(srcImageNode, Properties.Resources.ERR_IMGENG_OCR_IMAGE, ex);
                                continue;
                            }

                            string ocrOutTextFile;
                            try
                            {
                                ocrOutTextFile = GetTempFile();
                                // The OCR text is re-encoded into a new temp file. The finally
                                // deletes the engine's own text file whether or not conversion
                                // succeeded.
                                DSUtil.ConvertToUnicodeEncoding(ocrInTextFile, ocrOutTextFile, null);
                                AddAttribute(destPage, "ds_external_text", ocrOutTextFile);
                            }
                            catch (Exception ex)
                            {
                                IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_CONVERT_ENCODING, ex);
                                continue;
                            }
                            finally
                            {
                                DSUtil.SafeDeleteFile(ocrInTextFile);
                            }

                            try
                            {
                                // The location file is copied to a temp file, and the finally
                                // deletes the engine's original, so the pg only references temp
                                // copies.
                                string ctFile = GetTempFile();
                                File.Copy(locationFile, ctFile, false);
                                AddAttribute(destPage, "ds_external_location", ctFile);
                            }
                            catch (Exception ex)
                            {
                                IssueWarning(srcImageNode, Properties.Resources.ERR_IMPENG_READING_LOC, ex);
                                continue;
                            }
                            finally
                            {
                                DSUtil.SafeDeleteFile(locationFile);
                            }
                        }
                    }
                }
            }
            // pages is appended even if every pg was dropped, which leaves it empty.
            destParent.AppendChild(destPages);
        }

        /// <summary>
        /// Convert page annotation.
        /// </summary>
        /// <param name="srcCurrent">The source node.</param>
        /// <param name="destParent">The destination parent node.</param>
        /// <param name="creationTime">The creation time.</param>
        /// <param name="basePath">The base path.</param>
        private void ConvertAnnotations(XmlNode srcCurrent, XmlNode destParent, string creationTime, string basePath)
        {
            // When the page has no annotations child, nothing is written for annotations.
            XmlNode srcAnnotations = tableManager.SelectSingleNode(srcCurrent, "child::LF:annotations");
            if (srcAnnotations == null)
            {
                return;
            }

            XmlElement destAnnotations = CreateElement("annotations");
            // ChildNodes takes every child node rather than an LF-qualified selection, so the
            // switch matches on local name alone. A child whose name matches no case is still
            // appended, with only the common attributes and no type.
            XmlNodeList srcAnnotationList = srcAnnotations.ChildNodes;
            // id restarts at 1 on each page and advances before the switch, so a dropped
            // annotation still uses up its number. Example: three annotations where the second
            // lacks line_style give ids 1 and 3.
            int id = 1;
            foreach (XmlNode srcA in srcAnnotationList)
            {
                XmlElement destA = CreateElement("ann");
                AddAttribute(destA, "annid", XmlConvert.ToString(id));
                AddAttribute(destA, "id", XmlConvert.ToString(id));
                ++id;
                AddAttribute(destA, "created", creationTime);
                AddAttribute(destA, "modified", creationTime);
                AddAttribute(destA, srcA.Attributes, "comment", "comment", "");
                AddAttribute(destA, srcA.Attributes, "protected", "protect", false);
                AddAttribute(destA, srcA.Attributes, "private", "private", false);
                AddAttribute(destA, "accesstype", "0");
                // Annotations record the creator SID value as creator, while entries carry a
                // creator name and a separate creatorsid.
                AddAttribute(destA, "creator", tableManager.GetCreatorSid().Value);

                switch (srcA.LocalName)
                {
                    case "highlight_annotation":
                    case "redaction_annotation":
                    case "strikeout_annotation":
                    case "underline_annotation":
                        {
                            // Each of the four case labels matches exactly one of these tests, so
                            // exactly one type attribute is written.
                            if (srcA.LocalName == "highlight_annotation")
                            {
                                AddAttribute(destA, "type", "highlight");
                            }
                            else if (srcA.LocalName == "redaction_annotation")
                            {
                                AddAttribute(destA, "type", "redaction");
                            }
                            if (srcA.LocalName == "strikeout_annotation")
                            {
                                AddAttribute(destA, "type", "strikeout");
                            }
                            if (srcA.LocalName == "underline_annotation")
                            {
                                AddAttribute(destA, "type", "underline");
                            }

                            AddAttribute(destA, srcA.Attributes, "color", "color1", "0");
                            // Positions left out by the source are given -1 for the start and 0
                            // for the end.
                            AddAttribute(destA, srcA.Attributes, "start_position", "pos1", "-1");
                            AddAttribute(destA, srcA.Attributes, "end_position", "pos2", "0");
                            XmlAttribute dirAttr = srcA.Attributes["direction"];
                            // A missing or empty direction writes the literal 0; otherwise the
                            // DirectionFromString value is written as an integer.
                            if (dirAttr == null || string.IsNullOrEmpty(dirAttr.Value))
                            {
                                AddAttribute(destA, "direction", "0");
                            }
                            else
                            {
                                AddAttribute(destA, "direction", XmlConvert.ToString((int)DirectionFromString(dirAttr.Value)));
                            }

                            // rects are copied inline here in the order x1, y1, x2, y2; the
                            // separate ConvertLfRects writes the same four attributes in the order
                            // x1, x2, y1, y2.
                            XmlNode rectsNode = tableManager.SelectSingleNode(srcA, "child::LF:rects");
                            if (rectsNode != null)
                            {
                                XmlElement rectsElement = CreateElement("rects");
                                XmlNodeList rectList = tableManager.SelectNodes(rectsNode, "child::LF:rect");
                                foreach (XmlNode rect in rectList)
                                {
                                    XmlElement rectEle = CreateElement("rect");
                                    AddAttribute(rectEle, rect.Attributes, "x1", "x1", "0");
                                    AddAttribute(rectEle, rect.Attributes, "y1", "y1", "0");
                                    AddAttribute(rectEle, rect.Attributes, "x2", "x2", "0");
                                    AddAttribute(rectEle, rect.Attributes, "y2", "y2", "0");
                                    rectsElement.AppendChild(rectEle);
                                }
                                destA.AppendChild(rectsElement);
                            }
                        }
                        break;

                    case "stickynote_annotation":
                        {
                            AddAttribute(destA, "type", "note");
                            AddAttribute(destA, srcA.Attributes, "color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "x_position", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "y_position", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "keep_history", "keephist", false);
                            // The text child is always created, and it stays empty when the source
                            // has none, so every note carries a text element.
                            XmlNode textNode = tableManager.SelectSingleNode(srcA, "child::LF:text");
                            XmlElement textElement = CreateElement("text");
                            if (textNode != null)
                            {
                                textElement.InnerText = textNode.InnerText;
                            }

                            destA.AppendChild(textElement);
                            break;
                        }
                    case "attachment_annotation":
                        {
                            AddAttribute(destA, "type", "attachment");
                            AddAttribute(destA, srcA.Attributes, "filename", "attach_filename", "");
                            AddAttribute(destA, srcA.Attributes, "mimetype", "attach_mimetype", "");
                            AddAttribute(destA, srcA.Attributes, "x_position", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "y_position", "pos2", "0");

                            XmlNode attachFileNode = tableManager.SelectSingleNode(srcA, "child::LF:attach_file");
                            if (attachFileNode == null)
                            {
                                // An attachment without attach_file is dropped entirely, since
                                // this continue skips the append at the end of the loop. If
                                // attach_file is present but does not resolve, the annotation is
                                // kept without attach_storeid and no estoreid is used.
                                continue;
                            }
                            else
                            {
                                string pathName = ConvertRefFiles(attachFileNode, basePath);
                                if (!string.IsNullOrEmpty(pathName))
                                {
                                    AddAttribute(destA, "attach_storeid", XmlConvert.ToString(estoreid));
                                    AddAttribute(destA, "ds_external", pathName);
                                    ++estoreid;
                                }
                            }
                            XmlNode iconFileNode = tableManager.SelectSingleNode(srcA, "child::LF:icon_file");
                            if (iconFileNode != null)
                            {
                                // The icon is hex-encoded from offset 0, or written as 0x when its
                                // file does not resolve.
                                string iconData = ConvertImageData(0, iconFileNode);
                                AddAttribute(destA, "icon", iconData);
                            }

                            break;
                        }
                    case "textbox_annotation":
                        {
                            AddAttribute(destA, "type", "textbox");
                            AddAttribute(destA, srcA.Attributes, "left", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "top", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "right", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "bottom", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "fill_color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "line_color", "color2", "0");
                            AddAttribute(destA, srcA.Attributes, "text_size", "textsize", "10");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");

                            XmlAttribute styleAttr = srcA.Attributes["line_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                // A continue inside a switch section continues the enclosing
                                // foreach. So a textbox without line_style is not appended, and
                                // everything already written to destA is discarded. Every continue
                                // in this switch behaves the same way.
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style1", XmlConvert.ToString((int)LineStyleFromString(styleAttr.Value)));
                            }
                            AddAttribute(destA, srcA.Attributes, "line_thickness", "thickness", "1");
                            XmlAttribute dirAttr = srcA.Attributes["direction"];
                            if (dirAttr == null || string.IsNullOrEmpty(dirAttr.Value))
                            {
                                AddAttribute(destA, "direction", XmlConvert.ToString(0));
                            }
                            else
                            {
                                AddAttribute(destA, "direction", XmlConvert.ToString((int)DirectionFromString(dirAttr.Value)));
                            }

                            XmlNode textNode = tableManager.SelectSingleNode(srcA, "child::LF:text");
                            XmlElement textElement = CreateElement("text");
                            if (textNode != null)
                            {
                                textElement.InnerText = textNode.InnerText;
                            }

                            destA.AppendChild(textElement);
                            break;
                        }
                    case "bitmap_annotation":
                        {
                            AddAttribute(destA, "type", "bitmap");
                            AddAttribute(destA, srcA.Attributes, "left", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "top", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "right", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "bottom", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");
                            AddAttribute(destA, srcA.Attributes, "angle", "rotation", "0");
                            // Bitmaps have no required style attribute; a file that does not
                            // resolve gives data 0x.
                            string data = ConvertImageData(0, srcA);
                            AddAttribute(destA, "data", data);
                            break;
                        }
                    case "line_annotation":
                        {
                            AddAttribute(destA, "type", "line");
                            AddAttribute(destA, srcA.Attributes, "start_x_position", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "start_y_position", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "end_x_position", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "end_y_position", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "line_color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "fill_color", "color2", "0");
                            AddAttribute(destA, srcA.Attributes, "line_thickness", "thickness", "1");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");

                            // Lines need start_style, end_style and line_style, checked in that
                            // order. The first one missing drops the annotation.
                            XmlAttribute styleAttr = srcA.Attributes["start_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style1", XmlConvert.ToString((int)EndStyleFromString(styleAttr.Value)));
                            }
                            styleAttr = srcA.Attributes["end_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style2", XmlConvert.ToString((int)EndStyleFromString(styleAttr.Value)));
                            }
                            styleAttr = srcA.Attributes["line_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style3", XmlConvert.ToString((int)LineStyleFromString(styleAttr.Value)));
                            }

                            break;
                        }
                    case "rectangle_annotation":
                        {
                            AddAttribute(destA, "type", "rectangle");
                            AddAttribute(destA, srcA.Attributes, "left", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "top", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "right", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "bottom", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "fill_color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "line_color", "color2", "0");
                            AddAttribute(destA, srcA.Attributes, "line_thickness", "thickness", "1");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");

                            // Rectangles are kept only when both line_style and rectangle_style
                            // are present and non-empty.
                            XmlAttribute styleAttr = srcA.Attributes["line_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style1", XmlConvert.ToString((int)LineStyleFromString(styleAttr.Value)));
                            }

                            XmlAttribute rectanStyleAttr = srcA.Attributes["rectangle_style"];
                            if (rectanStyleAttr == null || string.IsNullOrEmpty(rectanStyleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style2", XmlConvert.ToString((int)RectangleStyleFromString(rectanStyleAttr.Value)));
                            }
                            break;
                        }
                    case "polyline_annotation":
                        {
                            AddAttribute(destA, "type", "polyline");
                            AddAttribute(destA, srcA.Attributes, "color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "thickness", "thickness", "1");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");

                            // Polylines read their style from style, not line_style, and are kept
                            // only when it is present. Points are copied only for polylines that
                            // are kept.
                            XmlAttribute styleAttr = srcA.Attributes["style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style1", XmlConvert.ToString((int)LineStyleFromString(styleAttr.Value)));
                            }

                            ConvertLfPoints(srcA, destA);
                            break;
                        }
                    case "freehand_annotation":
                        {
                            AddAttribute(destA, "type", "freehand");
                            AddAttribute(destA, srcA.Attributes, "color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "thickness", "thickness", "1");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");
                            // Freehand annotations have no required style attribute, and their
                            // points are copied whenever a points child exists.
                            ConvertLfPoints(srcA, destA);
                            break;
                        }
                    case "callout_annotation":
                        {
                            AddAttribute(destA, "type", "callout");
                            AddAttribute(destA, srcA.Attributes, "left", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "top", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "right", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "bottom", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "focus_x_position", "pos5", "0");
                            AddAttribute(destA, srcA.Attributes, "focus_y_position", "pos6", "0");
                            AddAttribute(destA, srcA.Attributes, "fill_color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "line_color", "color2", "0");
                            AddAttribute(destA, srcA.Attributes, "text_size", "textsize", "10");
                            AddAttribute(destA, srcA.Attributes, "line_thickness", "thickness", "1");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");

                            // Callouts need line_style and end_style, while direction is optional
                            // and defaults to the literal 0.
                            XmlAttribute styleAttr = srcA.Attributes["line_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style1", XmlConvert.ToString((int)LineStyleFromString(styleAttr.Value)));
                            }
                            styleAttr = srcA.Attributes["end_style"];
                            if (styleAttr == null || string.IsNullOrEmpty(styleAttr.Value))
                            {
                                continue;
                            }
                            else
                            {
                                AddAttribute(destA, "style2", XmlConvert.ToString((int)EndStyleFromString(styleAttr.Value)));
                            }

                            XmlAttribute dirAttr = srcA.Attributes["direction"];
                            if (dirAttr == null || string.IsNullOrEmpty(dirAttr.Value))
                            {
                                AddAttribute(destA, "direction", XmlConvert.ToString(0));
                            }
                            else
                            {
                                AddAttribute(destA, "direction", XmlConvert.ToString((int)DirectionFromString(dirAttr.Value)));
                            }

                            XmlNode textNode = tableManager.SelectSingleNode(srcA, "child::LF:text");
                            XmlElement textElement = CreateElement("text");
                            if (textNode != null)
                            {
                                textElement.InnerText = textNode.InnerText;
                            }

                            destA.AppendChild(textElement);
                            break;
                        }
                    case "stamp_annotation":
                        {
                            AddAttribute(destA, "type", "stamp");
                            AddAttribute(destA, srcA.Attributes, "left", "pos1", "0");
                            AddAttribute(destA, srcA.Attributes, "top", "pos2", "0");
                            AddAttribute(destA, srcA.Attributes, "right", "pos3", "0");
                            AddAttribute(destA, srcA.Attributes, "bottom", "pos4", "0");
                            AddAttribute(destA, srcA.Attributes, "color", "color1", "0");
                            AddAttribute(destA, srcA.Attributes, "opacity", "opacity", "100");
                            AddAttribute(destA, srcA.Attributes, "angle", "rotation", "0");
                            // A stamp either carries its own image or names a stored stamp.
                            // Without stamp_name, its file is hex-encoded starting at offset 14
                            // instead of 0. With a name, an existing stamp id is looked up, or one
                            // is inserted. An id of zero or less after both steps drops the
                            // annotation with a warning.
                            XmlAttribute stampAttr = srcA.Attributes["stamp_name"];
                            try
                            {
                                if (stampAttr == null || string.IsNullOrEmpty(stampAttr.Value))
                                {
                                    string data = ConvertImageData(14, srcA);
                                    AddAttribute(destA, "data", data);
                                }
                                else
                                {
                                    int stampId = tableManager.ContainsStamp(stampAttr.Value);
                                    if (stampId <= 0)
                                    {
                                        stampId = tableManager.InsertStamp(stampAttr.Value);
                                    }
                                    if (stampId <= 0)
                                    {
                                        IssueWarning(srcA, Properties.Resources.ERR_IMPENG_MISSING_STAMP, null);
                                        continue;
                                    }
                                    else
                                    {
                                        AddAttribute(destA, "stampid", XmlConvert.ToString(stampId));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from encoding or from the stamp lookup drops the
                                // annotation.
                                IssueWarning(srcA, Properties.Resources.ERR_IMPENG_APPLY_STAMP, ex);
                                continue;
                            }

                            break;
                        }
                }
                //add annotation to xml list
                destAnnotations.AppendChild(destA);
            }
            //add annotation list
            destParent.AppendChild(destAnnotations);
        }

        /// <summary>
        /// Convert text annotation.
        /// </summary>
        /// <param name="srcCurrent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertSelneDor(XmlNode srcCurrent, XmlNode destParent)
        {
            // Copies the inner text of the LF text child into a new text element. Without that
            // child, nothing is appended.
            XmlNode srcText = tableManager.SelectSingleNode(srcCurrent, "child::LF:text");
            if (srcText == null)
            {
                return;
            }

            XmlElement destText = CreateElement("text");
            destText.InnerText = srcText.InnerText;
            destParent.AppendChild(destText);
        }

        /// <summary>
        /// Convert LF points.
        /// </summary>
        /// <param name="srcCurrent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertLfPoints(XmlNode srcCurrent, XmlNode destParent)
        {
            // points is appended only when the source has a points child. Each point copies x and
            // y, with 0 passed as the default.
            XmlNode srcPoints = tableManager.SelectSingleNode(srcCurrent, "child::LF:points");
            if (srcPoints == null)
            {
                return;
            }
            XmlElement destPoints = CreateElement("points");
            XmlNodeList pointList = tableManager.SelectNodes(srcPoints, "child::LF:point");
            foreach (XmlNode srcPoint in pointList)
            {
                XmlElement destPoint = CreateElement("point");
                AddAttribute(destPoint, srcPoint.Attributes, "x", "x", "0");
                AddAttribute(destPoint, srcPoint.Attributes, "y", "y", "0");
                destPoints.AppendChild(destPoint);
            }
            destParent.AppendChild(destPoints);
        }

        /// <summary>
        /// Convert entry tags.
        /// </summary>
        /// <param name="srcParent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertEntryTags(XmlNode srcParent, XmlNode destParent)
        {
            // Callers pass the result of SelectSingleNode, so null means the metadata has no
            // entrytags and nothing is written. Otherwise entrytags is appended even if every tag
            // is skipped.
            if (srcParent == null)
            {
                return;
            }
            XmlElement destTag = CreateElement("entrytags");
            XmlNodeList srcTags = tableManager.SelectNodes(srcParent, "child::LF:entrytag");
            foreach (XmlNode tag in srcTags)
            {
                XmlAttribute nameAttr = tag.Attributes["name"];
                if (nameAttr != null)
                {
                    if (!string.IsNullOrEmpty(nameAttr.Value))
                    {
                        int tagId = 0;
                        try
                        {
                            // A positive id from ContainsTag means the tag exists; zero or less
                            // leads to InsertTag. A value still at or below zero after the insert
                            // is a failure. A tag that resolves must also pass IsTagAuthorized, or
                            // it is skipped with a warning.
                            tagId = tableManager.ContainsTag(nameAttr.Value);
                            if (tagId <= 0)
                            {
                                tagId = tableManager.InsertTag(nameAttr.Value);
                            }

                            if (tagId <= 0)
                            {
                                IssueWarning(tag, Properties.Resources.ERR_IMPENG_MISSING_TAG, null);
                                continue;
                            }
                            if (!tableManager.IsTagAuthorized(tagId))
                            {
                                IssueWarning(tag, Properties.Resources.ERR_IMPENG_UNAUTH_TAG, null);
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            IssueWarning(tag, Properties.Resources.ERR_IMPENG_ASSIGN_TAG, ex);
                            continue;
                        }

                        // Each kept tag becomes a ta element with the numeric tag id and the
                        // description written as et_descrip.
                        XmlElement tagEle = CreateElement("ta");
                        AddAttribute(tagEle, "id", XmlConvert.ToString(tagId));
                        AddAttribute(tagEle, tag.Attributes, "description", "et_descrip", "");
                        destTag.AppendChild(tagEle);
                    }
                }
            }
            destParent.AppendChild(destTag);
        }

        /// <summary>
        /// Convert entry field value.
        /// </summary>
        /// <param name="srcParent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertEntryFieldValues(XmlNode srcParent, XmlNode destParent)
        {
            if (srcParent == null)
            {
                return;
            }
            XmlElement destFieldValues = CreateElement("propvals");
            XmlNodeList fieldValues = tableManager.SelectNodes(srcParent, "child::LF:field_value");
            foreach (XmlNode fieldValue in fieldValues)
            {
                XmlAttribute nameAttr = fieldValue.Attributes["name"];

                if (nameAttr != null)
                {
                    if (!string.IsNullOrEmpty(nameAttr.Value))
                    {
                        string fieldName = nameAttr.Value;
                        try
                        {
                            // Fields are matched by name. ContainsField is a yes/no check;
                            // InsertField returns the name to use, which replaces the source name,
                            // and an empty result is a failure.
                            if (!tableManager.ContainsField(fieldName))
                            {
                                fieldName = tableManager.InsertField(fieldName);
                            }
                            if (string.IsNullOrEmpty(fieldName))
                            {
                                IssueWarning(fieldValue, Properties.Resources.ERR_IMPENG_MISSING_FIELD, null);
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            IssueWarning(fieldValue, Properties.Resources.ERR_IMPENG_ASSIGN_FIELD, ex);
                            continue;
                        }

                        if (!string.IsNullOrEmpty(fieldName))
                        {
                            XmlElement fieldEle = CreateElement("pv");
                            AddAttribute(fieldEle, "name", fieldName);
                            AddAttribute(fieldEle, fieldValue.Attributes, "position", "pos", "0");
                            // rownumber is copied only when the source has it, whereas position is
                            // always written, with 0 as the default. The field value itself
                            // becomes the element's inner text.
                            AddAttributeIfExisting(fieldEle, fieldValue.Attributes, "rownumber", "rownum");
                            fieldEle.InnerText = fieldValue.InnerText;
                            destFieldValues.AppendChild(fieldEle);
                        }
                    }
                }
            }
            destParent.AppendChild(destFieldValues);
        }

        /// <summary>
        /// Convert entry links.
        /// </summary>
        /// <param name="srcParent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertEntryLinks(XmlNode srcParent, XmlNode destParent)
        {
            if (srcParent == null)
            {
                return;
            }
            XmlElement destEntryLinks = CreateElement("entrylinks");
            XmlNodeList srcEntryLinks = tableManager.SelectNodes(srcParent, "child::LF:entrylink");
            foreach (XmlNode entryLink in srcEntryLinks)
            {
                // A link needs link_relationship, link_reverse_relationship and target; if any is
                // missing or empty, the link is skipped without a warning.
                XmlAttribute relationAttr = entryLink.Attributes["link_relationship"];
                if (relationAttr == null || string.IsNullOrEmpty(relationAttr.Value))
                {
                    continue;
                }
                XmlAttribute reverseRelationAttr = entryLink.Attributes["link_reverse_relationship"];
                if (reverseRelationAttr == null || string.IsNullOrEmpty(reverseRelationAttr.Value))
                {
                    continue;
                }
                XmlAttribute targetAttr = entryLink.Attributes["target"];
                if (targetAttr == null || string.IsNullOrEmpty(targetAttr.Value))
                {
                    continue;
                }
                // target is resolved through entryMapping, which holds every id in the source. A
                // link can therefore point to an entry converted later or in another folder. An
                // unknown target is reported and skipped.
                if (!entryMapping.ContainsKey(targetAttr.Value))
                {
                    IssueWarning(entryLink, Properties.Resources.ERR_IMPENG_RELATION_NO_TARGET, null);
                    continue;
                }

                string relation = relationAttr.Value;
                string reverse = reverseRelationAttr.Value;
                int linkId = 0;
                try
                {
                    // A link type is the pair of relation and reverse names. It is looked up and
                    // inserted when missing, with the same positive-id rule as tags.
                    linkId = tableManager.ContainsLinkType(relation, reverse);
                    if (linkId <= 0)
                    {
                        linkId = tableManager.InsertLinkType(relation, reverse);
                    }
                    if (linkId <= 0)
                    {
                        IssueWarning(entryLink, Properties.Resources.ERR_IMPENG_MISSING_RELATIONSHIP, null);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    IssueWarning(entryLink, Properties.Resources.ERR_IMPENG_RELATIONSHIP, ex);
                    continue;
                }

                XmlElement linkEle = CreateElement("el");
                AddAttribute(linkEle, "id", XmlConvert.ToString(linkId));
                // The target written is the GUID assigned in Load, the same one
                // RecursiveConvertFolder gives the entry that carries that id.
                AddAttribute(linkEle, "target", XmlConvert.ToString(entryMapping[targetAttr.Value]));
                AddAttribute(linkEle, entryLink.Attributes, "notes", "notes", "");
                destEntryLinks.AppendChild(linkEle);
            }
            destParent.AppendChild(destEntryLinks);
        }

        /// <summary>
        /// Convert page rects.
        /// </summary>
        /// <param name="srcCurrent">The source node.</param>
        /// <param name="destParent">The destination node.</param>
        private void ConvertLfRects(XmlNode srcCurrent, XmlNode destParent)
        {
            // Copies rects/rect children into a rects element, only when the source has a rects
            // child.
            XmlNode srcRects = tableManager.SelectSingleNode(srcCurrent, "child::LF:rects");
            if (srcRects == null)
            {
                return;
            }
            XmlElement destRects = CreateElement("rects");
            XmlNodeList rectList = tableManager.SelectNodes(srcRects, "child::LF:rect");
            foreach (XmlNode rect in rectList)
            {
                XmlElement rectEle = CreateElement("rect");
                AddAttribute(rectEle, rect.Attributes, "x1", "x1", "0");
                AddAttribute(rectEle, rect.Attributes, "x2", "x2", "0");
                AddAttribute(rectEle, rect.Attributes, "y1", "y1", "0");
                AddAttribute(rectEle, rect.Attributes, "y2", "y2", "0");
                destRects.AppendChild(rectEle);
            }
            destParent.AppendChild(destRects);
        }

        /// <summary>
        /// Convert image data.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="node">The node.</param>
        /// <returns>The image data.</returns>
        private string ConvertImageData(int offset, XmlNode node)
        {
            string data;
            // ConvertRefFiles resolves the node's file reference with no base path. An unresolved
            // reference yields the literal 0x instead of encoded data. offset goes straight to
            // DSUtil.HexEncodeFile: 0 for bitmaps and icons, 14 for stamp images.
            string file = ConvertRefFiles(node, null);
            if (string.IsNullOrEmpty(file))
            {
                data = "0x";
            }
            else
            {
                data = DSUtil.HexEncodeFile(offset, file);
            }
            return data;
        }
        #endregion
        /// <summary>
        /// Converts the children of srcCurrent in three passes: folders first, then documents, then
        /// shortcuts. Output at each level is grouped by kind, whatever the source order. Folders
        /// recurse through childentries. An entry without a non-empty name is skipped without a
        /// warning; for a folder, everything inside it is skipped too.
        /// </summary>
        private void RecursiveConvertFolder(XmlNode srcCurrent, XmlNode destParent)
        {
            // Go through each folder.
            XmlNodeList folders = tableManager.SelectNodes(srcCurrent, "child::LF:folder");
            foreach (XmlNode folder in folders)
            {
                XmlAttribute folderName = folder.Attributes["name"];
                if (folderName == null || String.IsNullOrEmpty(folderName.Value))
                {
                    continue;
                }

                String name = folderName.Value;
                // The GUID comes from entryMapping when the folder's id is known, so links and
                // shortcuts elsewhere match it. A folder without an id gets a fresh GUID that
                // nothing else refers to.
                Guid id = Guid.NewGuid();

                if (folder.Attributes["id"] != null && entryMapping.ContainsKey(folder.Attributes["id"].Value))
                {
                    id = entryMapping[folder.Attributes["id"].Value];
                }

                XmlElement destFolder = CreateElement("folder");
                AddAttribute(destFolder, "name", name);
                AddEntryAttribute(destFolder, folder.Attributes, id);
                AddEntryCreationAttributes(destFolder);

                // Go through folder metadata.
                XmlNode srcMetadata = tableManager.SelectSingleNode(folder, "child::LF:metadata");
                // Metadata is converted in the order tags, links, field values, and the output
                // children appear in that order.
                if(srcMetadata != null)
                {
                    XmlNode srcEntryTags = tableManager.SelectSingleNode(srcMetadata, "child::LF:entrytags");
                    ConvertEntryTags(srcEntryTags, destFolder);

                    XmlNode srcEntryLinks = tableManager.SelectSingleNode(srcMetadata, "child::LF:entrylinks");
                    ConvertEntryLinks(srcEntryLinks, destFolder);

                    XmlNode scrFieldValues = tableManager.SelectSingleNode(srcMetadata, "child::LF:field_values");
                    ConvertEntryFieldValues(scrFieldValues, destFolder);
                }

                // Recursives go through folder.
                XmlNode srcChildEntries = tableManager.SelectSingleNode(folder, "child::LF:childentries");
                if (srcChildEntries != null)
                {
                    XmlElement destChildEntries = CreateElement("childentries");
                    // Child entries are converted into destChildEntries before the folder is
                    // appended to its parent, so each subtree is complete when it is attached.
                    RecursiveConvertFolder(srcChildEntries, destChildEntries);
                    destFolder.AppendChild(destChildEntries);
                }

                destParent.AppendChild(destFolder);
            }

            // Go through each document.
            XmlNodeList documents = tableManager.SelectNodes(srcCurrent, "child::LF:document");
            foreach (XmlNode document in documents)
            {
                XmlAttribute docName = document.Attributes["name"];
                if (docName == null || String.IsNullOrEmpty(docName.Value))
                {
                    continue;
                }
                Guid id = Guid.NewGuid();
                if (document.Attributes["id"] != null && entryMapping.ContainsKey(document.Attributes["id"].Value))
                {
                    id = entryMapping[document.Attributes["id"].Value];
                }

                // Setup destination document.
                String name = docName.Value;

                XmlElement destDocument = CreateElement("doc");
                AddAttribute(destDocument, "name", name);
                AddEntryAttribute(destDocument, document.Attributes, id);
                // The time returned here becomes the created and modified value of every
                // annotation in this document.
                string modiTime = AddEntryCreationAttributes(destDocument);

                // Convert ocr setting.
                ocrUtility.Load(tableManager.SelectSingleNode(document, "child::LF:ocrsettings"), OcrEngineSettingLevel.Document);

                // Go through document metadata.
                XmlNode srcMetadata = tableManager.SelectSingleNode(document, "child::LF:metadata");
                // The document OCR settings were loaded just above, before any pages, so page
                // conversion sees default, then document, then page settings.
                if (srcMetadata != null)
                {
                    XmlNode srcEntryTags = tableManager.SelectSingleNode(srcMetadata, "child::LF:entrytags");
                    ConvertEntryTags(srcEntryTags, destDocument);

                    XmlNode srcEntryLinks = tableManager.SelectSingleNode(srcMetadata, "child::LF:entrylinks");
                    ConvertEntryLinks(srcEntryLinks, destDocument);

                    XmlNode scrFieldValues = tableManager.SelectSingleNode(srcMetadata, "child::LF:field_values");
                    ConvertEntryFieldValues(scrFieldValues, destDocument);
                }

                // Go through electronic documents.
                bool hasEdoc = ConvertEdoc(document, destDocument);

                // Go through alt electronic documents.
                ConvertAltEdocs(document, destDocument);

                // Go through pages.
                if (!hasEdoc)
                {
                    // Source pages are converted only when ConvertEdoc returned false; alternates
                    // are converted either way.
                    ConvertPages(document, destDocument, modiTime);
                }

                destParent.AppendChild(destDocument);
            }

            // Go through each shortcut.
            XmlNodeList shortcuts = tableManager.SelectNodes(srcCurrent, "child::LF:shortcut");
            foreach (XmlNode shortcut in shortcuts)
            {
                // Setup destination document.
                XmlAttribute scName = shortcut.Attributes["name"];
                if (scName == null || String.IsNullOrEmpty(scName.Value))
                {
                    continue;
                }
                String name = scName.Value;

                // Find the target.
                XmlAttribute linkTo = shortcut.Attributes["linkto"];
                // A shortcut needs linkto to name an id in entryMapping; otherwise it is reported
                // and skipped. Shortcuts have no metadata, edoc or pages.
                if (linkTo == null || String.IsNullOrEmpty(linkTo.Value) || !entryMapping.ContainsKey(linkTo.Value))
                {
                    IssueWarning(shortcut, Properties.Resources.ERR_IMPENG_SHORTCUT, null);
                    continue;
                }

                XmlElement destShortcut = CreateElement("shortcut");
                AddAttribute(destShortcut, "name", name);
                // The GUID is reused from entryMapping when the shortcut has a mapped id, so
                // anything in the source that refers to that id resolves to this shortcut.
                Guid id = Guid.NewGuid();
                if (shortcut.Attributes["id"] != null && entryMapping.ContainsKey(shortcut.Attributes["id"].Value))
                {
                    id = entryMapping[shortcut.Attributes["id"].Value];
                }
                AddEntryAttribute(destShortcut, shortcut.Attributes, id);
                AddEntryCreationAttributes(destShortcut);
                // linkto is written as the target's GUID from entryMapping, so it matches the id
                // attribute written for that entry.
                AddAttribute(destShortcut, "linkto", XmlConvert.ToString(entryMapping[linkTo.Value]));

                destParent.AppendChild(destShortcut);
            }
        }
    }
}
