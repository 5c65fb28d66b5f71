/*
 * Defines the simple OMR process proxy and two sealed variants of it. The proxy's own OMR setting
 * is a pair of token strings: First for the identified result and Second for the not-identified
 * one. The paged variant defaults its page range to "1" and hides the identification condition,
 * while the identification variant shows the condition with a condition editor. The
 * SerializationProcessConverter attributes map each of the three process categories to the
 * matching class. The pair goes through the TokenValues setter, which raises a change event;
 * session XML reads and writes it as two elements after the base properties, and publishing adds
 * it to a property bag.
 */
using System;
using System.Xml;
using Obnevio.Base;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.UI.Conditions;
using conditions = Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.QuickFields.Processes.Designers;

namespace Obnevio.QuickFields.Processes.Proxies
{
    #region SimpleOMRProcessProxy
    /// <summary>
    /// Display Simple Optical Mark Recognition (OMR) form.
    /// </summary>
    [SRDisplayName("SimpleOMRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OMRProcessDesc")]
    [SRBitmap("OMRIcon")]
    [LicenseFlag("OMR")]
    [HelpTopic(Keyword = "OMR")]
    [System.ComponentModel.DesignerCategory("preprocess")]
    [System.ComponentModel.Designer(typeof(SimpleOMRItemDesigner), typeof(BPItemDesigner)), System.ComponentModel.Designer(typeof(MultiRegionProcessDesigner), typeof(BPItemDesigner))]
    [SerializationProcessConverter(ProcessCategoryTypes.SingleProcess, ProcessCategoryTypes.Identification, typeof(SimpleOMRIdentificationProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.SingleProcess, ProcessCategoryTypes.Paged, typeof(SimpleOMRPagedProcessProxy))]
	public class SimpleOMRProcessProxy : OMRProcessProxy
    {
        /// <summary>
        /// Simple Constructor
        /// </summary>
        public SimpleOMRProcessProxy()
            : base()
        {
        }

        #region Properties
        /// <summary>
        /// Gets the zones for the form
        /// </summary>
        [Sortable(2)]
        [SRDisplayName("OMRRegionDisplayName")]
        [SRInstructions("OMRRegionInstructions")]
        [EditControl(typeof(MultiRegionEditControl), false)]
        [HREditPanelHelp("OMR_Region_Title", "OMR_Region_Text")]
        [System.ComponentModel.Browsable(true)]
        public override ZoneCollection Zones
        {
            // Returns the base collection unchanged; this override carries the attributes that
            // show the zones in the editor at sort position 2, with MultiRegionEditControl and its
            // help text.
            get
            {
                return base.Zones;
            }
        }
        /// <summary>
        /// Gets/sets the text to set in tokens when the zone has passed/failed
        /// </summary>
        [Sortable(5)]
        [System.ComponentModel.Browsable(true)]
        [SRDisplayName("OMRTokenValuesDisplayName")]
        [SRInstructions("OMRTokenValuesInstructions")]
        [EditControl(typeof(TokenValueEditControl), false)]
        [HREditPanelHelp("OMR_Tokens_Title", "OMR_Tokens_Text")]
        public override Pair<string, string> TokenValues
        {
            get
            {
                return base.TokenValues;
            }
            set
            {
                // The event is raised only when the comparison reports a difference, so assigning
                // an equal pair raises no event.
                if (this.TokenValues != value)
                {
                    // The old pair is captured before the base value is replaced, so the change
                    // event can report both the old and the new value.
                    Pair<string, string> loOldValue = this.TokenValues;
                    base.TokenValues = value;
                    this.OnPropertyChanged("TokenValues", loOldValue, value);
                }
            }
        }
        #endregion

        #region XML Methods
        /// <summary>
        /// OnReadSessionXmlProperties is called when XML is being read for this object type.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, System.IServiceProvider provider)
        {
            //Must call base implementation first
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Elements are read by position, so the identified token must come before the
            // not-identified one, in the same order that OnWriteSessionXmlProperties writes them.
            // Each ReadElementString also moves the reader past its element.
            string lsIdentifiedTokenName = reader.ReadElementString("IdentifiedTokenName");
            string lsNotIdentifiedTokenName = reader.ReadElementString("NotIdentifiedTokenName");
            // Assigning through the property rather than the base raises the TokenValues change
            // event when the loaded pair differs.
            TokenValues = new Pair<string, string>(lsIdentifiedTokenName, lsNotIdentifiedTokenName);
        }
        /// <summary>
        /// OnWriteSessionXmlProperties is called when XML is being written for this object type.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, System.IServiceProvider provider)
        {
            //Must call base implementation first
            base.OnWriteSessionXmlProperties(writer, provider);
			
            // First is written as IdentifiedTokenName and Second as NotIdentifiedTokenName;
            // changing this mapping or order breaks reading of saved sessions.
            Obnevio.Serialization.XmlUtility.WriteElementStringPreservingWhitespace(writer,"IdentifiedTokenName",TokenValues.First);
            Obnevio.Serialization.XmlUtility.WriteElementStringPreservingWhitespace(writer,"NotIdentifiedTokenName",TokenValues.Second);
        }
        /// <summary>
        /// Publishes the base properties first, then a separate property bag holding both token
        /// names and a SimpleOMR entry.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, System.IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);

            // simple OMR property bag writing
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);
            BPPropertyBagHelper.WritePropertyElement(writer, "IdentifiedTokenName", this.TokenValues.First, true);
            BPPropertyBagHelper.WritePropertyElement(writer, "NotIdentifiedTokenName", this.TokenValues.Second, true);
            // The SimpleOMR entry is written as a constant true, whatever the token values are.
            BPPropertyBagHelper.WritePropertyElement(writer, "SimpleOMR", true);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }
        #endregion
    }
    #endregion

    #region SimpleOMRPagedProcessProxy
    /// <summary>
    /// Distinct class because SimpleOMRProcessProxy requires the equivalent of
    /// Identification now, but OMR has been paged until now
    /// </summary>
    [SRDisplayName("SimpleOMRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OMRProcessDesc")]
    [SRBitmap("OMRIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    [System.ComponentModel.Designer(typeof(SimpleOMRItemDesigner), typeof(BPItemDesigner))]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.Identification, typeof(SimpleOMRIdentificationProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Paged, ProcessCategoryTypes.SingleProcess, typeof(SimpleOMRProcessProxy))]
    public sealed class SimpleOMRPagedProcessProxy: SimpleOMRProcessProxy, IPageRange
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public SimpleOMRPagedProcessProxy()
        {
            // Defaults
            this.PageRange = "1";
        }
        /// <summary>
        /// Gets/sets the page range for this process
        /// </summary>
        [Sortable(1)]
        [System.ComponentModel.Browsable(true)]
        [SRDisplayName("PageRangeDisplayName")]
        [SRInstructions("PageRangeInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions=true)]
        [HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        public override string PageRange
        {
            // Only forwards to the base; this override adds the page-range editor and places it
            // first in sort order. The constructor sets the default of "1".
            get
            {
                return base.PageRange;
            }
            set
            {
                base.PageRange = value;
            }
        }
        /// <summary>
        /// Restrict SimpleOMRPagedProcessProxy from having an identification condition
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override CompositeConditionEx IdentificationCondition
        {
            // Still stores and returns the condition through the base, but Browsable(false) keeps
            // it out of the property display for paged processes.
            get
            {
                return base.IdentificationCondition;
            }
            set
            {
                base.IdentificationCondition = value;
            }
        }
    }
    #endregion

    #region SimpleOMRIdentificationProcessProxy
    /// <summary>
    /// Distinct class because SimpleOMRProcessProxy requires the equivalent of
    /// Identification now, but OMR has been paged until now
    /// </summary>
    [SRDisplayName("SimpleOMRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OMRProcessDesc")]
    [SRBitmap("OMRIcon")]
    [System.ComponentModel.DesignerCategory("identification")]
    [System.ComponentModel.Designer(typeof(SimpleOMRItemDesigner), typeof(BPItemDesigner))]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.SingleProcess, typeof(SimpleOMRProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Identification, ProcessCategoryTypes.Paged, typeof(SimpleOMRPagedProcessProxy))]
    public sealed class SimpleOMRIdentificationProcessProxy : SimpleOMRProcessProxy, IIdentificationCondition
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public SimpleOMRIdentificationProcessProxy()
        {
        }
        /// <summary>
        /// Gets/sets the identification condition for this process
        /// </summary>
        [SRDisplayName("IdConditionDisplayName")]
        [SRInstructions("IdConditionDescription")]
        [Sortable(200)]
        [System.ComponentModel.Editor(typeof(ConditionExTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [EditControl(typeof(Obnevio.BatchProcessor.UI.Conditions.ConditionExEditControl), false, ShowInstructions=true)]
        [HREditPanelHelp("IdCondition_Title", "IdCondition_Text")]
        public override CompositeConditionEx IdentificationCondition
        {
            // Forwards to the base; the attributes here make the condition visible and editable
            // with the condition editors, at sort position 200.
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
        /// The conditions nodes for an identification process.
        /// </summary>
        System.Collections.IEnumerable IIdentificationCondition.ConditionNodes
        {
            // This member and Condition are explicit interface members, reached only through
            // IIdentificationCondition, so they are not public members of the class itself.
            get
            {
                // A missing condition yields a new empty list, so callers get an empty sequence
                // rather than null; otherwise the condition's own Conditions collection is
                // returned.
                if(this.IdentificationCondition == null)
                    return new System.Collections.Generic.List<conditions.IConditionNode>();
                else
                    return this.IdentificationCondition.Conditions;
            }
        }
        /// <summary>
        /// Gets the IdentificationCondition property for this identification process.
        /// </summary>
        conditions.IConditionNode IIdentificationCondition.Condition
        {
            get 
            {
                // A null condition yields a new empty CompositeConditionEx on every call. It is
                // not stored, so IdentificationCondition stays null and changes to the returned
                // object do not reach this process.
                if(this.IdentificationCondition == null)
                    return new conditions.CompositeConditionEx();
                else
                    return this.IdentificationCondition;
            }
        }
    }
    #endregion
}
