/*
 * Holds the configuration of a barcode-reading process: reading regions, barcode type, scan
 * direction, minimum length, checksum use and ASCII conversion. Each public setter raises
 * OnPropertyChanged only when the value changes. The settings are written to and read back from
 * session XML in a fixed element order. They are also published as a property bag, where the
 * minimum-length choice is turned into a number. Which of two ProgIds the process reports is
 * decided once per application by looking for a particular file under the Windows folder. A nested
 * template limits zones to between 0 and 30, and a sealed subclass adds a page range that defaults
 * to "1".
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.IO;

using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.QuickFields.ComponentModel.Conditions;
using Obnevio.QuickFields.Processes.Proxies;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a process that reads barcodes from regions of a page.
    /// </summary>
    [SRDisplayNameAttribute("BarcodeProcessDisplayName")]
    [SRCategoryAttribute("ProcessesCategory")]
    [SRBitmapAttribute("BarcodeProcess")]
    [SRDescriptionAttribute("BarcodeProcessDesc")]
    [SerializationProcessConverter(ProcessCategoryTypes.RepositoryConnector, ProcessCategoryTypes.PagedProcess, typeof(BarcodePagedProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.RepositoryConnector, ProcessCategoryTypes.IdentificationProcess, typeof(BarcodeIdentificationProcessProxy))]
    [System.ComponentModel.Designer(typeof(FormattedConditionDesigner), typeof(IConditionExEditControlDesigner))]
    [ProcessSupport(false, false)]
    [LicenseFlag("Barcode")]
    [HelpTopic(Keyword = "Barcode")]
    [System.ComponentModel.DesignerCategory("preprocess")]
    public class BarcodeProcessProxy : MultiRegionIdentificationProcess
    {
        /// <summary>
        /// ProgId returns the first of these when CheckForBarcode91 finds its file, otherwise the
        /// second.
        /// </summary>
        private const string PixelBarcodeProgId = "PixBarcode.BPProcessEx";
        private const string SoftekBarcodeProgId = "QFBarcode.BPProcessEx.1";

        /// <summary>
        /// Backing fields for the public properties. OnReadSessionXmlProperties assigns them
        /// directly, so loading a session raises no property-change notifications.
        /// </summary>
        private BarcodeTypes barcodeType;
        private EnumWithData<MinimumLength, int> minimumLength;
        private BarcodeDirections barcodeDirection;
        private bool useChecksum;
        private bool convertToAscii;

        /// <summary>
        /// Static, so the file check in CheckForBarcode91 runs only on the first construction of
        /// any instance, and later instances and ProgId reuse the cached answer. It stays null
        /// until an instance is constructed.
        /// </summary>
        private static bool? usePixelBarcode;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeProcessProxy"/> class.
        /// </summary>
        public BarcodeProcessProxy()
            : base(string.Empty)
        {
            // Defaults are Code39, horizontal, a medium minimum length carrying the number 4, no
            // checksum, and ASCII conversion on. The 4 matches what OnPublishProperties emits for
            // Medium, so the default publishes a minimum length of 4.
            this.barcodeType = BarcodeTypes.Code39;
            this.barcodeDirection = BarcodeDirections.Horizontal;
            this.minimumLength = new EnumWithData<MinimumLength, int>(Obnevio.QuickFields.Processes.Proxies.MinimumLength.Medium, 4);
            this.useChecksum = false;
            this.convertToAscii = true;
            if (usePixelBarcode == null)
            {
                usePixelBarcode = CheckForBarcode91();
            }
        }

        #region Public Properties

        /// <summary>
        /// Gets the ProgId of the type that represents the process.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string ProgId
        {
            get
            {
                // The cast needs the cache to be filled, which holds whenever this is reached
                // through an instance, because the constructor sets it first.
                if ((bool)usePixelBarcode)
                {
                    return PixelBarcodeProgId;
                }
                return SoftekBarcodeProgId;
            }
        }
        /// <summary>
        /// Represents the ConfigurableProperty attribute for the Zones property.
        /// </summary>
        [Sortable(20)]
        [SRDisplayNameAttribute("BarcodeRegionDisplayName")]
        [SRInstructionsAttribute("BarcodeRegionInstructions")]
        [EditControl(typeof(BarcodeZonesEditControl), false, ShowInstructions = true)]
        [HREditPanelHelp("Barcode_Zones_Title", "Barcode_Zones_Text")]
        public override ZoneCollection Zones
        {
            get
            {
                // Overridden to attach the barcode zone editor and help text; the collection
                // itself comes from the base class.
                return base.Zones;
            }
        }

        /// <summary>
        /// Represents the ConfigurableProperty attribute for the BarcodeType property.
        /// </summary>
        [Sortable(30)]
        [SRDisplayNameAttribute("BarcodeTypeDisplayName")]
        [SRInstructionsAttribute("BarcodeTypeInstructions")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(Obnevio.QuickFields.Processes.Proxies.BarcodeTypes) }, false)]
        [HREditPanelHelp("Barcode_Type_Title", "Barcode_Type_Text")]
        public virtual BarcodeTypes BarcodeType
        {
            get
            {
                return this.barcodeType;
            }
            set
            {
                // Each setter compares before assigning, so OnPropertyChanged fires with the old
                // and new values only on a real change. Setting the current value again does
                // nothing.
                if (this.barcodeType != value)
                {
                    Obnevio.QuickFields.Processes.Proxies.BarcodeTypes oldValue = this.barcodeType;
                    this.barcodeType = value;
                    this.OnPropertyChanged("BarcodeType", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Represents the ConfigurableProperty attribute for the textDirection property.
        /// </summary>
        [Sortable(40)]
        [SRDisplayNameAttribute("BarcodeDirectionDisplayName")]
        [SRInstructionsAttribute("BarcodeDirectionInstructions")]
        [EditControl(typeof(Obnevio.QuickFields.Processes.Proxies.BarcodeDirectionEditControl), false)]
        [HREditPanelHelpItem("Barcode_DirectionHorz_Title", "Barcode_DirectionHorz_Text", 1)]
        [HREditPanelHelpItem("Barcode_DirectionVert_Title", "Barcode_DirectionVert_Text", 2)]
        [HREditPanelHelpItem("Barcode_DirectionBoth_Title", "Barcode_DirectionBoth_Text", 3)]
        public virtual BarcodeDirections BarcodeDirection
        {
            get
            {
                return this.barcodeDirection;
            }
            set
            {
                if (this.barcodeDirection != value)
                {
                    BarcodeDirections oldValue = this.barcodeDirection;
                    this.barcodeDirection = value;
                    this.OnPropertyChanged("BarcodeDirection", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Represents the ConfigurableProperty attribute for the Minimum Length property.
        /// </summary>
        [Sortable(50)]
        [SRDisplayNameAttribute("BarcodeMinimumLengthDisplayName")]
        [SRInstructionsAttribute("BarcodeMinimumLengthInstructions")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(Obnevio.QuickFields.Processes.Proxies.MinimumLength), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 1, 20 } }, false)]
        [HREditPanelHelp("Barcode_MinimumLength_Title", "Barcode_MinimumLength_Text")]
        public virtual EnumWithData<Obnevio.QuickFields.Processes.Proxies.MinimumLength, int> MinimumLength
        {
            get
            {
                // The editor attribute pairs the enum radio choices with a numeric control given
                // the values 1 and 20. The chosen number travels in EnumData next to the enum
                // choice.
                return this.minimumLength;
            }
            set
            {
                if (this.minimumLength != value)
                {
                    EnumWithData<Obnevio.QuickFields.Processes.Proxies.MinimumLength, int> oldValue = this.minimumLength;
                    this.minimumLength = value;
                    this.OnPropertyChanged("MinimumLength", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Represents the ConfigurableProperty attribute for the Use Check Sum property.
        /// </summary>
        [Sortable(60)]
        [SRDisplayNameAttribute("UseCheckSumDisplayName")]
        [SRInstructionsAttribute("UseCheckSumInstructions")]
        [EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]
        [HREditPanelHelp("Barcode_UseCheckSum_Title", "Barcode_UseCheckSum_Text")]
        public virtual bool UseCheckSum
        {
            get
            {
                return this.useChecksum;
            }
            set
            {
                if (this.useChecksum != value)
                {
                    bool oldValue = this.useChecksum;
                    this.useChecksum = value;
                    this.OnPropertyChanged("UseCheckSum", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Represents the ConfigurableProperty attribute for the ConvertToAscii property.
        /// </summary>
        [Sortable(70)]
        [SRDisplayNameAttribute("AsciiConversionDisplayName")]
        [SRInstructionsAttribute("AsciiConversionInstructions")]
        [EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]
        [HREditPanelHelp("Barcode_ConvertToAscii_Title", "Barcode_ConvertToAscii_Text")]
        public virtual bool ConvertToAscii
        {
            get
            {
                return this.convertToAscii;
            }
            set
            {
                if (this.convertToAscii != value)
                {
                    bool oldValue = this.convertToAscii;
                    this.convertToAscii = value;
                    this.OnPropertyChanged("ConvertToAscii", oldValue, value);
                }
            }
        }

        #endregion
        #region Base Class Overrides

        /// <summary>
        /// Gets or sets the identification condition.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override CompositeConditionEx IdentificationCondition
        {
            // Hidden from browsing; reads and writes pass straight through to the base condition.
            get { return base.IdentificationCondition; }
            set { base.IdentificationCondition = value; }
        }

        /// <summary>
        /// Gets a whether this process supports a zone name token.
        /// </summary>
        protected override bool SupportsNoZoneToken
        {
            // Returns true for this process and for the paged subclass, which does not override
            // it.
            get { return true; }
        }

        /// <summary>
        /// Creates the Zone Properties Template to use for this process.
        /// </summary>
        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The template's settings key is the runtime type's full name, so BarcodeProcessProxy
            // and BarcodePagedProcessProxy keep separate stored template options.
            return new BarcodeZonePropertiesTemplate(this.GetType().FullName);
        }
        /// <summary>
        /// Allows the subclass to initialize specific data as defined in its own XML session
        /// saved copy.
        /// </summary>
        /// <param name="reader">The source XmlReader object used to read the XML session data.</param>
        /// <param name="version">The version string of the file configuration namespace.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Base properties are read first, matching the writer. ReadElementString consumes
            // elements in sequence, so this order must stay the same as in
            // OnWriteSessionXmlProperties: BarcodeType, BarcodeDirection, the MinimumLength
            // wrapper, ConvertToAscii, UseChecksum. A missing, reordered or non-numeric element
            // makes this method throw.
            base.OnReadSessionXmlProperties(reader, version, provider);

            this.barcodeType = (Obnevio.QuickFields.Processes.Proxies.BarcodeTypes)Int32.Parse(reader.ReadElementString("BarcodeType"));
            // Direction is stored as its byte value. It is parsed as an int and narrowed to byte
            // before the enum cast.
            this.barcodeDirection = (Obnevio.QuickFields.Processes.Proxies.BarcodeDirections)(byte)Int32.Parse(reader.ReadElementString("BarcodeDirection"));

            // read data from minimum length tag
            reader.ReadStartElement("MinimumLength");
            // The inner MinimumLength element holds the enum name written by ToString, for example
            // Medium, and Enum.Parse turns that name back into the value. SpecifiedValue holds the
            // number, so a custom length survives the round trip. The outer element of the same
            // name is opened before and closed after these two reads.
            MinimumLength minimumLengthData = (Obnevio.QuickFields.Processes.Proxies.MinimumLength)Enum.Parse(typeof(MinimumLength), reader.ReadElementString("MinimumLength"));
            int minimumLengthValue = Int32.Parse(reader.ReadElementString("SpecifiedValue"));
            this.minimumLength = new EnumWithData<MinimumLength, int>(minimumLengthData, minimumLengthValue);
            reader.ReadEndElement();

            // Boolean.ToString writes True or False, and Boolean.Parse accepts those back.
            this.convertToAscii = Boolean.Parse(reader.ReadElementString("ConvertToAscii"));
            this.useChecksum = Boolean.Parse(reader.ReadElementString("UseChecksum"));
        }
        /// <summary>
        /// Allows the subclass to write its own defined XML session save data.
        /// </summary>
        /// <param name="writer">The target XmlWriter object used to write the XML session data.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // BarcodeType is stored as its integer value and BarcodeDirection as its byte value,
            // both as decimal text.
            writer.WriteElementString("BarcodeType", ((int)this.BarcodeType).ToString());
            writer.WriteElementString("BarcodeDirection", ((byte)this.BarcodeDirection).ToString());
            writer.WriteStartElement("MinimumLength");
            // Both parts of the minimum length are written even when the enum choice fixes the
            // number, for example Medium with 4.
            writer.WriteElementString("MinimumLength", this.MinimumLength.EnumValue.ToString());
            writer.WriteElementString("SpecifiedValue", this.MinimumLength.EnumData.ToString());
            writer.WriteEndElement();
            writer.WriteElementString("ConvertToAscii", this.ConvertToAscii.ToString());
            writer.WriteElementString("UseChecksum", this.UseCheckSum.ToString());
        }
        /// <summary>
        /// Self publishes the data for this process object as to how it would appear in a legacy .bpl file.
        /// </summary>
        /// <param name="writer">The target XmlWriter object used to write the XML session data.</param>
        /// <param name="provider">The service provider.</param>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Writes the property-bag form, with five property elements between the start and end
            // calls. ConvertToAscii is published under the name Decode, and the direction is
            // widened from byte to int.
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 5);
            BPPropertyBagHelper.WritePropertyElement(writer, "BarcodeType", (int)this.BarcodeType);
            BPPropertyBagHelper.WritePropertyElement(writer, "UseCheckSum", this.UseCheckSum);
            BPPropertyBagHelper.WritePropertyElement(writer, "Decode", this.ConvertToAscii);
            BPPropertyBagHelper.WritePropertyElement(writer, "Direction", (int)(byte)this.BarcodeDirection);
            int minLength;
            // The three named sizes publish fixed lengths, ignoring EnumData: Small 2, Medium 4
            // and Large 8. Any other enum value publishes EnumData itself. For example, Large with
            // data 12 publishes 8, while a choice outside the three with data 12 publishes 12.
            switch (this.MinimumLength.EnumValue)
            {
                case Obnevio.QuickFields.Processes.Proxies.MinimumLength.Small:
                    minLength = 2;
                    break;
                case Obnevio.QuickFields.Processes.Proxies.MinimumLength.Medium:
                    minLength = 4;
                    break;
                case Obnevio.QuickFields.Processes.Proxies.MinimumLength.Large:
                    minLength = 8;
                    break;
                default:
                    minLength = this.MinimumLength.EnumData;
                    break;
            }
            BPPropertyBagHelper.WritePropertyElement(writer, "MinLength", minLength);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }
        private bool CheckForBarcode91()
        {
            bool result = false;
            try 
            {
                // Looks for one specific file in a subfolder of the Windows folder. Path.Combine
                // is nested because each call joins one pair of path parts.
                result = File.Exists(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Pixtran"),"1820102.CHN"));
            }
            catch 
            { }
            // Any exception from the folder lookup or the file check leaves the result false, so
            // ProgId then returns the second ProgId.
            return result;
        }
        #endregion

        /// <summary>
        /// Custom Zone Properties Template to set barcode properties
        /// </summary>
        public class BarcodeZonePropertiesTemplate : ZonePropertiesTemplate
        {
            /// <summary>
            /// Creates a barcode zone properties template.
            /// </summary>
            /// <param name="settingsKey">The key used to load and store the template options in the user's settings.</param>
            public BarcodeZonePropertiesTemplate(string settingsKey)
                : base(settingsKey)
            {
                // A minimum of zero lets the process hold no zones at all, and at most 30 regions
                // can be defined. New zones take their default name from the resource string.
                this.MinimumZones = 0;
                this.MaximumZones = 30;

                this.DefaultZoneName = (Resources.DefaultBarcodeZoneName);
            }
        }
    }
}

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a barcode process that runs on a range of pages.
    /// </summary>
    [SRDisplayNameAttribute("BarcodeProcessDisplayName")]
    [SRCategoryAttribute("ProcessesCategory")]
    [SRBitmapAttribute("BarcodeProcess")]
    [SRDescriptionAttribute("BarcodeProcessDesc")]
    [SerializationProcessConverter(ProcessCategoryTypes.PagedProcess, ProcessCategoryTypes.RepositoryConnector, typeof(BarcodeProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.PagedProcess, ProcessCategoryTypes.IdentificationProcess, typeof(BarcodeIdentificationProcessProxy))]
    [System.ComponentModel.Designer(typeof(FormattedConditionDesigner), typeof(IConditionExEditControlDesigner))]
    public sealed class BarcodePagedProcessProxy : BarcodeProcessProxy, IPageRange
    {
		#region Constructors (1) 

        /// <summary>
        /// Instantiates a new PagedProcessProxy.
        /// </summary>
        public BarcodePagedProcessProxy()
            : base()
        {
            // Paged variants start on page 1. The value goes through the overridden setter to the
            // base PageRange.
            this.PageRange = "1";
        }

		#endregion Constructors 

		#region Public Properties (1) 

        /// <summary>
        /// Represents the ConfigurablePropery attribute for the PageRange property.
        /// </summary>
        [Sortable(10)]
        [SRDisplayNameAttribute("PageRangeDisplayName")]
        [SRInstructionsAttribute("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        [System.ComponentModel.Browsable(true)]
        public override string PageRange
        {
            // The override adds the page-range editor, help and Browsable(true). Reads and writes
            // pass straight to the base property.
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }

		#endregion Public Properties 
    }
}
