/*
 * Holds the settings of a process that adds annotations to pages where configured
 * regular-expression entries match: the list of entries, the annotation type with one color per
 * type, an error flag and a protection mode. Property setters raise change notifications only when
 * the new value differs. Session XML is written and read back in one fixed element order, and a
 * shorter published form carries only the color of the chosen type. The sealed paged subclass adds
 * a page range, and the converter attributes switch between the two classes by process category.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.Processes.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.QuickFields.Processes.Proxies
{
    #region AutoAnnotateProcessProxy class
    /// <summary>
    /// Automatically adds annotations based on regular expressions
    /// </summary>
    [SRDisplayName("AutoAnnotateProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("AutoAnnotateProcessDesc")]
    [SRBitmap("AutoAnnotateIcon")]
    [ProcessSupport(false, false, SupportLies = false)]
    [ProcessTypeConversion(ProcessCategoryTypes.Image | ProcessCategoryTypes.PagedDocument)]
    [SerializationProcessConverter(ProcessCategoryTypes.Image, ProcessCategoryTypes.PagedDocument, typeof(AutoAnnotatePagedProcessProxy))]
    [LicenseFlag("Auto Annotation")]    
    [DesignerCategory("preprocess")]
    [HelpTopic(Keyword = "Auto Annotation")]    
    public class AutoAnnotateProcessProxy : PagedProcessProxy
    {
        /// <summary>
        /// Create a new auto annotate process.
        /// </summary>
        public AutoAnnotateProcessProxy()
            : base("AutoAnnotate.BPProcessEx.1")
        {
            // Defaults are an empty entry list, a new type settings object, the error flag off,
            // and the protection enum's zero value.
            _annotations = new List<AutoAnnotationInformation>();
            _annotationType = new AnnotationTypeInformation();
            _annotationError = false;
            _annotationProtection = default(AnnotationProtection);
        }

        /// <summary>
        /// The Sortable values order the edit panel: type is 2, entries 3, error flag 4 and
        /// protection 5, while the paged subclass puts PageRange at 1.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("AutoAnnotateAnnotationsDisplayName")]
        [SRInstructions("AutoAnnotateAnnotationsInstructions")]
        [HREditPanelHelp("AutoAnnotationAnnotations_Title", "AutoAnnotationAnnotations_Text")]
        [EditControl(typeof(AutoAnnotationEditControl2))]
        public List<AutoAnnotationInformation> Annotations
        {
            get
            {
                return _annotations;
            }
            set
            {
                // The List comparison is by reference, so adding or removing entries in the
                // existing list raises no change notification; only assigning a different list
                // does.
                if (_annotations != value)
                {
                    // The old list is captured before the field is overwritten so the change event
                    // can carry both values.
                    List<AutoAnnotationInformation> oldAnnotations = _annotations;
                    _annotations = value;
                    OnPropertyChanged("Annotations", oldAnnotations, value);
                }
            }
        }

        [Sortable(2)]
        [SRDisplayName("AutoAnnotateTypeDisplayName")]
        [SRInstructions("AutoAnnotateTypeInstructions")]
        [HREditPanelHelp("AutoAnnotationType_Title", "AutoAnnotationType_Text")]
        [EditControl(typeof(AutoAnnotationTypeEditControl))]
        public AnnotationTypeInformation AnnotationType
        {
            get
            {
                return _annotationType;
            }
            set
            {
                if (_annotationType != value)
                {
                    AnnotationTypeInformation oldType = _annotationType;
                    _annotationType = value;
                    OnPropertyChanged("AnnotationType", oldType, value);
                }
            }
        }

        [Sortable(4)]
        [SRDisplayName("AutoAnnotationErrorDisplayName")]
        [SRInstructions("AutoAnnotationErrorInstructions")]
        [HREditPanelHelp("AutoAnnotationError_Title", "AutoAnnotationError_Text")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditCheckboxControl), ShowInstructions = false)]
        public virtual bool AnnotationError
        {
            get
            {
                return _annotationError;
            }
            set
            {
                if (_annotationError != value)
                {
                    bool oldAnnotationError = _annotationError;
                    _annotationError = value;
                    OnPropertyChanged("AnnotationError", oldAnnotationError, value);
                }
            }
        }       

        [Sortable(5)]
        [SRDisplayName("AnnotationProtection")]
        [SRInstructions("AnnotationProtectionInstructions")]
        [HREditPanelHelpItem("AnnotationProtection_Title", "AnnotationProtection_Text", 1)]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(AnnotationProtection) }, ShowInstructions = true)]
        public virtual AnnotationProtection AnnotationProtection
        {
            get
            {
                return _annotationProtection;
            }
            set
            {
                if (_annotationProtection != value)
                {
                    AnnotationProtection oldAnnotationProtection = _annotationProtection;
                    _annotationProtection = value;
                    OnPropertyChanged("AnnotationProtection", oldAnnotationProtection, value);
                }
            }
        }

        /// <summary>
        /// Reads, with a forward-only reader, the elements written by OnWriteSessionXmlProperties,
        /// so they must arrive in that same order. Each optional element is skipped when its name
        /// does not match, but AnnotationError is read unconditionally and throws if absent. Type
        /// and colors are written straight into the existing type object without notifications;
        /// only the final Annotations assignment raises one.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            List<AutoAnnotationInformation> info = new List<AutoAnnotationInformation>();

            if (reader.IsStartElement("Annotations"))
            {
                // A self-closing <Annotations/> has no end tag, so a single Read moves past it;
                // ReadStartElement followed by ReadEndElement would throw here.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement("Annotations");
                    while (reader.IsStartElement("Annotation"))
                    {
                        // Inside each Annotation the children must be Name, RegExp, MatchCase and
                        // Description in this order; MatchCase is parsed as an XML boolean, so
                        // true, false, 1 or 0.
                        reader.ReadStartElement("Annotation");
                        String recipeName = reader.ReadElementString("Name");
                        String regExp = reader.ReadElementString("RegExp");
                        Boolean matchCase = reader.ReadElementContentAsBoolean("MatchCase", String.Empty);
                        String description = reader.ReadElementString("Description");
                        reader.ReadEndElement();

                        AutoAnnotationInformation annotation = new AutoAnnotationInformation(recipeName, description, regExp, matchCase);

                        info.Add(annotation);
                    }
                    reader.ReadEndElement();
                }
            }

            if (reader.IsStartElement("AnnotationType"))
            {
                _annotationType.Type = XmlUtility.ReadElementContentAsEnum(reader, "AnnotationType", AnnotationTypeEnum.Redaction);
            }

            if (reader.IsStartElement("HighlightColor"))
            {
                // Each color element holds four comma-space separated components, decoded by
                // ColorFromString.
                _annotationType.HighlightColor = ColorFromString(reader.ReadElementString());
            }

            if (reader.IsStartElement("RedactionColor"))
            {
                _annotationType.RedactionColor = ColorFromString(reader.ReadElementString());
            }

            if (reader.IsStartElement("StrikeOutColor"))
            {
                _annotationType.StrikeOutColor = ColorFromString(reader.ReadElementString());
            }

            if (reader.IsStartElement("UnderlineColor"))
            {
                _annotationType.UnderlineColor = ColorFromString(reader.ReadElementString());
            }

            // Convert.ToBoolean accepts the True/False text that bool.ToString writes, ignoring
            // case, and throws FormatException for anything else; if the element is absent,
            // ReadElementString throws XmlException.
            _annotationError = Convert.ToBoolean(reader.ReadElementString("AnnotationError"));

            // This is checked by reader.Name rather than IsStartElement, so input without this
            // element keeps the current protection value.
            if (reader.Name == "AnnotationProtection")
            {
                _annotationProtection = XmlUtility.ReadElementContentAsEnum<AnnotationProtection>(reader, "AnnotationProtection");
            }            
            
            // Assigning through the property replaces the list and, since info is always a new
            // list, raises one change notification.
            this.Annotations = info;
        }

        /// <summary>
        /// Writes the base properties, then every entry, the type, all four colors whatever the
        /// type, the error flag and the protection, in the order OnReadSessionXmlProperties
        /// expects; reordering either side breaks loading.
        /// </summary>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
              
            writer.WriteStartElement("Annotations");
            foreach (AutoAnnotationInformation annotation in this.Annotations)
            {
                writer.WriteStartElement("Annotation");
                writer.WriteElementString("Name", annotation.Name);
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "RegExp", annotation.RegExp);
                XmlUtility.WriteElementString(writer, "MatchCase", annotation.MatchCase);
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "Description", annotation.Description);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteElementString("AnnotationType", _annotationType.Type.ToString());
            writer.WriteElementString("HighlightColor", ColorToString(_annotationType.HighlightColor));
            writer.WriteElementString("RedactionColor", ColorToString(_annotationType.RedactionColor));
            writer.WriteElementString("StrikeOutColor", ColorToString(_annotationType.StrikeOutColor));
            writer.WriteElementString("UnderlineColor", ColorToString(_annotationType.UnderlineColor));
            writer.WriteElementString("AnnotationError", this.AnnotationError.ToString());
            writer.WriteElementString("AnnotationProtection", AnnotationProtection.ToString());
        }

        /// <summary>
        /// Writes a reduced form without calling the base. Each entry becomes attributes, with the
        /// Name attribute taken from the entry's Description and the entry's Name left out, and
        /// only the color belonging to the selected type is written.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Annotations");
            foreach (AutoAnnotationInformation annotation in this.Annotations)
            {
                writer.WriteStartElement("Annotation");
                XmlUtility.WritePreserveTextAttribute(writer);
                writer.WriteAttributeString("Name", annotation.Description);
                writer.WriteAttributeString("Regexp", annotation.RegExp);
                writer.WriteAttributeString("MatchCase", annotation.MatchCase.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteElementString("AnnotationType", _annotationType.Type.ToString());

            // The Highlight check stands apart from the if/else chain below, but for a given type
            // only one branch matches, so one Color element is written, and none for a type
            // outside these four.
            if (_annotationType.Type == AnnotationTypeEnum.Highlight)
            {
                writer.WriteElementString("Color", ColorToString(_annotationType.HighlightColor));
            }

            if (_annotationType.Type == AnnotationTypeEnum.Redaction)
            {
                writer.WriteElementString("Color", ColorToString(_annotationType.RedactionColor));
            }
            else if (_annotationType.Type == AnnotationTypeEnum.Strikeout)
            {
                writer.WriteElementString("Color", ColorToString(_annotationType.StrikeOutColor));
            }
            else if (_annotationType.Type == AnnotationTypeEnum.Underline)
            {
                writer.WriteElementString("Color", ColorToString(_annotationType.UnderlineColor));
            }

            writer.WriteElementString("AnnotationError", this.AnnotationError.ToString());
            writer.WriteElementString("AnnotationProtection", this.AnnotationProtection.ToString());
        }

        /// <summary>
        /// Parses the "A, R, G, B" text written by ColorToString; for example "255, 0, 128, 0"
        /// gives opaque green (A 255, R 0, G 128, B 0). Null or empty text gives Color.Empty. The
        /// separator must be exactly comma plus space. A missing part throws
        /// IndexOutOfRangeException, non-numeric parts throw FormatException, and components
        /// outside 0 to 255 make FromArgb throw ArgumentException.
        /// </summary>
        private System.Drawing.Color ColorFromString(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString))
            {
                string[] result = colorString.Split(new string[] { ", " }, StringSplitOptions.None);
                int a = Int32.Parse(result[0]);
                int r = Int32.Parse(result[1]);
                int g = Int32.Parse(result[2]);
                int b = Int32.Parse(result[3]);

                return System.Drawing.Color.FromArgb(a, r, g, b);
            }
            else
            {
                return System.Drawing.Color.Empty;
            }
        }

        private string ColorToString(System.Drawing.Color color)
        {
            // Color names are not kept: Color.Red becomes "255, 255, 0, 0". Color.Empty becomes
            // "0, 0, 0, 0", which ColorFromString reads back as a transparent color that is not
            // Color.Empty.
            return String.Format("{0}, {1}, {2}, {3}", color.A, color.R, color.G, color.B);
        }

        #region Private members

        /// <summary>
        /// These are backing fields; the session reader sets _annotationType, _annotationError and
        /// _annotationProtection directly, bypassing the setters' notifications.
        /// </summary>
        private List<AutoAnnotationInformation> _annotations;
        private bool _annotationError;
        private AnnotationTypeInformation _annotationType;
        private AnnotationProtection _annotationProtection;

        #endregion

        /// <summary>
        /// Browsable(false) and EditorBrowsable(Never) keep this override out of the edit panel
        /// that shows the other properties.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Boolean IsTextRelevant
        {
            get
            {
                // Ever after auto-annotate, the page geometry has not changed.
                return true;
            }
        }
    }
    #endregion

    #region AutoAnnotatePagedProcessProxy class
    /// <summary>
    /// Annotate occurence of recipe(s) within the document
    /// </summary>
    // Sort Order 1: PageRange
    [SerializationProcessConverter(ProcessCategoryTypes.PagedDocument, ProcessCategoryTypes.Image, typeof(AutoAnnotateProcessProxy))]
    [SRDisplayName("AutoAnnotateProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("AutoAnnotateProcessDesc")]
    [SRBitmap("AutoAnnotateIcon")]
    public sealed class AutoAnnotatePagedProcessProxy : AutoAnnotateProcessProxy, IPageRange
    {
        /// <summary>
        /// Overridden only to attach attributes: Sortable(1) puts the page range before the
        /// inherited settings and Browsable(true) makes it visible, while get and set just forward
        /// to the base.
        /// </summary>
        [Sortable(1), Browsable(true)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", ShowInstructions = true)]
        public override string PageRange
        {
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }
    }     
    #endregion
}
