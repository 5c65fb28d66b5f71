using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Collections;
using Obnevio.Project.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Interop.BPINTERFACES10Lib;
using Obnevio.Serialization;
using Image = System.Drawing.Image;

#pragma warning disable 618, 3021

namespace Obnevio.QuickFields.Processes.Runtime
{
    // Fixed Annotation Process
    /// <summary>
    /// The Fixed Annotation process adds an annotation to the current page or document.
    /// </summary>
    [Guid("CA8C1B44-202E-45C3-A699-65BA6329B20E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("FixedAnnotation10.BPProcessEx.1")]
    [ComVisible(true)]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class FixedAnnotation : AnnotationProcessBase, IBPProcessEx
    {
        // the annotation's settings, read by LoadProperties
        BPAnnotationTypeEx annotationType;
        Color color;
        string text;
        int fontSize;
        int textboxOpacity;
        int textboxLineThickness;
        int textboxLineStyle;
        Color textboxLineColor;
        int stampId;
        string stampName;
        BPRotation rotation;
        CustomStampInfo customStampInfo;
        AnnotationProtection protection;
        bool isCustomStamp;

        /// <summary>
        /// Constructor
        /// </summary>
        public FixedAnnotation() : base(true)
        {
            global::System.ComponentModel.LicenseManager.Validate(typeof(global::Obnevio.QuickFields.Processes.Runtime.FixedAnnotation), this);
        }

        /// <summary>
        /// Loads the properties for the process from an xml document.
        /// </summary>
        /// <param name="xmlMarkup">The BPXMLMarkup to load the process information from.</param>
        public override void LoadProperties(IBPXMLMarkup xmlMarkup)
        {
            using (XmlReader xmlReader = new BpXmlReader(xmlMarkup, false))
            {
                // The reader must already sit on the "Process" element. Each later element is read
                // only if it is the current node, so optional elements have to appear in exactly
                // this order. One that is out of order is never read, and the final ReadEndElement
                // then lands on it.
                if (xmlReader.Name == "Process")
                {
                    Name = xmlReader.GetAttribute("Name");
                    xmlReader.Read();

                    if (xmlReader.Name == "PageRange")
                    {
                        PageRange.Range = xmlReader.GetAttribute("Range");
                        xmlReader.Read();
                    }

                    if (xmlReader.Name == "Type")
                    {
                        string typeString = xmlReader.ReadElementContentAsString();
                        // Any string not listed here falls to blackout. That covers the
                        // "Redaction" name that SaveProperties writes.
                        switch (typeString)
                        {
                            case "Highlight":
                                annotationType = BPAnnotationTypeEx.bpHighlight;
                                break;
                            case "StickyNote":
                                annotationType = BPAnnotationTypeEx.bpStickyNote;
                                break;
                            case "TextBox":
                                annotationType = BPAnnotationTypeEx.bpTextbox;
                                break;
                            case "Stamp":
                            case "CustomTextStamp":
                                annotationType = BPAnnotationTypeEx.bpStamp;
                                // Both stamp names give the same annotation type. This flag is the
                                // only thing that tells a custom text stamp apart from a common
                                // stamp.
                                isCustomStamp = (typeString == "CustomTextStamp");
                                break;
                            default:
                                annotationType = BPAnnotationTypeEx.bpBlackout;
                                break;
                        }                        
                    }

                    if (xmlReader.Name == "Color")
                    {
                        string colorString = xmlReader.ReadElementContentAsString();
                        color = ColorFromString(colorString);
                    }
                    if (xmlReader.Name == "TextBoxLineColor")
                    {
                        string colorString = xmlReader.ReadElementContentAsString();
                        textboxLineColor = ColorFromString(colorString);
                    }
                    if (xmlReader.Name == "Text")
                    {
                        text = xmlReader.ReadElementContentAsString();
                    }
                    if (xmlReader.Name == "FontSize")
                    {
                        fontSize = xmlReader.ReadElementContentAsInt();
                    }
                    if (xmlReader.Name == "TextBoxLineStyle")
                    {
                        textboxLineStyle = xmlReader.ReadElementContentAsInt();
                    }
                    if (xmlReader.Name == "TextBoxLineThickness")
                    {
                        textboxLineThickness = xmlReader.ReadElementContentAsInt();
                    }
                    if (xmlReader.Name == "TextBoxOpacity")
                    {
                        textboxOpacity = xmlReader.ReadElementContentAsInt();
                    }
                    if (xmlReader.Name == "Rotation")
                    {
                        rotation = (BPRotation)Enum.Parse(typeof(BPRotation), xmlReader.ReadElementContentAsString());
                    }
                    if (xmlReader.Name == "StampId")
                    {
                        stampId = xmlReader.ReadElementContentAsInt();
                    }
                    if (xmlReader.Name == CustomStampInfo.CustomStampInfoElement)
                    {
                        // Color and rotation from the custom stamp info replace any Color or
                        // Rotation elements read earlier.
                        customStampInfo = new CustomStampInfo(xmlReader);

                        color = customStampInfo.Color;
                        rotation = customStampInfo.Rotation;
                    }
                    if (xmlReader.Name == "StampName")
                    {
                        stampName = xmlReader.ReadElementContentAsString();
                    }
                    if (xmlReader.Name == "AnnotationProtection")
                    {
                        protection =
                            XmlUtility.ReadElementContentAsEnum<AnnotationProtection>(xmlReader);
                    }

                    if (xmlReader.Name == "ZoneManager")
                    {
                        // The zone manager reads from the markup object itself, not from this
                        // reader.
                        ZoneManager.LoadProperties(xmlMarkup);
                    }

                    xmlReader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// This method actually executes the process.
        /// </summary>
        /// <param name="context">The context to execute the process against.</param>
        /// <returns>Whether the process should continue execution.</returns>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                // the image location is always needed
                IBPPageEx page = (IBPPageEx)context.Page;
                // A page with no image file is skipped. Returning true lets the pipeline go on to
                // the next page instead of stopping.
                string imageLocation = (page != null && page.Image != null)
                                     ? page.Image.Filename : null;
                if (string.IsNullOrEmpty(imageLocation))
                    return true;

                if (annotationType == BPAnnotationTypeEx.bpStamp)
                {
                    // A stamp with no definition gives a warning and skips the page. It does not
                    // fail the run.
                    if ((isCustomStamp && customStampInfo == null) ||
                        (!isCustomStamp && stampId < 0))
                    {
                        PrintWarningMessage(
                            Runtime.Resources.NoStampError, page);
                        return true;
                    }
                }

                // The extension is stripped so the .bxa file sits next to the image, for example
                // "scan.tif" gives "scan.bxa".
                imageLocation = Path.Combine(Path.GetDirectoryName(imageLocation),
                                             Path.GetFileNameWithoutExtension(imageLocation));

                AnnotationSerializer serializer;
                if (page.Annotations != null)
                {
                    // a .bxa file already exists
                    if (page.Annotations.Filename != null)
                    {
                        serializer = new AnnotationSerializer(page.Annotations.Filename);
                    }
                    // an annotation object exists because of Blackout or another annotation process 
                    // has been run before this process, but the .bxa file has not been created yet. 
                    else
                    {
                        string bxaFile = imageLocation + ".bxa";
                        serializer = new AnnotationSerializer(bxaFile);

                        // The file name is stored on the page so later annotation processes reuse
                        // the same .bxa file.
                        page.Annotations.Filename = bxaFile;
                    }
                }
                else
                {
                    // if an annotation file does not exist
                    // we must create a new one based on Obnevio's guidelines
                    string bxaFile = imageLocation + ".bxa";
                    serializer = new AnnotationSerializer(bxaFile);

                    IBPAnnotationFile annotationFile = CreateAnnotationFile();
                    annotationFile.Filename = bxaFile;

                    page.Annotations = annotationFile;
                }

                int annotationDpiX, annotationDpiY, annotationWidth, annotationHeight;
                // If the image cannot be opened as a bitmap, the page is skipped without a message
                // and processing continues.
                try
                {
                    // get the actual dpi & page width and height of the annotation from the image in order 
                    // to accurately convert zone units (if containing percentage) to pixels
                    using (Image image = new Bitmap(page.Image.Filename))
                    {
                        // The cast truncates the resolution, for example 299.9 becomes 299.
                        annotationDpiX = (int)image.HorizontalResolution;
                        annotationDpiY = (int)image.VerticalResolution;
                        annotationWidth = image.Width;
                        annotationHeight = image.Height;
                    }
                }
                catch
                {
                    return true;
                }

                // list of annotations created by this process
                List<Annotation> annotations = new List<Annotation>();
                
                string resolvedStampText = string.Empty;
                byte[] customStampImageBuffer = null;
                // Highlights, blackouts and common stamps never use text, so token resolution runs
                // only for these types.
                if (annotationType == BPAnnotationTypeEx.bpStickyNote ||
                    annotationType == BPAnnotationTypeEx.bpTextbox ||
                    isCustomStamp)
                {
                    // resolve the tokens in the given text

                    IBPTokenManager tokenManager = page.GetTokenManager();
                    IBPTokenResolver tokenResolver = CreateTokenResolver();

                    if (isCustomStamp)
                    {
                        resolvedStampText = tokenResolver.ResolveTokens(
                            tokenManager, customStampInfo.StampText);
                        try
                        {
                            // If the stamp cannot be rendered, the error is reported and the
                            // buffer stays null. The stamp is still created, with null data.
                            customStampImageBuffer = customStampInfo.GetData(
                                resolvedStampText, annotationDpiX);
                        }
                        catch (Exception e)
                        {
                            ReportError(e, page);
                        }
                    }
                    else
                    {
                        resolvedStampText = tokenResolver.ResolveTokens(tokenManager, text);
                    }
                }

                // run through all zones and create annotations
                for (int i = 0; i < ZoneManager.GetZoneCount(); i++)
                {
                    // Working on a copy keeps the unit conversion below from changing the stored
                    // zones.
                    IBPZoneEx zone = (IBPZoneEx)ZoneManager.GetZoneCopy(i);

                    // convert zone to pixels so that annotation has accurate coordinates 
                    if (zone.Units != ZoneExUnitEnum.bpZoneExUnitPixels)
                    {
                        // Percentage zones scale by the image size in pixels. Other units scale by
                        // the image resolution.
                        if (zone.Units == ZoneExUnitEnum.bpZoneExUnitPercent)
                            zone.Convert(ZoneExUnitEnum.bpZoneExUnitPixels,
                                annotationWidth, annotationHeight);
                        else
                            zone.Convert(ZoneExUnitEnum.bpZoneExUnitPixels,
                                annotationDpiX, annotationDpiY);
                    }

                    Rectangle zoneRect = new Rectangle(zone.Left, zone.Top, zone.Width, zone.Height);

                    if (annotationType == BPAnnotationTypeEx.bpStickyNote)
                    {
                        // create a sticky note
                        StickyNoteAnnotation stickyNote = new StickyNoteAnnotation();

                        stickyNote.AnnotationType = BPAnnotationTypeEx.bpStickyNote;
                        stickyNote.Color = color;
                        stickyNote.Text = resolvedStampText;
                        stickyNote.X = zoneRect.Left;
                        stickyNote.Y = zoneRect.Top;

                        annotations.Add(stickyNote);
                    }
                    else if (annotationType == BPAnnotationTypeEx.bpTextbox)
                    {

                        // create a textbox
                        TextboxAnnotation textbox = new TextboxAnnotation();

                        textbox.AnnotationType = BPAnnotationTypeEx.bpTextbox;
                        textbox.Opacity = 100;
                        textbox.Thickness = 1;
                        textbox.LineStyle = 0;
                        textbox.LineColor = Color.Black;
                        textbox.FillColor = color;

                        textbox.LineColor = textboxLineColor;
                        textbox.Opacity = textboxOpacity;
                        textbox.LineStyle = textboxLineStyle;
                        textbox.Direction = (int)rotation / 90;
                        textbox.Thickness = textboxLineThickness;
                        textbox.Text = resolvedStampText;
                        textbox.TextSize = fontSize;
                        
                        
                        
                        textbox.Rectangle = zoneRect;

                        annotations.Add(textbox);
                    }
                    else if (annotationType == BPAnnotationTypeEx.bpStamp)
                    {
                        // create a stamp
                        StampAnnotation stamp = new StampAnnotation();
                        if (isCustomStamp)
                        {
                            stamp.Data = customStampImageBuffer;
                            // If this is a custom stamp there is no Common Stamp Data, instead load
                            // the text stamp into text
                            stamp.Text = resolvedStampText;

                            // if rotation is 0 or 180 degrees
                            if (rotation == 0 || rotation == BPRotation.BPRotate180)
                            {
                                zoneRect.Height = customStampInfo.Height;
                                zoneRect.Width = customStampInfo.Width;
                            }
                            // if rotation is 90 or 270 degrees
                            else
                            {
                                zoneRect.Width = customStampInfo.Height;
                                zoneRect.Height = customStampInfo.Width;
                            }
                            stamp.IsCustomStamp = true;
                        }
                        else
                        {
                            LfCommonStampData commonStampData = new LfCommonStampData();
                            commonStampData.Id = stampId;
                            commonStampData.Name = stampName;
                            stamp.CommonStampData = commonStampData;
                        }

                        stamp.AnnotationType = BPAnnotationTypeEx.bpStamp;
                        stamp.FillColor = color;
                        stamp.Rectangle = zoneRect;
                        stamp.Rotation = rotation;

                        annotations.Add(stamp);
                    }
                    // bpHighlight or bpBlackout
                    else
                    {
                        // create an annotation
                        LinkedAnnotation annotation = new LinkedAnnotation();

                        annotation.AnnotationType = annotationType;
                        annotation.Rectangles.Add(zoneRect);
                        annotation.Color = color;

                        // link an annotation to text, if one exists
                        if (page.Text != null && page.Locations != null)
                        {
                            // Linking uses only the first rectangle, which is the zone rectangle
                            // added above.
                            LinkAnnotationToText(
                                annotation, page.Locations, page.Text);
                        }

                        annotations.Add(annotation);
                    }
                }

                foreach (Annotation annotation in annotations)
                {
                    annotation.ObnevioData = new LfAnnotationData();
                    // Protected and private exclude each other; a value other than these two sets
                    // neither flag.
                    annotation.ObnevioData.IsProtected = protection == AnnotationProtection.Protected;
                    annotation.ObnevioData.IsPrivate = protection == AnnotationProtection.Private;
                }

                // add the new annotations to the .bxa file
                serializer.AddAnnotations(annotations);
                // All annotations for the page are written in one pass, after every zone has been
                // handled.
                serializer.Close();

                return true;
            }
            // throw a COM exception since unhandled exceptions crash BPServer
            catch (Exception e)
            {
                // Every failure comes back to the caller as a COMException carrying the original
                // message.
                throw new COMException(e.Message, -2147221501);
            }
        }

        /// <summary>
        /// Tries to link an annotation with available text based on the
        /// intersection of their coordinates. The start and end indices will be set if possible
        /// </summary>
        /// <param name="annotation">The annotation to link</param>
        /// <param name="locFile">The associated Obnevio location file</param>
        /// <param name="textFile">The associated Obnevio text file</param>
        private void LinkAnnotationToText(LinkedAnnotation annotation, IBPLocFile locFile, IBPTextFile textFile)
        {
            // make sure loc and txt files are valid
            if (!String.IsNullOrEmpty(locFile.Filename) && File.Exists(locFile.Filename) &&
                !String.IsNullOrEmpty(textFile.Filename) && File.Exists(textFile.Filename))
            {
                // get the bounding box of all the words in a page
                List<Rectangle> wordBoundingBoxes = LocationHelpers.GetWordImageLocs(locFile.Filename);
                // The text file is read only when a word first meets the annotation, and at most
                // once.
                List<Pair<int, int>> wordTextLocs = null;
                
                // get the annotation's bounds
                Rectangle annotationRect = annotation.Rectangles[0];
                
                // the starting index of the first word that 
                // the annotation intersects with; -1 if none
                int first = -1;

                // the ending index of the last word that 
                // the annotation intersects with; -1 if none
                int last = -1;
               
                // go through each word
                int i = 0;
                foreach (Rectangle wordBoundingBox in wordBoundingBoxes)
                {
                    // if the annotation intersects with the current box
                    // then attempt to get the word's text indices from the 2-sets
                    if (annotationRect.IntersectsWith(wordBoundingBox))
                    {
                        // Word boxes and text ranges are paired by position. Box i matches range
                        // i.
                        if (wordTextLocs == null)
                            wordTextLocs = LocationHelpers.GetWordTextLocs(File.ReadAllText(textFile.Filename));

                        // in case the txt or loc files are corrupted or invalid
                        if (i < wordTextLocs.Count)
                        {
                            // Boxes beyond the number of text ranges are ignored, so mismatched
                            // files do not throw.
                            Pair<int,int> range = wordTextLocs[i];

                            // if we haven't found any word yet, keep checking this until we find one
                            if (first == -1)
                                first = range.First;

                            // always update this, since we always want the last word
                            last = range.Second;
                        }
                    }

                    // let's see if the next word is in the annotation bounds...
                    ++i;
                }

                // if start and end indices were found, then link this annotation
                if (last != -1)
                {
                    // first is always set whenever last is, so both are valid together.
                    annotation.Start = first;
                    annotation.End = last;
                }
            }
        }

        /// <summary>
        /// Saves the properties of the process to an xml document.
        /// </summary>
        /// <param name="xmlMarkup">The BPXMLMarkup to save the process information to.</param>
        public override void SaveProperties(IBPXMLMarkup xmlMarkup)
        {
            try
            {
                xmlMarkup.WriteStartElement("Process", string.Empty);
                xmlMarkup.WriteAttribute("Name", Name);

                xmlMarkup.WriteStartElement("PageRange", string.Empty);
                xmlMarkup.WriteAttribute("Range", PageRange.Range.ToString());
                xmlMarkup.WriteEndElement();

                // The blackout type falls through to "Redaction", which
                // LoadProperties reads back as blackout.
                if (annotationType == BPAnnotationTypeEx.bpHighlight)
                    xmlMarkup.WriteStartElement("Type", "Highlight");
                else if (annotationType == BPAnnotationTypeEx.bpTextbox)
                    xmlMarkup.WriteStartElement("Type", "TextBox");
                else if (annotationType == BPAnnotationTypeEx.bpStickyNote)
                    xmlMarkup.WriteStartElement("Type", "StickyNote");
                else if (annotationType == BPAnnotationTypeEx.bpStamp)
                {
                    if (isCustomStamp)
                        xmlMarkup.WriteStartElement("Type", "CustomTextStamp");
                    else
                        xmlMarkup.WriteStartElement("Type", "Stamp");
                }
                else
                    xmlMarkup.WriteStartElement("Type", "Redaction");
                xmlMarkup.WriteEndElement();

                // Each element is closed after its value and written in the order LoadProperties
                // reads them, so every setting it reads comes back on reload.
                xmlMarkup.WriteStartElement("Color", ColorToString(color));
                xmlMarkup.WriteEndElement();

                xmlMarkup.WriteStartElement("TextBoxLineColor", ColorToString(textboxLineColor));
                xmlMarkup.WriteEndElement();

                xmlMarkup.WriteStartElement("Text", text);
                xmlMarkup.WriteEndElement();

                xmlMarkup.WriteStartElement("FontSize", fontSize.ToString());
                xmlMarkup.WriteEndElement();
                xmlMarkup.WriteStartElement("TextBoxLineStyle", textboxLineStyle.ToString());
                xmlMarkup.WriteEndElement();
                xmlMarkup.WriteStartElement("TextBoxLineThickness", textboxLineThickness.ToString());
                xmlMarkup.WriteEndElement();
                xmlMarkup.WriteStartElement("TextBoxOpacity", textboxOpacity.ToString());
                xmlMarkup.WriteEndElement();
                xmlMarkup.WriteStartElement("Rotation", rotation.ToString());
                xmlMarkup.WriteEndElement();

                xmlMarkup.WriteStartElement("StampId", stampId.ToString());
                xmlMarkup.WriteEndElement();

                if (customStampInfo != null)
                    xmlMarkup.WriteNode(customStampInfo.SaveXml());

                xmlMarkup.WriteStartElement("StampName", stampName);
                xmlMarkup.WriteEndElement();

                xmlMarkup.WriteStartElement("AnnotationProtection", protection.ToString());
                xmlMarkup.WriteEndElement();

                ZoneManager.SaveProperties(xmlMarkup);

                xmlMarkup.WriteEndElement();
            }
            // throw a COM exception since unhandled exceptions crash BPServer
            catch (Exception e)
            {
                throw new COMException(e.Message, -2147221501);
            }
        }
    }

    // Lookup Process
    /// <summary>
    /// The Lookup process queries databases for column&amp;value pairs and converts these pairs into 
    /// process tokens which can appear as indexing field values on documents.
    /// </summary>
    [Guid("25389F95-A1F5-4619-98CF-0B9135BA78AA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Lookup10.BPProcessEx.1")]
    [ComVisible(true)]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public partial class LookupProcess : BPProcess, IBPProcessEx
    {
        LookupAdapter adapter;
        SourceInformation source;
        Criteria criteria;
        string lastDocumentId;

        class MySR
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LookupProcess()
        {
            global::System.ComponentModel.LicenseManager.Validate(typeof(global::Obnevio.QuickFields.Processes.Runtime.LookupProcess), this);

            // Token names are formatted automatically for this process.
            AutoFormatTokenNames = true;
        }

        /// <summary>
        /// This method actually executes the process.
        /// </summary>
        /// <param name="context">The context to execute the process against.</param>
        /// <returns>Whether the process should continue execution.</returns>
        protected override bool OnProcess(IBPContext context)
        {
            bool retVal;
            IBPTokenManager tm = null;
            IBPPageEx page = context.Page;
            IBPDocumentEx doc = context.Document;
            IBPStatusMessages bPStatusMessages = null;
            string documentID = String.Empty;
            // In normal runs the key combines the TDCount value and the document ID. In test mode,
            // or with no document ID, a new GUID is used, so the lookup always runs.
            if (!String.IsNullOrEmpty(context.DocumentID) && (Mode & BPProcessMode.bpProcessModeTest) != BPProcessMode.bpProcessModeTest)
            {
                documentID = context["TDCount"];
                documentID = String.Format("{0}_{1}", documentID, context.DocumentID);
            }
            else
            {
                Guid guid = Guid.NewGuid();
                documentID = guid.ToString();
            }

            // Check that we have already executed for this request.
            if (!String.IsNullOrEmpty(lastDocumentId) && String.Compare(lastDocumentId, documentID, true) == 0)
            {
                return true;
            }

            try
            {
                if (page != null)
                {
                    // Tokens go to the most specific scope available: the page, then the document,
                    // then the context.
                    tm = page.GetTokenManager();
                    bPStatusMessages = page.GetStatusMessages();
                }
                else if (doc != null)
                {
                    tm = doc.GetTokenManager();
                    bPStatusMessages = doc.GetStatusMessages();
                }
                else
                {
                    tm = context.GetTokenManager();
                }

                if (adapter.ShouldExecute(tm))
                {
                    // The ID is recorded before the query runs, so a query that fails is not
                    // retried for the same document.
                    lastDocumentId = documentID;
                    List<Pair<string, string>> pairList = null;
                    bool typeMismatch = false;
                    try
                    {
                        pairList = adapter.Execute(tm, CreateTokenResolver());
                    }
                    catch (Project.Data.Runtime.DataTypeMismatchException convE)
                    {
                        typeMismatch = true;
                        if (bPStatusMessages != null)
                            PrintMessage(convE.Message, bPStatusMessages, BPStatusMessageType.bpStatusTypeWarning);
                    }

                    // The token manager is fetched again after the query, using the same order of
                    // scopes.
                    if (page != null)
                    {
                        tm = page.GetTokenManager();
                    }
                    else if (doc != null)
                    {
                        tm = doc.GetTokenManager();
                    }
                    else
                    {
                        tm = context.GetTokenManager();
                    }

                    // if we didn't find any rows on the given criteria, add in empty tokens
                    if (pairList == null)
                    {
                        if (!typeMismatch && bPStatusMessages != null)
                            PrintMessage(ER.FormatErrorMessage(1, ER.LookupNoResultsFound), bPStatusMessages, BPStatusMessageType.bpStatusTypeWarning);

                        if (criteria.Table != null)
                        {
                            // If the table has no known columns, they are discovered from the
                            // database so that every column still gets a token.
                            if (criteria.Table.Columns == ColumnCollection.Empty)
                            {
                                adapter.DiscoverTableColumns(criteria.Table);
                            }

                            if (criteria.Table != null && criteria.Table.Columns != null)
                            {
                                foreach (Obnevio.Project.Data.Column col in criteria.Table.Columns)
                                {
                                    // Empty tokens keep every column's token defined, so indexing
                                    // fields that use them resolve to empty text.
                                    this.AddToken(tm, col.Name, String.Empty);
                                }
                            }
                        }
                    }
                    // found at least one row
                    else
                    {
                        foreach (Pair<string, string> colVal in pairList)
                        {
                            this.AddToken(tm, colVal.First, colVal.Second);
                            if (bPStatusMessages != null)
                                PrintMessage(string.Format("{0}: {1}", colVal.First, colVal.Second),
                                    bPStatusMessages, BPStatusMessageType.bpStatusTypeInformation);
                        }
                    }

                    retVal = true;
                }
                else
                {
                    // Returning false when the adapter says not to run tells the caller that
                    // execution should not continue.
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // On error, each column gets an empty token before the exception is rethrown, so
                // later steps still find the token names.
                if (tm != null)
                {
                    if (criteria != null && criteria.Table != null && criteria.Table.Columns != null)
                    {
                        foreach (Obnevio.Project.Data.Column col in criteria.Table.Columns)
                        {
                            this.AddToken(tm, col.Name, String.Empty);
                        }
                    }
                }

                //--> Override from base doesn't rethrow, and because QuickFields expects this call to throw, 
                //--> then we rethrow here with extra information at least.
                return ThrowHelper<bool>(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Saves the properties of the process to an xml document.
        /// </summary>
        /// <param name="xmlWriter">xml writer to save properties to</param>
        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                // The element order here must match what ReadBaseProperties, SourceInformation and
                // Criteria read in LoadProperties.
                xmlWriter.WriteStartElement("Process", string.Empty);
                xmlWriter.WriteAttribute("Name", Name);
                xmlWriter.WriteStartElement("PageRange", string.Empty);
                xmlWriter.WriteAttribute("PageRange", PageRange.Range);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteNode(source.SaveXml());
                xmlWriter.WriteNode(criteria.SaveXml());
                xmlWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                ThrowHelper(ex);
            }
        }

        /// <summary>
        /// Loads the properties for the process from an xml document.
        /// </summary>
        /// <param name="xmlReader">xml reader to load properties from</param>
        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            try
            {
                using (BpXmlReader reader = new BpXmlReader(xmlReader))
                {
                    if (reader.Name == "Process")
                    {
                        ReadBaseProperties(reader);
                        source = new SourceInformation();
                        source.ReadXml(reader, null, null);
                        criteria = new Criteria();
                        criteria.ReadXml(reader, null, null);

                        EndReadBaseProperties(reader);
                    }
                }

                // The adapter is rebuilt from the newly loaded criteria and source. Subclasses
                // that override this should call it last.
                OnCreateAdapter();
            }
            catch (Exception ex)
            {
                ThrowHelper(ex);
            }
        }

        /// <summary>
        /// Should call last in your deriving load methods
        /// </summary>
        protected virtual void OnCreateAdapter()
        {
            try
            {
                adapter = new LookupAdapter(criteria, source);
                adapter.InitializeTokenList();
            }
            catch (Exception ex)
            {
                ThrowHelper(ex);
            }
        }
    }
}
