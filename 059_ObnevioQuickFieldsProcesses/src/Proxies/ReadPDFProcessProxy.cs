using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.Processes.PDF;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a process that can read PDF Form content into tokens, and optionally flatten the content.
    /// </summary>
    [SRDisplayName("ReadPDFProcessDisplayName")]
    [SRDescription("ReadPDFProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("ReadPDFIcon")]
    [SRBeforeProcessImage("ReadPDFBeforeImage")]
    [SRAfterProcessImage("ReadPDFAfterImage")]
    [DesignerCategory("preprocess")]
    [ProcessTypeConversion(ProcessCategoryTypes.Preprocess)]
    [ProcessSupport(false, false, SupportLies = false)]
    [HelpTopic(Keyword = "Retrieve PDF Form Content")]
    [ProcessContext(ModifyImage = false)]
    [BPItem(true, false)]
    [MasterFormDesigner(typeof(MasterPdfForm), MaxMasterForms = 1, MasterFormRequired = true, DefaultImportExtension = "pdf")]
    [System.ComponentModel.Designer(typeof(MasterPDFFormContainerItemDesigner), typeof(BPItemDesigner))]
    public class ReadPDFProcessProxy : ProcessProxy, IMasterFormContainer
    {
        #region Fields

        /// <summary>
        /// Backs FlattenFields; only Flatten and DoNothing are set through that property, and a
        /// session read leaves DoNothing when no PDFPostProcess element is present.
        /// </summary>
        private PDFPostProcessType postProcessingType;
        /// <summary>
        /// Holds at most one master form, and only slot 0 is ever read or written by this class.
        /// </summary>
        private MasterFormContainer formContainer;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReadPDFProcessProxy()
            : base("QFReadPDFFields.BPProcessEx.1")
        {
            // The container is created once here and never replaced, so members that index it need
            // no null check on the container itself.
            formContainer = new MasterFormContainer(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the master form.
        /// </summary>
        [Sortable(1)]
        [SRDisplayName("MasterFormDisplayName")]
        [HREditPanelHelpItem("MasterForm_Title", "MasterForm_Text", 1)]
        [EditControl(typeof(MasterPDFEditControl), false)]
        public MasterPdfForm MasterPDF
        {
            get
            {
                // An empty container means no master form has been chosen yet, so callers must
                // handle null.
                if (formContainer.Count < 1)
                {
                    return null;
                }
                else
                {
                    // A slot 0 item that is not a MasterPdfForm also yields null here.
                    return formContainer[0] as MasterPdfForm;
                }
            }
            set
            {
                // The old value is captured before the container changes so the change
                // notification can report it.
                MasterPdfForm oldValue = MasterPDF;
                if (value == null)
                {
                    // Assigning null empties the whole container, not just slot 0.
                    formContainer.Clear();
                }
                else
                {
                    // The first assignment adds the form and later ones replace slot 0, keeping
                    // the count at one or less.
                    if (formContainer.Count < 1)
                    {
                        formContainer.Add(value);
                    }
                    else
                    {
                        formContainer[0] = value;
                    }
                }

                OnPropertyChanged("MasterPDF", oldValue, value);

            }
        }

        /// <summary>
        /// Gets or sets a value that indicates if the form fields should be flattened after processing
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("PDFPostProcessingType_Name")]
        [SRInstructions("PDFPostProcessingType_Instructions")]
        [EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]

        public bool FlattenFields
        {
            get
            {
                // This is true only for Flatten, so any other post-process type reads as false.
                return (this.PostProcessingType == PDFPostProcessType.Flatten);
            }

            set
            {
                // Clearing the checkbox sets DoNothing and discards any other post-process type
                // that was set.
                this.PostProcessingType = (value ? PDFPostProcessType.Flatten : PDFPostProcessType.DoNothing);
            }
        }

        /// <summary>
        /// Gets or sets the post-processing type of the PDF.
        /// </summary>
        [Browsable(false)]
        public PDFPostProcessType PostProcessingType
        {
            get
            {
                return postProcessingType;
            }

            set
            {
                // Notification fires only on a real change; the event name is "PDFPostProcess",
                // not the property name.
                if (postProcessingType != value)
                {
                    PDFPostProcessType oldValue = this.PostProcessingType;
                    postProcessingType = value;
                    OnPropertyChanged("PDFPostProcess", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets a collection of MasterForms that this process uses.
        /// </summary>
        [Browsable(false)]
        public MasterFormContainer MasterForms
        {
            get { return formContainer; }
        }

        #endregion

        #region ProcessProxy Overrides

        /// <summary>
        /// Adds the token of a form field (the field list gives them while the tokens are rebuilt).
        /// </summary>
        internal void AddFieldToken(Token token)
        {
            AddToken(token);
        }

        /// <summary>
        /// Gets the tokens contained by this proxy.
        /// </summary>
        /// <returns></returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Tokens are rebuilt from scratch on every call, so the result always reflects the
            // current form.
            ClearTokens();
            
            if (formContainer != null &&
                formContainer.Count > 0)
            {
                // If slot 0 is not a MasterPdfForm this is null and the next PDFFields access will
                // throw.
                MasterPdfForm form = formContainer[0] as MasterPdfForm;

                // The validation token name combines the process name and the match suffix, e.g. a
                // process "Read1" gives "Read1_" followed by PDFUtility.PDFMatchTokenName.
                AddToken(new Token(string.Format("{0}_{1}", this.Name, PDFUtility.PDFMatchTokenName), TokenType.PDFValidation, this, this.Name));

                // The field list is cloned and sorted so the stored field order on the form is
                // left unchanged.
                PDFFieldProxyCollection fields = form.PDFFields.Clone();
                fields.Sort(PDFFieldProxyCompareOptions.GroupBottomToTop_RowLeftToRight);
                fields.AddTokens(this);

                foreach (PDFFieldGroup group in form.PDFGroups)
                {
                    // Each PDF group becomes one multi-valued token named after the group.
                    AddToken(new Token(group.Name, TokenType.MultipleValues | TokenType.CustomNamevalue, this, Name, true));
                }
            }

            return base.GetTokens();
        }

        /// <summary>
        /// Called when session properties are being read.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // An empty element holds neither the post-process type nor the form, so the reader is
            // moved past it and all values stay as they were.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            MasterPdfForm mpdf = null;

            if (formContainer.Count > 0)
            {
                // An existing form is read into in place rather than replaced.
                mpdf = (MasterPdfForm)formContainer[0];
            }
            else
            {
                // A form is created before reading so that ReadXml has a target, since this
                // process requires a master form.
                mpdf = new MasterPdfForm();
                formContainer.Add(mpdf);
            }

            // The elements are read in the order they are written: PDFPostProcess first, then
            // MasterPdfForm.
            if (reader.Name == "PDFPostProcess")
            {
                this.PostProcessingType = reader.ReadElementContentAsEnum<PDFPostProcessType>();
            }
            else
            {
                // When the element is absent, post-processing defaults to DoNothing.
                this.PostProcessingType = PDFPostProcessType.DoNothing;
            }

            if (reader.Name == "MasterPdfForm")
            {
                ((ISessionXmlSerialize)mpdf).ReadXml(reader, version, provider);
            }
        }

        /// <summary>
        /// Writes XML to be persisted.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // The order of elements here must match the order OnReadSessionXmlProperties expects.
            writer.WriteElementStringForEnum<PDFPostProcessType>("PDFPostProcess", this.PostProcessingType);

            if (formContainer.Count > 0)
            {
                ((ISessionXmlSerialize)formContainer[0]).WriteXml(writer, provider);
            }
        }

        /// <summary>
        /// Writes to the published xml.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);
            // Published XML stores the enum as its integer value, while session XML uses
            // WriteElementStringForEnum.
            writer.WriteElementString("PDFPostProcess", (int)this.PostProcessingType);

            if (formContainer.Count > 0)
            {
                (formContainer[0] as MasterPdfForm).PublishProperties(writer, provider);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this process has anything to do with EDoc Metadata.  
        /// </summary>
        /// <remarks>
        /// This is a UI integration hint to enable or disable certain features.
        /// </remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsEDocRelevant
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this process has anything to do with the image.  
        /// </summary>
        /// <remarks>
        /// This is a UI integration hint to enable or disable certain features.
        /// </remarks>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsImageRelevant
        {
            get { return false; }
        }
        #endregion
    }
}
