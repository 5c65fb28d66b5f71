/*
 * Defines process proxies that configure, save, restore and publish settings for form extraction
 * and form identification, plus the master-form type that identification keeps. The extraction
 * proxy holds two enum-with-amount settings, and the paged variant adds a page range. The
 * identification proxy owns a container of master forms, each with an alignment, a preprocess
 * choice, a confidence level and one optional sift zone. Each proxy writes session XML in a fixed
 * element order that its reader consumes in the same order. It then flattens the same state into a
 * counted property bag, where the declared count must equal the number of elements written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// The SerializationProcessConverter here and the one on FormExtractionPagedProcessProxy point
	/// at each other, Primary to Paged and Paged to Primary, so a saved process can be converted in
	/// either direction.
	/// </summary>
	[SRDisplayName("FormExtractionProcessDisplayName")]
	[SRDescription("FormExtractionProcessDesc")]
	[SRCategory("FormsProcessingCategory")]
	[SRBitmap("FormExtractionIcon")]
	[SRBeforeProcessImage("FormExtractionBeforeImage")]
	[SRAfterProcessImage("FormExtractionAfterImage")]
	[DesignerCategory("preprocess|identification")]
	[ProcessType(ProcessTypes.Serialization)]
	[SerializationProcessConverter(ProcessCategoryTypes.Primary, ProcessCategoryTypes.Paged, typeof(FormExtractionPagedProcessProxy))]
	[LicenseFlag("Form Extraction")]
	[ProcessSupport(false,false)]
	[HelpTopic(Keyword = "Form Extraction")]
	[ProcessContext(ModifyImage = true)]
	public class FormExtractionProcessProxy : FormProcessProxyBase
	{
		#region initialization

		/// <summary>
		/// The process ID string is handed to the base proxy; the two settings start at Medium and
		/// Light.
		/// </summary>
		public FormExtractionProcessProxy()
			: base("QFFormExtract.BPProcessEx.1")
		{
			// The data value 4 equals what GetLineCleanupAmount returns for Medium, so the numeric
			// field and the preset agree from the start.
			lineCleanup = new EnumWithData<LineCleanup, int>(LineCleanup.Medium, 4);
			// Likewise, 20 is the amount GetReconstructionAmount yields for Light.
			characterReconstruction = new EnumWithData<CharacterReconstruction, int>(CharacterReconstruction.Light, 20);
		}

		#endregion initialization

		#region Configuration Properties

		/// <summary>
		/// Line Cleanup property, specifies the amount of line noise to remove.
		/// </summary>
		[Sortable(2)]
		[SRDisplayName("LineCleanupDisplayName")]
		[SRInstructions("LineCleanupInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineCleanup), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelp("LineNoise_Title", "LineNoise_Text")]
		public EnumWithData<LineCleanup, int> Cleanup
		{
			get
			{
				return this.lineCleanup;
			}
			set
			{
				// Change notification is raised only when the EnumWithData inequality operator
				// reports a difference, so assigning an equal value fires no event.
				if (this.lineCleanup != value)
				{
					// The old value is captured before the field is overwritten so the change
					// event can carry both old and new values.
					EnumWithData<LineCleanup, int> prev = this.lineCleanup;
					this.lineCleanup = value;
					OnPropertyChanged("Cleanup", prev, value);
				}
			}
		}

		/// <summary>
		/// Character Reconstruction property, specifies the amount of character reconstruction to perform.
		/// </summary>
		[Sortable(5)]
		[SRDisplayName("CharacterReconstructionDisplayName")]
		[SRInstructions("CharacterReconstructionInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(CharacterReconstruction), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelp("LineReconstruction_Title", "LineReconstruction_Text")]
		public EnumWithData<CharacterReconstruction, int> Reconstruction
		{
			get
			{
				return this.characterReconstruction;
			}
			set
			{
				// Same pattern as Cleanup: notify only on an actual change, passing the previous
				// and new values.
				if (this.characterReconstruction != value)
				{
					EnumWithData<CharacterReconstruction, int> prev = this.characterReconstruction;
					this.characterReconstruction = value;
					OnPropertyChanged("Reconstruction", prev, value);
				}
			}
		}

		/// <summary>
		/// Hidden from the property grid; extraction does not offer zone editing.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected override bool SupportsZones
		{
			get
			{
				return false;
			}
		}

		#endregion Configuration Properties

		#region Serialization

		/// <summary>
		/// The base properties are read first because OnWriteSessionXmlProperties writes them
		/// first; the element order here must mirror that writer exactly.
		/// </summary>
		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);

			// ReadElementContentAsEnum checks the element name, but the next call does not.
			LineCleanup cleanupEnum = reader.ReadElementContentAsEnum<LineCleanup>("LineCleanup");
			// This reads whatever element comes next, which the writer guarantees is
			// CleanupSpecifiedValue; reordering the writer would silently feed the wrong number
			// here.
			int cleanupData = reader.ReadElementContentAsInt();
			this.lineCleanup = new EnumWithData<LineCleanup, int>(cleanupEnum, cleanupData);

			// Same two-step read: the named Reconstruction element, then its unnamed
			// ReconstructionSpecifiedValue sibling.
			CharacterReconstruction reconstructionEnum = reader.ReadElementContentAsEnum<CharacterReconstruction>("Reconstruction");
			int reconstructionData = reader.ReadElementContentAsInt();
			this.characterReconstruction = new EnumWithData<CharacterReconstruction, int>(reconstructionEnum, reconstructionData);
		}

		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// Each setting is written as its enum name followed by its numeric data, which is the
			// order the reader expects.
			writer.WriteElementString("LineCleanup", this.lineCleanup.EnumValue.ToString());
			XmlUtility.WriteElementString(writer, "CleanupSpecifiedValue", this.lineCleanup.EnumData);
			writer.WriteElementString("Reconstruction", this.Reconstruction.EnumValue.ToString());
			XmlUtility.WriteElementString(writer, "ReconstructionSpecifiedValue", this.Reconstruction.EnumData);
		}

		#endregion Serialization

		#region IBPPropertyBagAdapter Members

		/// <summary>
		/// Publishes a fixed set of seven properties for the extraction engine, turning the
		/// alignment flags into booleans and the presets into plain amounts.
		/// </summary>
		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnPublishProperties(writer, provider);
			// The count of 7 must match the number of property elements written below.
			writer.WritePropertyBagStartElement(7);
			// Alignment is a flags value, so each option is tested separately; for example
			// Lines|Text yields Lines True, Text True, Sift False.
			bool bLineCleanup = (this.Alignment.EnumValue & CleanupAlignmentWithSift.Lines) == CleanupAlignmentWithSift.Lines;
			bool bTextAlignment = (this.Alignment.EnumValue & CleanupAlignmentWithSift.Text) == CleanupAlignmentWithSift.Text;
			bool bSiftAlignment = (this.Alignment.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift;
			writer.WritePropertyElement("Lines", bLineCleanup ? bool.TrueString : bool.FalseString);
			writer.WritePropertyElement("Text", bTextAlignment ? bool.TrueString : bool.FalseString);
			writer.WritePropertyElement("Sift", bSiftAlignment ? bool.TrueString : bool.FalseString);
			// This reads the first master form, so at least one form must be in the container when
			// properties are published.
			writer.WritePropertyElement("MasterForm", this.FormContainer[0].Filename);
			writer.WritePropertyElement("ProcessType", "Extraction");
			// The published value is the resolved amount, not the enum name; Medium publishes 4
			// and Specified publishes the user's number.
			writer.WritePropertyElement("LineCleanup", this.GetLineCleanupAmount());
			writer.WritePropertyElement("Reconstruction", this.GetReconstructionAmount());
			writer.WritePropertyBagEndElement();
		}

		#endregion IBPPropertyBagAdapter Members

		#region Fields

		private EnumWithData<LineCleanup, int> lineCleanup;
		private EnumWithData<CharacterReconstruction, int> characterReconstruction;

		#endregion Fields 

		#region helper methods

        /// <summary>
        /// Maps the reconstruction preset to an amount: Specified returns its own data, None 0,
        /// Minimum 10, Light 20, and any other level 30.
        /// </summary>
        private int GetReconstructionAmount()
        {
            // Only Specified uses EnumData; for every other level the stored data is ignored.
            if (this.characterReconstruction.EnumValue == CharacterReconstruction.Specified)
                return this.characterReconstruction.EnumData;
            else if (this.characterReconstruction.EnumValue == CharacterReconstruction.None)
                return 0;
            else if (this.characterReconstruction.EnumValue == CharacterReconstruction.Minimum)
                return 10;
            else if (this.characterReconstruction.EnumValue == CharacterReconstruction.Light)
                return 20;
            else
                return 30;
        }

        /// <summary>
        /// Maps the cleanup preset to an amount: Specified returns its own data, Low 2, Medium 4,
        /// and any other level 8.
        /// </summary>
        private int GetLineCleanupAmount()
        {
            if (this.lineCleanup.EnumValue == LineCleanup.Specified)
                return this.lineCleanup.EnumData;
            else if (this.lineCleanup.EnumValue == LineCleanup.Low)
                return 2;
            else if (this.lineCleanup.EnumValue == LineCleanup.Medium)
                return 4;
            else
                return 8;
        }

		#endregion helper methods
	}

    //
    // FormExtractionPagedProcess
    //
    #region FormExtractionPagedProcess

    [SRDisplayName("FormExtractionProcessDisplayName")]
    [SRCategory("FormsProcessingCategory")]
    [SRBitmap("FormExtractionIcon")]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.Primary, typeof(FormExtractionProcessProxy))]
    public sealed class FormExtractionPagedProcessProxy : FormExtractionProcessProxy, IPageRange
    {
        /// <summary>
        /// A new paged process starts on page "1"; the base class stores and interprets the range.
        /// </summary>
        public FormExtractionPagedProcessProxy() 
        {
            PageRange = "1";
        }
        #region Overriden Properties
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [Sortable(1)]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [System.ComponentModel.Browsable(true)]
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

        #endregion
    }
#endregion

    //
    // FormIdentificationPreProcess
    //
    #region FormIdentificationPreProcess
    [SRDisplayName("FormIdentificationProcessDisplayName")]
    [SRDescription("FormIdentificationProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("FormIdentificationIcon")]
    [MasterFormDesigner(typeof(FormIDMasterForm), MaxMasterForms = 16, MasterFormRequired = false)]
    [System.ComponentModel.Designer(typeof(FormIdPreProcessDesigner), typeof(BPItemDesigner))]
    [DesignerCategory("preprocess")]
    [ProcessTypeConversion(ProcessCategoryTypes.Serialization)]
    [LicenseFlag("Form Identification")]    
    [HelpTopic(Keyword = "Form Identification")]
    public sealed class FormIdentificationPreProcessProxy : FormProcessProxy
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the FormIdentificationPreProcessProxy class.
        /// </summary>
        public FormIdentificationPreProcessProxy()
            : base(
            "QFFormID.BPProcessEx.1",   // processID
            true,                       // createMasterForm
            false)                      // useCurrentImage
        {
        }

        #endregion constructor

        #region public properties

        /// <summary>
        /// FormContainer property, this property is a concrete MasterFormContainer. 
        /// </summary>
        [Sortable(1)]
        [SRDisplayName("MasterFormDisplayName")]
        [HREditPanelHelpItem("MasterForm_Title", "MasterForm_Text", 1)]
        [EditControl(typeof(ProcessIDMasterFormEditControl), false)]
        public override MasterFormContainer FormContainer
        {
            // The getter only passes through; the override attaches the master-form edit control
            // and help to the container.
            get
            {
                return base.FormContainer;
            }
        }

        /// <summary>
        /// The getter builds a fresh default on every call and the setter discards its value, so
        /// this proxy's alignment is always Lines|Text with the default zone rectangle.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> Alignment
        {
            get
            {
                return DefaultFormAlignment;
            }
            set
            {
            }
        }

        /// <summary>
        /// Hidden from the property grid; zones for this process live on each master form, not on
        /// the proxy.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected override bool SupportsZones { get { return false; } }

        #endregion public properties

        #region private properties

        /// <summary>
        /// Gets the default EnumWithData(FormIDConfidence, int) for the master form.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private EnumWithData<FormIDConfidence, int> DefaultFormConfidence
        {
            get
            {
                // Medium with 75 matches the threshold GetConfidence assigns to Medium.
                return new EnumWithData<FormIDConfidence, int>(FormIDConfidence.Medium, 75);
            }
        }

        /// <summary>
        /// Gets the default EnumWithData(CleanupAlignmentWithSift, RectangleWithUnit) for the master form.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> DefaultFormAlignment
        {
            get
            {
                // The default has no Sift flag, so new master forms publish no sift coordinates
                // until the user adds Sift; the rectangle is the template's default location and
                // size in pixels.
                return new EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit>(CleanupAlignmentWithSift.Lines |
                                                                                    CleanupAlignmentWithSift.Text,
                                                                                    new RectangleWithUnit(ZoneExUnitEnum.ZONE_EX_UNIT_PIXEL,
                                                                                                         new Rectangle(Zones.Template.DefaultZoneLocation,
                                                                                                                       Zones.Template.DefaultZoneSize)));
            }
        }

        /// <summary>
        /// Gets the default name for the master form.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private string DefaultFormName
        {
            get
            {
                return Resources.DefaultMasterFormName;
            }
        }
        #endregion private properties

        #region public methods

        /// <summary>
        /// Exposes one token, the process name, typed as IDName.
        /// </summary>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>();
            tokens.Add(new Token(this.Name, TokenType.IDName));

            return tokens.AsReadOnly();
        }

        /// <summary>
        /// Creates a new master form with form identification default properties.
        /// </summary>
        /// <param name="setProperties">True if the DefaultMasterForm property should be set to the new master form.</param>
        /// <returns>The new master form.</returns>
        internal MasterForm CreateNewMasterForm(bool setProperties)
        {
            // The container creates the form, and the result is then given identification
            // defaults; a form of any other type would come back as null from the as cast.
            FormIDMasterForm item = this.FormContainer.CreateDefaultMasterForm(setProperties) as FormIDMasterForm;
            InitializeMasterForm(item);
            return item;
        }

        /// <summary>
        /// Initializes a master form with form identification default properties.
        /// </summary>
        /// <param name="form">The master form to initialize.</param>
        internal void InitializeMasterForm(MasterForm form)
        {
            // The form must be a FormIDMasterForm; the property assignments below go through the
            // cast result.
            FormIDMasterForm item = form as FormIDMasterForm;
            item.Confidence = this.DefaultFormConfidence;
            // Because the Alignment getter ignores stored values, this always assigns the
            // Lines|Text default.
            item.Alignment = this.Alignment;

            string prefix = this.DefaultFormName;
            string name = this.DefaultFormName;
            int i = 1;
            // Setting ind to -1 restarts the scan after each rename, so a candidate is kept only
            // once no form carries it. For example, if forms named N and N1 exist, N becomes N1,
            // then N2, and a full pass finds no match.
            for (int ind = 0; ind < this.FormContainer.Count; ++ind)
            {
                if (FormContainer[ind].Name == name)
                {
                    name = prefix + i.ToString();
                    ++i;
                    ind = -1;
                }
            }
            item.Name = name;
        }
        #endregion public methods

        #region protected methods

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Optimization is read before the master forms, matching the writer; Enum.Parse throws
            // if the saved name is not an Optimization member.
            this.OptimizationType = (Optimization)Enum.Parse(typeof(Optimization), reader.ReadElementString("Optimization"));

            // The form list is read only when the reader is positioned on MasterForms; otherwise
            // no forms are added.
            if (reader.Name == "MasterForms")
            {
                // An empty MasterForms element has no end tag, so it is consumed with one Read and
                // the method stops there.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }

                // Steps past the MasterForms start tag onto the first child.
                reader.Read();
                do
                {
                    FormIDMasterForm masterForm = new FormIDMasterForm();
                    // ReadMasterForm from the base reads one form and calls
                    // ReadMasterFormAttributes for the identification-specific values.
                    this.ReadMasterForm(reader, version, provider, masterForm);
                    this.FormContainer.Add(masterForm);
                }
                while (reader.Name == "MasterForm" && reader.NodeType != XmlNodeType.None);
                // Consumes the closing MasterForms tag so the caller's reader is left after the
                // list.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Reads the form identification attributes of a master form from reader.
        /// </summary>
        /// <param name="reader">XMLReader for original process/master forms. </param>
        /// <param name="version">Version of Form Identification process in original package. </param>
        /// <param name="provider">Service provider for getting MasterForm control and schema. </param>
        /// <param name="form">Master form that receives the information read. </param>        
        protected override void ReadMasterFormAttributes(XmlReader reader, Version version, IServiceProvider provider, MasterForm form)
        {
            // Forms that are not FormIDMasterForm get only the base attributes.
            base.ReadMasterFormAttributes(reader, version, provider, form);
            FormIDMasterForm identificationForm = form as FormIDMasterForm;
            if (identificationForm != null)
            {
                form.Name = reader.GetAttribute("Name"); 
                // A missing PreprocessAlignment attribute falls back to None.
                identificationForm.PreprocessAlignment = XmlUtility.GetAttributeAsEnum<FormIDCleanupPreprocesses>(reader, "PreprocessAlignment", FormIDCleanupPreprocesses.None);
                CleanupAlignmentWithSift alignment = XmlUtility.GetAttributeAsEnum<CleanupAlignmentWithSift>(reader, "Alignment");               
             
                // Sift coordinates are present only when the saved alignment has the Sift flag,
                // which mirrors the HasSift test in WriteMasterFormAttributes.
                if ((alignment & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift)
                {
                    // Convert.ToInt32 on a missing attribute (null) yields 0.
                    int left = Convert.ToInt32(reader.GetAttribute("Left"));
                    int right = Convert.ToInt32(reader.GetAttribute("Right"));
                    int top = Convert.ToInt32(reader.GetAttribute("Top"));
                    int bottom = Convert.ToInt32(reader.GetAttribute("Bottom"));
                    // A missing Unit attribute falls back to pixels.
                    ZoneExUnitEnum unit = XmlUtility.GetAttributeAsEnum<ZoneExUnitEnum>(reader, "Unit", ZoneExUnitEnum.ZONE_EX_UNIT_PIXEL);
                    // Edges are turned into location and size: Left 10, Right 110, Top 20, Bottom
                    // 70 gives a rectangle at (10, 20) that is 100 wide and 50 high.
                    Rectangle rect = new Rectangle(left, top, right - left, bottom - top);
                    ((TextboxAnnotation)identificationForm.Zones[0]).Rectangle = rect;
                    identificationForm.Zones[0].UnitType = unit;
                    // The rectangle is stored both on the single zone and inside the alignment
                    // value, so the two agree after loading.
                    identificationForm.Alignment = new EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit>(alignment, new RectangleWithUnit(unit, rect));
                }
                else
                {
                    // Without Sift, the alignment keeps the saved flags but the template's default
                    // rectangle in pixels.
                    identificationForm.Alignment = new EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit>(alignment, new RectangleWithUnit(ZoneExUnitEnum.ZONE_EX_UNIT_PIXEL, Zones.Template.DefaultZoneRectangle));
                }

                FormIDConfidence conf = XmlUtility.GetAttributeAsEnum<FormIDConfidence>(reader, "Confidence");
                // The specified value is read whatever the level; only Specified uses it when
                // publishing.
                int confiData = XmlUtility.GetAttributeAsInt32(reader, "ConfidenceSpecifiedValue");
                identificationForm.Confidence = new EnumWithData<FormIDConfidence, int>(conf, confiData);
            }
        }

        /// <summary>
        /// Writes Optimization and then each master form inside a MasterForms element, which is the
        /// order OnReadSessionXmlProperties consumes.
        /// </summary>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteElementString("Optimization", this.OptimizationType.ToString());

            writer.WriteStartElement("MasterForms");
            for (int i = 0; i < this.FormContainer.Count; ++i)
            {
                // The direct cast requires every form in the container to be a FormIDMasterForm.
                FormIDMasterForm form = (FormIDMasterForm)this.FormContainer[i];
                this.WriteMasterForm(writer, provider, form);                
            }
            writer.WriteEndElement();
        }

        protected override void WriteMasterFormAttributes(XmlWriter writer, IServiceProvider provider, MasterForm form)
        {
            base.WriteMasterFormAttributes(writer, provider, form);
            FormIDMasterForm idForm = form as FormIDMasterForm;
            if (idForm != null)
            {
                // Attribute names here must match the names ReadMasterFormAttributes looks up.
                writer.WriteAttributeString("Name", form.Name);
                writer.WriteAttributeString("PreprocessAlignment", idForm.PreprocessAlignment.ToString());
                writer.WriteAttributeString("Alignment", idForm.Alignment.EnumValue.ToString());
                // Coordinates and unit are written only for sift forms; the reader skips them when
                // the Sift flag is absent.
                if (idForm.HasSift)
                {
                    XmlUtility.WriteAttributeString(writer, "Left", idForm.Zones[0].Left);
                    XmlUtility.WriteAttributeString(writer, "Right", idForm.Zones[0].Right);
                    XmlUtility.WriteAttributeString(writer, "Top", idForm.Zones[0].Top);
                    XmlUtility.WriteAttributeString(writer, "Bottom", idForm.Zones[0].Bottom);
                    XmlUtility.WriteAttributeString(writer, "Unit", idForm.Zones[0].UnitType);
                }
                writer.WriteAttributeString("Confidence", idForm.Confidence.EnumValue.ToString());
                XmlUtility.WriteAttributeString(writer, "ConfidenceSpecifiedValue", idForm.Confidence.EnumData);
            }
        }
        #endregion protected methods

        #region IBPPropertyBagAdapter Members

        /// <summary>
        /// Flattens every master form into numbered keys such as MasterFormPath0 and
        /// MasterFormName0, so the position in the container becomes part of each key.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);

            // The three fixed elements are Optimization, MasterFormCount and Preprocess.
            int initialCounter = 3; // Optimization, MasterFormCount, Preprocess
            // Each form adds four elements and each sift form four more; two forms with one sift
            // gives 3 + 8 + 4 = 15.
            writer.WritePropertyBagStartElement(initialCounter + (4 * this.FormContainer.Count) + 4 * this.CountSiftProcesses());            

            writer.WritePropertyElement("Optimization", this.OptimizationType.ToString());
            writer.WritePropertyElement("MasterFormCount", this.FormContainer.Count);
            for (int i = 0; i < this.FormContainer.Count; ++i)
            {
                writer.WritePropertyElement("MasterFormPath" + i.ToString(), this.FormContainer[i].Filename);
                writer.WritePropertyElement("MasterFormName" + i.ToString(), this.FormContainer[i].Name);
                FormIDMasterForm idForm = (FormIDMasterForm)this.FormContainer[i];
                // The alignment flags and the preprocess choice are joined by integer addition
                // into one published number.
                writer.WritePropertyElement("MasterFormAlign" + i.ToString(), (int)idForm.Alignment.EnumValue + (int)idForm.PreprocessAlignment);
                // Publishes the resolved threshold rather than the level name.
                writer.WritePropertyElement("MasterFormConfidence" + i.ToString(), GetConfidence(idForm.Confidence));
                // This condition must match the per-form test in CountSiftProcesses, or the
                // declared count in the start element would be off.
                if (idForm.HasSift)
                {
                    writer.WritePropertyElement("Left" + i.ToString(), idForm.Zones[0].Left);
                    writer.WritePropertyElement("Right" + i.ToString(), idForm.Zones[0].Right);
                    writer.WritePropertyElement("Top" + i.ToString(), idForm.Zones[0].Top);
                    writer.WritePropertyElement("Bottom" + i.ToString(), idForm.Zones[0].Bottom);
                }
            }
            // Preprocess is always published as True.
            writer.WritePropertyElement("Preprocess", bool.TrueString);
            writer.WritePropertyBagEndElement();            
        }

        /// <summary>
        /// Counts forms whose alignment has the Sift flag, so OnPublishProperties can size the
        /// property bag; items that are not FormIDMasterForm are skipped.
        /// </summary>
        private int CountSiftProcesses()
        {
            int siftCount = 0;
            foreach (MasterForm form in this.FormContainer)
            {
                FormIDMasterForm idForm = form as FormIDMasterForm;
                if (idForm != null)
                {
                    if (idForm.HasSift)
                        siftCount++;
                }
            }
            return siftCount;
        }

        /// <summary>
        /// Maps each confidence level to a threshold: Small 60, Medium 75, Specified uses its own
        /// value, and any other level 90.
        /// </summary>
        private int GetConfidence(EnumWithData<FormIDConfidence, int> confidence)
        {
            if (confidence.EnumValue == FormIDConfidence.Specified)
                return confidence.EnumData;
            else if (confidence.EnumValue == FormIDConfidence.Small)
                return 60;
            else if (confidence.EnumValue == FormIDConfidence.Medium)
                return 75;
            else
                return 90;
        }

        #endregion IBPPropertyBagAdapter Members        
    }

    /// <summary>
    /// Represents an individual recognized master form
    /// </summary>
    internal sealed class FormIDMasterForm : MasterForm, IZoneItem
    {
        #region constructors

        public FormIDMasterForm()
            : base()
        {
        }
        #endregion

        #region public properties

        /// <summary>
        /// Holds both the alignment flags and the sift rectangle; HasSift reads only the flags.
        /// </summary>
        public EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        public bool HasSift
        {
            get
            {
                // A form counts as sift only when the Sift bit is set, whatever other flags are
                // combined with it.
                return (this.alignment.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift;
            }
        }

        public FormIDCleanupPreprocesses PreprocessAlignment
        {
            get
            {
                return this.preprocesses;
            }
            set
            {
                this.preprocesses = value;
            }
        }

        public EnumWithData<FormIDConfidence, int> Confidence
        {
            get
            {
                return this.confidence;
            }
            set
            {
                this.confidence = value;
            }
        }

        /// <summary>
        /// The zone collection is built on first access, so Zones[0] is always available to
        /// callers, including the readers, writers and Clone.
        /// </summary>
        public ZoneCollection Zones
        {
            get
            {
                // Creation and initialization happen together, so the collection is never handed
                // out before its minimum zones exist.
                if (this.zones == null)
                {
                    this.zones = this.CreateZoneCollection();
                    this.InitializeZoneCollection(this.zones);
                }
                return this.zones;
            }
        }

        /// <summary>
        /// Gets whether the zones are shown on the image.
        /// </summary>
        [Browsable(false)]
        public bool ShowZones
        {
            get { return Zones.Visible; }
        }

        /// <summary>
        /// Gets the fewest and most zones, the limits of the zone template.
        /// </summary>
        [Browsable(false)]
        public int MinimumZones
        {
            get { return Zones.Template.MinimumZones; }
        }

        [Browsable(false)]
        public int MaximumZones
        {
            get { return Zones.Template.MaximumZones; }
        }

        /// <summary>
        /// Suggests a name for the zone to add next.
        /// </summary>
        public string SuggestNewZoneName()
        {
            // Delegates to the zone collection, which applies the template's naming settings.
            return Zones.SuggestNewZoneName();
        }

        #endregion

        #region public methods
        /// <summary>
        /// Builds a new form and copies confidence, alignment, preprocess choice, name, image file,
        /// id and parent; the new form gets its own zone collection, and only the first zone's
        /// rectangle is copied into it.
        /// </summary>
        public FormIDMasterForm Clone()
        {
            FormIDMasterForm mf = new FormIDMasterForm();
            mf.Confidence = this.confidence;
            mf.Alignment = this.alignment;
            mf.PreprocessAlignment = this.preprocesses;
            ((TextboxAnnotation)mf.Zones[0]).Rectangle = ((TextboxAnnotation)this.Zones[0]).Rectangle;
            mf.Name = this.Name;
            mf.ImageFile = this.Filename;
            mf.Id = this.Id;
            mf.Parent = this.Parent;

            return mf;
        }
        #endregion

        #region protected method        
        private void InitializeZoneCollection(ZoneCollection zoneCollection)
        {
            // Initialize minimum number of zones.
            for (int i = 0; i < zoneCollection.Template.MinimumZones; ++i)
            {
                // With the template's minimum of one, this creates the single zone that every
                // Zones[0] access relies on.
                Zone zone = zoneCollection.CreateNewZone();
                zoneCollection.Add(zone);
            }
        }        
        #endregion

        #region private sub classes
        /// <summary>
        /// Zone template for master forms: exactly one zone, named from resources, drawn as a royal
        /// blue line.
        /// </summary>
        private class FormIdFormZonePropertiesTemplate : ZonePropertiesTemplate
        {
            /// <summary>
            /// Constructs a new zone properties template.
            /// </summary>
            /// <param name="settingsKey">When setting and getting settings to and from the settings
            /// store, this key uniquely identifies this group of settings.</param>
            public FormIdFormZonePropertiesTemplate(string settingsKey)
                : base(settingsKey)
            {
                // Minimum and maximum are both 1, so the collection holds exactly one zone and can
                // neither gain nor lose one.
                this.MinimumZones = 1;
                this.MaximumZones = 1;
                this.DefaultZoneName = Resources.SiftZoneName;
                // Unique zone names are turned off, which does not matter here since only one zone
                // can exist.
                this.UseUniqueZoneNames = false;
                this.DefaultLineColor = Color.RoyalBlue;
                this.DefaultLineStyle = 1;
            }
        }
        #endregion
        #region initialization

        private ZoneCollection CreateZoneCollection()
        {
            ZoneCollection zones = this.CreateZoneCollectionObject();

            // The collection is named Alignment, since its zone is the sift rectangle used for
            // alignment.
            zones.Name = "Alignment";

            return zones;
        }

        private ZoneCollection CreateZoneCollectionObject()
        {
            return new ZoneCollection(this, this.CreateZonePropertiesTemplate());
        }

        /// <summary>
        /// Creates a ZonePropertiesTemplate to specify how BPZones should be configured
        /// on this master form.
        /// </summary>
        private Obnevio.BatchProcessor.ComponentModel.Design.ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The type's full name is used as the settings key, so every FormIDMasterForm shares
            // one group of stored zone settings.
            return new FormIdFormZonePropertiesTemplate(this.GetType().FullName);
        }
        
        #endregion

        #region private
        /// <summary>
        /// Backing fields for the public properties; zones stays null until Zones first builds it.
        /// </summary>
        private EnumWithData<CleanupAlignmentWithSift, RectangleWithUnit> alignment;
        private FormIDCleanupPreprocesses preprocesses;
        private EnumWithData<FormIDConfidence, int> confidence;
        private ZoneCollection zones;
        #endregion

    }
        #endregion
}
