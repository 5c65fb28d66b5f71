using System;
using Obnevio.Base;
using System.Drawing;
using Interop.BPINTERFACES10Lib;

namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    #region Annotation

    /// <summary>
    /// Base class for annotations
    /// </summary>
    public class Annotation : ICloneable
    {
        #region Fields

        /// <summary>
        /// Used to seed the ID property for each annotation
        /// </summary>
        private static int annotationIDSeed;

        /// <summary>
        /// The annotation data that is specifc to Obnevio
        /// </summary>
        private LfAnnotationData obnevioData;

        /// <summary>
        /// The Z-Order of the annotation
        /// </summary>
        private int zorder;

        /// <summary>
        /// The annotation type
        /// </summary>
        private BPAnnotationTypeEx annotationType = BPAnnotationTypeEx.bpUnknown;

        /// <summary>
        /// The design state of the annotation
        /// </summary>
        private AnnotationDesignState designState = AnnotationDesignState.Visible;

        /// <summary>
        /// An object associated to the annotation
        /// </summary>
        private string tag = string.Empty;

        /// <summary>
        /// An unique identifier for the annotation that stays constant across clones
        /// </summary>
        private int annotationId = ++annotationIDSeed;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an annotation object
        /// </summary>
        public Annotation()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the annotation type 
        /// </summary>
        [CLSCompliant(false)]
        virtual public BPAnnotationTypeEx AnnotationType
        {
            get
            {
                return this.annotationType;
            }
            set
            {
                this.annotationType = value;
            }
        }

        /// <summary>
        ///Gets or sets a general purpose member variable. 
        /// </summary>
        virtual public string Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Gets or sets the Obnevio-specific data for the annotation
        /// </summary>
        virtual public LfAnnotationData ObnevioData
        {
            get
            {
                return this.obnevioData;
            }
            set
            {
                this.obnevioData = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current annotation is read-only.
        /// </summary>
        virtual public bool IsReadOnly
        {
            get
            {
                return this.HasState(AnnotationDesignState.ReadOnly);
            }

            set
            {
                this.SetState(AnnotationDesignState.ReadOnly, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current annotation is selected.
        /// </summary>
        virtual public bool IsSelected
        {
            get
            {
                return this.HasState(AnnotationDesignState.Selected);
            }

            set
            {
                this.SetState(AnnotationDesignState.Selected, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current annotation is visible.
        /// </summary>
        virtual public bool IsVisible
        {
            get
            {
                return this.HasState(AnnotationDesignState.Visible);
            }

            set
            {
                this.SetState(AnnotationDesignState.Visible, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current annotation can be selected.
        /// </summary>
        virtual public bool CanBeSelected
        {
            get
            {
                return this.HasState(AnnotationDesignState.CanBeSelected);
            }
            set
            {
                this.SetState(AnnotationDesignState.CanBeSelected, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the current annotation has been modified.
        /// </summary>
        virtual public bool IsModified
        {
            get
            {
                return this.HasState(AnnotationDesignState.Modified);
            }
            set
            {
                this.SetState(AnnotationDesignState.Modified, value);
            }
        }

        /// <summary>
        /// Gets an identifier to uniquely identify the annotation
        /// </summary>
        virtual public int Id
        {
            get { return this.annotationId; }
            protected set { this.annotationId = value; }
        }

        /// <summary>
        /// Gets or sets an optional Z-Order for the annotation.
        /// Annotations will be drawn in acending order.
        /// </summary>
        public int ZOrder
        {
            get { return this.zorder; }

            // Set from outside only by LoadProperties; Clone copies the field directly.
            private set { this.zorder = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the designation state includes the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <returns></returns>
        virtual public bool HasState(AnnotationDesignState state)
        {
            // All bits of the state must be present: with a combined value, one set flag alone
            // gives false.
            return (designState & state) == state;
        }

        /// <summary>
        /// Creates a deep copy of the current annotation
        /// </summary>
        /// <returns>A deep copy of the annotation</returns>
        virtual public object Clone()
        {
            try
            {
                // Activator needs a public parameterless constructor on the runtime type; without
                // one the catch below makes Clone return null, so overrides check for null before
                // copying their own fields.
                Annotation newAnnotation = (Annotation)System.Activator.CreateInstance(this.GetType());
                newAnnotation.AnnotationType = this.AnnotationType;
                newAnnotation.ObnevioData = this.ObnevioData != null ? this.ObnevioData.Clone() : null;
                // The whole flag set is copied at once, so a clone keeps Selected, ReadOnly,
                // Modified and any subclass flags such as SeeThru.
                newAnnotation.designState = this.designState;
                newAnnotation.Tag = this.Tag;
                // The Id is copied rather than kept from the new seed, so a clone matches its
                // source in AnnotationCollection.GetAnnotationById.
                newAnnotation.Id = this.Id;
                newAnnotation.zorder = this.zorder;
                return newAnnotation;
            }
            catch
            {
            }
            // Any failure while creating or copying is swallowed, so null means the clone could
            // not be built.
            return null;
        }

        /// <summary>
        /// Creates an annotation markup element in the writer provided
        /// </summary>
        /// <param name="writer">The serialization mechanism</param>
        internal void Save(IBPXMLMarkup writer)
        {
            // The layout is an Annotation element holding the type's attributes, then an LfData
            // child; Load reads it back in the same order.
            writer.WriteStartElement("Annotation", string.Empty);
            this.SaveProperties(writer);
            writer.WriteStartElement("LfData", string.Empty);
            if (this.ObnevioData != null)
            {
                this.ObnevioData.SaveProperties(writer);
            }
            else
            {
                // A null ObnevioData is written as IsNil="1" so Load can tell it from an empty
                // one and leave the property null.
                writer.WriteAttribute("IsNil", "1");
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads the annotation properties from the specified xml Markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        internal void Load(IBPXMLMarkup reader)
        {
            // Any other current element is skipped without moving the reader, and the properties
            // keep their values.
            if (reader.GetCurrentElementName() == "Annotation")
            {
                this.LoadProperties(reader);
                if (reader.FindElement("LfData"))
                {
                    if (reader.ReadAttribute("IsNil") != "1")
                    {
                        this.ObnevioData = new LfAnnotationData();
                        this.ObnevioData.LoadProperties(reader);
                    }
                }
                // Runs even when LfData is missing, so the reader always moves past this
                // annotation.
                reader.ReadToNextElement();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this annotation should be saved.
        /// This will always return true, unless this class is overridden.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [should save]; otherwise, <c>false</c>.
        /// </value>
        virtual protected internal bool ShouldSave
        {
            // Subclasses override this to keep empty annotations out of the saved markup.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Save the properties to an Xml-based workflow markup element
        /// </summary>
        /// <param name="writer">The writer.</param>
        [CLSCompliant(false)]
        virtual protected internal void SaveProperties(IBPXMLMarkup writer)
        {
            // TypeName is written for the consumer of the markup only; LoadProperties reads the
            // numeric Type back instead.
            writer.WriteAttribute("TypeName", Annotation.ConvertTypeToString(this.AnnotationType));
            writer.WriteAttribute("Type", Convert.ToString((int)this.AnnotationType));
            writer.WriteAttribute("ZOrder", Convert.ToString(this.zorder));
            writer.WriteAttribute("Tag", this.Tag);
        }

        /// <summary>
        /// load the properties from an Xml-based workflow markup element
        /// </summary>
        /// <param name="reader">The reader.</param>
        [CLSCompliant(false)]
        virtual protected internal void LoadProperties(IBPXMLMarkup reader)
        {
            string strAnnotationType = reader.ReadAttribute("Type");
            // A missing attribute comes through Convert.ToInt32 as 0 when the reader returns null;
            // text that is not a number throws FormatException.
            this.AnnotationType = (BPAnnotationTypeEx)Convert.ToInt32(strAnnotationType);
            this.ZOrder = Convert.ToInt32(reader.ReadAttribute("ZOrder"));
            this.Tag = reader.ReadAttribute("Tag");
        }

        /// <summary>
        /// Sets the design state of the annotation.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="isSet">If set to <c>true</c>, the state is set; otherwise it is removed.</param>
        virtual protected void SetState(AnnotationDesignState state, bool isSet)
        {
            if (isSet == true)
            {
                this.designState |= state;
            }
            else
            {
                // Clears only the bits of state and leaves the other flags, e.g. clearing Selected
                // keeps Visible.
                this.designState = this.designState & ~state;
            }
        }

        /// <summary>
        /// Convert the data to base 64 format.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dataLength">Length of the data.</param>
        /// <returns></returns>
        private static string ConvertToBase64(byte[] data, int dataLength)
        {
            // Encodes the whole array; dataLength is not used.
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Convert a annotation type to a string accepted by Annotation workflow activity 
        /// </summary>
        /// <param name="type">The type.</param>
        private static string ConvertTypeToString(BPAnnotationTypeEx type)
        {
            switch (type)
            {
                case BPAnnotationTypeEx.bpHighlight:
                    return "Highlight";
                case BPAnnotationTypeEx.bpBlackout:
                    return "Redaction";
                case BPAnnotationTypeEx.bpStrikeout:
                    return "Strikeout";
                case BPAnnotationTypeEx.bpUnderline:
                    return "Underline";
                case BPAnnotationTypeEx.bpStickyNote:
                    return "StickyNote";
                case BPAnnotationTypeEx.bpAttachment:
                    return "Attachment";
                case BPAnnotationTypeEx.bpTextbox:
                    return "TextBox";
                case BPAnnotationTypeEx.bpBitmap:
                    return "Bitmap";
                case BPAnnotationTypeEx.bpLine:
                    return "Line";
                case BPAnnotationTypeEx.bpRectangle:
                    return "Rectangle";
                case BPAnnotationTypeEx.bpPolygon:
                    return "Polygon";
                case BPAnnotationTypeEx.bpCallout:
                    return "Callout";
                case BPAnnotationTypeEx.bpStamp:
                    return "Stamp";
                case BPAnnotationTypeEx.bpFreehand:
                    return "Freehand";
                // Types not listed, such as bpUnknown, are written as "Unknown".
                default:
                    return "Unknown";
            }
        }

        #endregion
    }
    #endregion
}
