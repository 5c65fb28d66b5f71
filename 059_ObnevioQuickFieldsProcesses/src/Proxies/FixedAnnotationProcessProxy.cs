/*
 * Configures a zoned process that places a fixed annotation, such as a redaction, highlight,
 * sticky note, text box, stamp or custom text stamp, together with a protection level. New
 * instances default to a black redaction with no protection. The settings live in two fields
 * behind properties that raise change notifications. OnWriteSessionXmlProperties saves every
 * setting inside an AnnotationType element followed by AnnotationProtection.
 * OnReadSessionXmlProperties reads them back in the same forward-only order and also accepts files
 * that lack the optional elements or use a single Color element. OnPublishProperties writes only
 * the settings the chosen type uses, and both paths encode colors with ColorToString and
 * ColorFromString.
 */
using System;
using System.Drawing;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;
using Interop.BPINTERFACES10Lib;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.ComponentModel;
using System.Linq;
using ProcessCategoryTypes = Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes;

namespace Obnevio.QuickFields.Processes.Proxies
{
    #region FixedAnnotationProcess

    /// <summary>
    /// Fixed Annotation Process Proxy.
    /// </summary>
    [SRDisplayName("FixedAnnotationProcessDisplayName")]
    [SRDescription("FixedAnnotationProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("FixedAnnotationIcon")]
    [System.ComponentModel.DesignerCategory("preprocess")]
    [ProcessTypeConversion((ProcessCategoryTypes)3)]
    [SerializationProcessConverter((ProcessCategoryTypes)1, (ProcessCategoryTypes)2, typeof(FixedAnnotationPagedProcessProxy))]
    [ProcessSupport(false, false, SupportLies = false)]
    [LicenseFlag("Fixed Annotation")]
    [HelpTopic(Keyword = "Fixed Annotation")]
    public class FixedAnnotationProcessProxy : MultiRegionProcess
    {
        /// <summary>
        /// Holds the chosen annotation kind and every per-kind setting; session writing and
        /// publishing dereference it directly, so it must not be null at those points.
        /// </summary>
        private AnnotationTypeInformation annotationType;
        /// <summary>
        /// Backing field for AnnotationProtection; the session reader assigns it directly, which
        /// skips the change notification.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection protection;

        /// <summary>
        /// Constructs a new instance of the proxy.
        /// </summary>
        public FixedAnnotationProcessProxy()
            : base("FixedAnnotation.BPProcessEx.1")
        {
            // Default annotation is a black redaction; the session reader later replaces this
            // whole object instead of patching it.
            annotationType = new AnnotationTypeInformation(AnnotationTypeEnum.Redaction, Color.Black, null);
            protection = Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection.None;
        }

        /// <summary>
        /// Zones is overridden only to attach the multi-region edit control, sort position and
        /// help; the count limits come from FixedAnnotationZoneTemplate.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("FixedAnnotationRegionDisplayName")]
        [SRInstructions("FixedAnnotationRegionInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.MultiRegionEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelp("FixedAnnotation_Regions_Title", "FixedAnnotation_Regions_Text")]
        public override ZoneCollection Zones
        {
            get => base.Zones;
        }

        /// <summary>
        /// Gets or sets the annotation type to use.
        /// </summary>
        /// <value>The annotation type.</value>
        [Sortable(4)]
        [SRDisplayName("FixedAnnotationTypeDisplayName")]
        [SRInstructions("FixedAnnotationTypeInstructions")]
        [EditControl(typeof(AnnotationTypeEditControl), false)]
        [HREditPanelHelp("FixedAnnotation_Type_Title", "FixedAnnotation_Type_Text")]
        public AnnotationTypeInformation AnnotationType
        {
            get { return annotationType; }
            set
            {
                // Notification is raised only when the new value differs by this type's !=
                // comparison, so assigning the same value is silent.
                if (annotationType != value)
                {
                    var oldValue = annotationType;
                    annotationType = value;
                    // Passes both the old and new value so listeners can see what was replaced.
                    OnPropertyChanged(nameof(AnnotationType), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the annotation protection.
        /// </summary>
        /// <value>The annotation protection.</value>
        [Sortable(5)]
        [SRDisplayName(nameof(AnnotationProtection))]
        [SRInstructions("AnnotationProtectionInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection) },
            false, ShowInstructions = true)]
        [HREditPanelHelpItem("AnnotationProtection_Title", "AnnotationProtection_Text", 1)]
        public virtual Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection AnnotationProtection
        {
            get => protection;
            set
            {
                // Same pattern as AnnotationType: an unchanged value raises no notification.
                if (protection != value)
                {
                    Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection oldValue = protection;
                    protection = value;
                    OnPropertyChanged(nameof(AnnotationProtection), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Called when he proxy is read from a session xml file.
        /// </summary>
        /// <param name="reader">The file to read from.</param>
        /// <param name="version">The version of the data.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The base class reads its own elements first, so the reader is positioned at
            // AnnotationType when this method continues; the order must mirror
            // OnWriteSessionXmlProperties.
            base.OnReadSessionXmlProperties(reader, version, provider);
            reader.ReadStartElement("AnnotationType");

            // Starts from a fresh object, so any element absent from the file keeps this object's
            // defaults and not the previous settings.
            var info = new AnnotationTypeInformation();
            info.Type = XmlUtility.ReadElementContentAsEnum<AnnotationTypeEnum>(reader, "Type");

            // A single Color element, when present, supplies the sticky note, highlight, stamp and
            // redaction colors together; the two text box colors then keep their defaults.
            if (reader.IsStartElement("Color"))
            {
                Color color = ColorFromString(reader.ReadElementString("Color"));
                info.StickyNoteColor = color;
                info.HighlightColor = color;
                info.StampColor = color;
                info.RedactionColor = color;
            }
            else
            {
				// In the per-type layout these four colors are required and must appear in this
				// order, because ReadElementString with a name throws XmlException when the
				// current element has another name.
				info.StickyNoteColor = ColorFromString(reader.ReadElementString("StickyNoteColor"));
				info.HighlightColor = ColorFromString(reader.ReadElementString("HighlightColor"));

                info.StampColor = ColorFromString(reader.ReadElementString("StampColor"));

                info.RedactionColor = ColorFromString(reader.ReadElementString("RedactionColor"));

                // The text box colors are optional and are only consumed when the reader is on an
                // element with the matching name.
                if (reader.Name == "TextBoxFillColor")
                {
                    info.TextBoxFillColor = ColorFromString(reader.ReadElementString("TextBoxFillColor"));
                }

                if (reader.Name == "TextBoxLineColor")
                {
                    info.TextBoxLineColor = ColorFromString(reader.ReadElementString("TextBoxLineColor"));
                }

            }

            // The sticky note text is required and is stored under the element name "Text".
            info.StickyNoteText = reader.ReadElementString("Text");

            // Each of the following text box settings is read only if its element is present, so
            // files without them still load.
            if (reader.Name == "TextboxText")
            {
                info.TextBoxText = reader.ReadElementString("TextboxText");
            }

            if (reader.Name == "TextboxFontSize")
            {
                info.TextBoxFontSize = XmlUtility.ReadElementContentAsInt(reader, "TextboxFontSize");
            }

            if (reader.Name == "TextBoxRotation")
            {
                info.TextBoxRotation = XmlUtility.ReadElementContentAsEnum<BPRotation>(reader, "TextBoxRotation");
            }

            if (reader.Name == "TextBoxOpacity")
            {
                info.TextBoxOpacity = XmlUtility.ReadElementContentAsInt(reader, "TextBoxOpacity");
            }

            if (reader.Name == "TextBoxLineThickness")
            {
                info.TextBoxLineThickness = XmlUtility.ReadElementContentAsInt(reader, "TextBoxLineThickness");
            }

            if (reader.Name == "TextBoxLineStyle")
            {
                info.TextBoxLineStyle = XmlUtility.ReadElementContentAsInt(reader, "TextBoxLineStyle");
            }

            // Reads the current element's content as the stamp id without checking its name, so it
            // relies on StampId coming right after the text box elements, as the writer emits it.
            info.StampId = reader.ReadElementContentAsInt();

            if (reader.Name == "StampRotation")
            {
                info.StampRotation = XmlUtility.ReadElementContentAsEnum<BPRotation>(reader, "StampRotation");
            }

            if (reader.Name == "StampName")
            {
                info.StampName = reader.ReadElementContentAsString();
            }

            // Custom stamp settings exist only when their element is present; the CustomStampInfo
            // constructor consumes that element from the reader.
            if (reader.Name == Obnevio.BatchProcessor.ComponentModel.CustomStampInfo.CustomStampInfoElement)
            {
                info.CustomStampInfo = new Obnevio.BatchProcessor.ComponentModel.CustomStampInfo(reader);
            }
            else
            {
                // Cleared explicitly so the absence of custom stamp data is always represented as
                // null.
                info.CustomStampInfo = null;
            }

            // Assigned through the property so listeners are notified when the loaded settings
            // differ from the current ones.
            AnnotationType = info;

            // Closes the AnnotationType element; AnnotationProtection lies outside it.
            reader.ReadEndElement();

            // Protection is optional; when the element is missing the field keeps its current
            // value, which is None for a newly constructed proxy.
            if (reader.Name == "AnnotationProtection")
            {
                protection = XmlUtility.ReadElementContentAsEnum<Obnevio.BatchProcessor.ComponentModel.Annotations.AnnotationProtection>(reader, "AnnotationProtection");
            }
        }

        /// <summary>
        /// Called when a session xml file is written.
        /// </summary>
        /// <param name="writer">The file to write to.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Base properties are written first, matching the order in which
            // OnReadSessionXmlProperties consumes them.
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteStartElement("AnnotationType");
            // Every setting is written whatever the annotation kind, so the reader's optional
            // branches are only needed for files that lack them.
            writer.WriteElementString("Type", annotationType.Type.ToString());
            writer.WriteElementString("StickyNoteColor", ColorToString(annotationType.StickyNoteColor));
            writer.WriteElementString("HighlightColor", ColorToString(annotationType.HighlightColor));
            writer.WriteElementString("StampColor", ColorToString(annotationType.StampColor));
            writer.WriteElementString("RedactionColor", ColorToString(annotationType.RedactionColor));
            writer.WriteElementString("TextBoxFillColor", ColorToString(annotationType.TextBoxFillColor));
            writer.WriteElementString("TextBoxLineColor", ColorToString(annotationType.TextBoxLineColor));

            // Free text is written through the whitespace-preserving helper so leading, trailing
            // and repeated spaces survive a round trip.
            XmlUtility.WriteElementStringPreservingWhitespace(writer, "Text", annotationType.StickyNoteText);

            XmlUtility.WriteElementStringPreservingWhitespace(writer, "TextboxText", annotationType.TextBoxText);
            writer.WriteElementString("TextboxFontSize", annotationType.TextBoxFontSize.ToString());
            writer.WriteElementString("TextBoxRotation", annotationType.TextBoxRotation.ToString());
            writer.WriteElementString("TextBoxOpacity", annotationType.TextBoxOpacity.ToString());
            writer.WriteElementString("TextBoxLineThickness", annotationType.TextBoxLineThickness.ToString());
            writer.WriteElementString("TextBoxLineStyle", annotationType.TextBoxLineStyle.ToString());

            // StampId must follow TextBoxLineStyle directly, because the reader takes it from
            // whatever element comes next.
            XmlUtility.WriteElementString(writer, "StampId", annotationType.StampId);
            writer.WriteElementString("StampRotation", annotationType.StampRotation.ToString());
            writer.WriteElementString("StampName", annotationType.StampName);

            // The custom stamp element is written only when set; the reader treats its absence as
            // null.
            if (annotationType.CustomStampInfo != null)
            {
                annotationType.CustomStampInfo.WriteXml(writer, provider);
            }


            writer.WriteEndElement();
            // Written after the AnnotationType end tag, at the level the reader checks for it.
            writer.WriteElementString("AnnotationProtection", AnnotationProtection.ToString());
        }

        /// <summary>
        /// Called when this object is written to the PPML file.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="provider">The provider.</param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Publishing writes only the settings the chosen kind uses, and the chosen color
            // always goes into a single Color element whatever its source; for example a text box
            // publishes TextBoxFillColor as Color.
            writer.WriteElementString("Type", annotationType.Type.ToString());

            // Sticky notes publish their color and their text.
            if (annotationType.Type == AnnotationTypeEnum.StickyNote)
            {
                writer.WriteElementString("Color", ColorToString(annotationType.StickyNoteColor));

                XmlUtility.WriteElementStringPreservingWhitespace(writer, "Text", annotationType.StickyNoteText);
            }
            else if (annotationType.Type == AnnotationTypeEnum.TextBox)
            {
                // Text box options are published under shorter names, such as FontSize and
                // Rotation, than those used in the session file.
                writer.WriteElementString("Color", ColorToString(annotationType.TextBoxFillColor));
                writer.WriteElementString("TextBoxLineColor", ColorToString(annotationType.TextBoxLineColor));
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "Text", annotationType.TextBoxText);
                writer.WriteElementString("FontSize", annotationType.TextBoxFontSize.ToString());
                XmlUtility.WriteElementString(writer, "TextBoxLineStyle", annotationType.TextBoxLineStyle);
                XmlUtility.WriteElementString(writer, "TextBoxLineThickness", annotationType.TextBoxLineThickness);
                XmlUtility.WriteElementString(writer, "TextBoxOpacity", annotationType.TextBoxOpacity);
                writer.WriteElementString("Rotation", annotationType.TextBoxRotation.ToString());
            }
            else if (annotationType.Type == AnnotationTypeEnum.Highlight)
            {
                // Highlights have no text of their own, so an empty Text element is written.
                writer.WriteElementString("Color", ColorToString(annotationType.HighlightColor));
                writer.WriteElementString("Text", string.Empty);
            }
            else if (annotationType.Type == AnnotationTypeEnum.Stamp)
            {
                // Stamps publish color, rotation, id and name.
                writer.WriteElementString("Color", ColorToString(annotationType.StampColor));

                writer.WriteElementString("Rotation", annotationType.StampRotation.ToString());

                writer.WriteElementString("StampId", annotationType.StampId.ToString());

                writer.WriteElementString("StampName", annotationType.StampName);
            }
            else if (annotationType.Type == AnnotationTypeEnum.CustomTextStamp)
            {
                // A custom text stamp publishes no Color; if no custom stamp data is set, only
                // Type and AnnotationProtection are written.
                if (annotationType.CustomStampInfo != null)
                {
                    annotationType.CustomStampInfo.WriteXml(writer, provider);
                }
            }
            else
            {
                // Any kind not matched above, including Redaction, is published as a redaction
                // color with empty text.
                writer.WriteElementString("Color", ColorToString(annotationType.RedactionColor));
                writer.WriteElementString("Text", string.Empty);
            }

            // Protection is published for every kind, after the kind-specific elements.
            writer.WriteElementString("AnnotationProtection", AnnotationProtection.ToString());
        }

        /// <summary>
        /// Creates the zone properties template.
        /// </summary>
        /// <returns></returns>
        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The settings key is the runtime type name, so the paged subclass gets its own key,
            // Obnevio.QuickFields.Processes.Proxies.FixedAnnotationPagedProcessProxy, separate
            // from this class.
            return new FixedAnnotationZoneTemplate(GetType().FullName);
        }

        #region Misc functions

        private string ColorToString(Color color)
        {
            // Encodes a color as alpha, red, green, blue separated by comma and space; opaque red
            // becomes "255, 255, 0, 0".
            return string.Format("{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
        }

        private Color ColorFromString(string colorString)
        {
            // Splits on the exact ", " separator produced by ColorToString; "255, 255, 0, 0"
            // yields four parts. Fewer than four parts throws IndexOutOfRangeException and
            // non-numeric parts throw FormatException.
            string[] parts = colorString.Split(new string[] { ", " }, StringSplitOptions.None);

            int a = int.Parse(parts[0]);
            int r = int.Parse(parts[1]);
            int g = int.Parse(parts[2]);
            int b = int.Parse(parts[3]);

            // Color.FromArgb throws ArgumentException when any component lies outside 0 to 255.
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Returns true if recognized text is used by this process.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override bool IsTextRelevant => true;

        #endregion

        #region FixedAnnotationZoneTemplate

        /// <summary>
        /// Template to use when editing a <see cref="FixedAnnotationProcessProxy"/> zones.
        /// </summary>
        public class FixedAnnotationZoneTemplate : ZonePropertiesTemplate
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FixedAnnotationProcessProxy.FixedAnnotationZoneTemplate"/> class.
            /// </summary>
            /// <param name="settingsKey">The settings key.</param>
            public FixedAnnotationZoneTemplate(string settingsKey)
                : base(settingsKey)
            {
                // Every fixed annotation process needs at least one zone and accepts no more than
                // 500.
                MinimumZones = 1;
                MaximumZones = 500;
            }
        }
        #endregion
    }
    #endregion
}
