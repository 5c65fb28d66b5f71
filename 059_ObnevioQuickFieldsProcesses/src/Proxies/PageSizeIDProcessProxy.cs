/*
 * Describes a page-size identification process. It matches a page against a chosen standard or
 * custom size, within an allowed error and for an orientation. The constructor builds a default
 * identification condition: the process's own token equals "True". OnPropertyChanged re-points
 * that condition's token whenever the process is renamed. Settings are saved to session XML by
 * element name in a fixed order, and published as a property bag. The bag also carries an
 * IsPreprocess flag that a subclass can override.
 */
namespace Obnevio.QuickFields.Processes.Proxies
{
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.BatchProcessor.ComponentModel.Conditions;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using Obnevio.ComponentModel;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Xml;

    [Obnevio.ComponentModel.HelpTopic(Keyword="Page Size Identification"), SRDisplayName("PageSizeIDProcessDisplayName"), DesignerCategory("identification"), SRBitmap("PageSizeIDIcon"), SRDescription("PageSizeIDProcess"), ProcessTypeConversion(ProcessCategoryTypes.Identification), SRCategory("ProcessesCategory")]
    public class PageSizeIDProcessProxy : QuickFields.ComponentModel.IdentificationProcessProxy, IIdentificationCondition
    {
        private QuickFields.ComponentModel.PageSizeIDErrorInformation error;
        private QuickFields.ComponentModel.PageSizeInformation size;
        private PageOrientation orientation;

        /// <summary>
        /// Builds the default condition through this object's own condition-factory interface, so
        /// the root and blank condition come from the same factory the designer uses.
        /// </summary>
        public PageSizeIDProcessProxy() : base("QFPageSizeId.BPProcessEx")
        {
            this.error = new QuickFields.ComponentModel.PageSizeIDErrorInformation();
            this.size = new QuickFields.ComponentModel.PageSizeInformation();
            this.orientation = PageOrientation.Portrait;
            // This empty composite is replaced at once by CreateRootCondition's result.
            CompositeConditionEx ex = new CompositeConditionEx();
            IConditionExFactory factory = this;
            ex = factory.CreateRootCondition();
            ConditionEx item = factory.CreateBlankCondition();
            // Binds the condition to a value token named after this process, so the condition
            // tests this process's own result.
            item.IndexValue = new TokenConditionDefinition(this.Name, TokenParser.CreateToken(this.Name), Obnevio.BatchProcessor.ComponentModel.TokenType.Value);
            item.OperatorValue = "Equals";
            // The blank condition's value list may be empty or may already hold a value. Either
            // way, the first entry ends up as "True".
            if (item.Value.Count == 0)
            {
                item.Value.Add("True");
            }
            else
            {
                item.Value[0] = "True";
            }
            ex.Add(item);
            // Sets the base property directly. The override below only forwards to the base.
            base.IdentificationCondition = ex;
        }

        [HREditPanelHelp("PageSizeID_Orientation_Title", "PageSizeID_Orientation_Text"), SRInstructions("PageSizeIDOrientationInstructions"), EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(PageOrientation) }, false), Sortable(4), SRDisplayName("PageSizeIDOrientationDisplayName")]
        public PageOrientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                if (this.orientation != value)
                {
                    PageOrientation orientation = this.orientation;
                    this.orientation = value;
                    // Passes the string returned by SR.GetString("PageOrientation") as the
                    // property name, not the literal "Orientation".
                    this.OnPropertyChanged(SR.GetString("PageOrientation"), orientation, value);
                }
            }
        }

        System.Collections.IEnumerable IIdentificationCondition.ConditionNodes
        {
            get
            {
                // Returns null when there is no condition, so callers of this interface member
                // must handle null.
                if (this.IdentificationCondition != null)
                {
                    return this.IdentificationCondition.Conditions;
                }
                return null;
            }
        }

        Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode IIdentificationCondition.Condition
        {
            get
            {
                // Returns a new empty composite instead of null, so callers always get a node to
                // walk.
                if (base.IdentificationCondition == null)
                {
                    return new Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx();
                }
                return base.IdentificationCondition;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx IdentificationCondition
        {
            get
            {
                return base.IdentificationCondition;
            }
            set
            {
                base.IdentificationCondition = value;
            }
        }

        /// <summary>
        /// Published as the "Preprocess" property. It is false here and true in
        /// PageSizePreProcessProxy.
        /// </summary>
        protected internal virtual bool IsPreprocess
        {
            get
            {
                return false;
            }
        }

        [HREditPanelHelp("PageSizeID_Size_Title", "PageSizeID_Size_Text"), SRInstructions("PageSizeIDSizeInstructions"), TypeConverter(typeof(PageSizeTypeConverter)), Sortable(2), EditControl(typeof(Obnevio.UI.EditPanel.EditPageIDComboControl), false), SRDisplayName("PageSizeIDSizeDisplayName")]
        public QuickFields.ComponentModel.PageSizeInformation Size
        {
            get
            {
                return this.size;
            }
            // Size and Error raise no change notification when set, unlike Orientation.
            set
            {
                this.size = value;
            }
        }

        [Sortable(3), HREditPanelHelp("PageSizeID_Variation_Title", "PageSizeID_Variation_Text"), EditControl(typeof(PageSizeErrorEditControl), false), SRInstructions("PageSizeIDErrorInstructions"), SRDisplayName("PageSizeIDErrorDisplayName")]
        public QuickFields.ComponentModel.PageSizeIDErrorInformation Error
        {
            get
            {
                return this.error;
            }
            set
            {
                this.error = value;
            }
        }

        protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // Only a rename re-points the condition. This assumes the first node of a non-null
            // condition is a ConditionEx, such as the one built in the constructor. A subclass
            // whose condition is null skips this step.
            if ((propertyName == "Name") && (this.IdentificationCondition != null))
            {
                ((ConditionEx) this.IdentificationCondition[0]).IndexValue = new TokenConditionDefinition(this.Name, TokenParser.CreateToken(this.Name), Obnevio.BatchProcessor.ComponentModel.TokenType.Value);
            }
            base.OnPropertyChanged(propertyName, oldValue, newValue);
        }

        /// <summary>
        /// Writes a version-4 property bag: size, error settings, orientation as an integer, and
        /// the preprocess flag.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagStartElement(writer, Obnevio.BatchProcessor.ComponentModel.BPPropertyBagWriteStyle.ProcessPropertyBagVersion4);
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Size", this.size.ToString());
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "UseFixedError", this.error.UseFixed);
            // ErrorRange carries only one of the two tolerances. If UseFixed is true it is
            // FixedError, otherwise RatioError, and UseFixedError tells the reader which one it
            // is.
            if (this.error.UseFixed)
            {
                Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "ErrorRange", this.error.FixedError.ToString());
            }
            else
            {
                Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "ErrorRange", this.error.RatioError.ToString());
            }
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "UseInchesForError", this.error.UseInches);
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Orientation", (int) this.orientation);
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Preprocess", this.IsPreprocess);
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// ReadElementString checks each element name, so this order must match
        /// OnWriteSessionXmlProperties exactly, after the base class's fields.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            bool useCustom = bool.Parse(reader.ReadElementString("UseCustom"));
            bool useInches = bool.Parse(reader.ReadElementString("UseInches"));
            string standardSize = reader.ReadElementString("StandardSize");
            double customHeight = Convert.ToDouble(reader.ReadElementString("CustomHeight"));
            double customWidth = Convert.ToDouble(reader.ReadElementString("CustomWidth"));
            // The constructor takes useInches before useCustom and height before width, which
            // differs from the order in which the values were read.
            this.Size = new QuickFields.ComponentModel.PageSizeInformation(useInches, useCustom, customHeight, customWidth, standardSize);
            bool useFixed = bool.Parse(reader.ReadElementString("UseFixedError"));
            double fixedError = Convert.ToDouble(reader.ReadElementString("FixedError"));
            double ratioError = Convert.ToDouble(reader.ReadElementString("RatioError"));
            bool useErrorInches = bool.Parse(reader.ReadElementString("UseInchesForError"));
            // Error and orientation are assigned to the fields directly, so loading raises no
            // change notification for them.
            this.error = new QuickFields.ComponentModel.PageSizeIDErrorInformation(useFixed, fixedError, ratioError, useErrorInches);
            // Orientation is stored by enum name in the session but published as an integer.
            this.orientation = (PageOrientation) Enum.Parse(typeof(PageOrientation), reader.ReadElementString("Orientation"));
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteElementString("UseCustom", this.size.UseCustomSize.ToString());
            writer.WriteElementString("UseInches", this.size.UseInches.ToString());
            writer.WriteElementString("StandardSize", this.size.StandardSize);
            writer.WriteElementString("CustomHeight", this.size.CustomHeight.ToString());
            writer.WriteElementString("CustomWidth", this.size.CustomWidth.ToString());
            writer.WriteElementString("UseFixedError", this.error.UseFixed.ToString());
            writer.WriteElementString("FixedError", this.error.FixedError.ToString());
            writer.WriteElementString("RatioError", this.error.RatioError.ToString());
            writer.WriteElementString("UseInchesForError", this.error.UseInches.ToString());
            writer.WriteElementString("Orientation", this.orientation.ToString());
        }
    }
}
