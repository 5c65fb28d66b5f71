/*
 * Describes an optical mark recognition (OMR) process for the batch designer. It holds a
 * confidence preset and an anchor-radius preset, each an enum paired with a number, and edits,
 * saves and publishes them. It reports one token per zone and limits a process to 1–30 zones. Its
 * conditions allow only "is marked" and "is not marked". When publishing, each OMR condition found
 * by recursing through composite conditions has its value replaced with the first of the token
 * values. Session save and load must read and write the same fields in the same order.
 */
namespace Obnevio.QuickFields.Processes.Proxies
{
    using Collections;
    using Obnevio.ComponentModel;
    using Obnevio.QuickFields.ComponentModel;
    using Serialization;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;

    [Obnevio.BatchProcessor.ComponentModel.Design.ProcessSupportAttribute(false, false)]
    public abstract class OMRProcessProxy : FormProcessProxyBase
    {
        /// <summary>
        /// The First entry of this pair becomes the value of every OMR condition at publish time.
        /// It starts as the True/False resource strings.
        /// </summary>
        private Pair<string, string> tokenValues;
        /// <summary>
        /// Preset plus number. The number counts only when the preset is Specified; see
        /// GetConfidence.
        /// </summary>
        private EnumWithData<OMRConfidence, int> confidence;
        private List<Obnevio.BatchProcessor.ComponentModel.Token> tokens = new List<Obnevio.BatchProcessor.ComponentModel.Token>();
        /// <summary>
        /// Starts as Small with 5. GetAnchorRadius maps Small to 1 and ignores the stored 5 unless
        /// the preset is Specified.
        /// </summary>
        protected internal EnumWithData<OMRAnchorRadius, int> anchorRadius = new EnumWithData<OMRAnchorRadius, int>(OMRAnchorRadius.Small, 5);

        public OMRProcessProxy()
            : base("QFOMR.BPProcessEx.1")
        {
            // Defaults are the Medium preset (80) and the True/False resource pair.
            this.confidence = new EnumWithData<OMRConfidence, int>(OMRConfidence.Medium, 80);
            this.tokenValues = new Pair<string, string>(Resources.True, Resources.False);
        }

        /// <summary>
        /// Shows a radio list of OMRAnchorRadius values and passes the bounds 0 and 10 to the
        /// numeric edit control used for the specified number.
        /// </summary>
        [Obnevio.ComponentModel.EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(OMRAnchorRadius), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 0, 10 } }, false), Sortable(10), SRDisplayName("OMRAnchorDisplayName"), SRInstructions("OMRAnchorInstructions")]
        [HREditPanelHelp("OMR_Anchor_Title", "OMR_Anchor_Text")]
        public EnumWithData<OMRAnchorRadius, int> AnchorRadius
        {
            get
            {
                return this.anchorRadius;
            }
            set
            {
                // A change notification fires only when != reports a difference, so assigning an
                // equal value raises nothing.
                if (this.anchorRadius != value)
                {
                    EnumWithData<OMRAnchorRadius, int> oldValue = this.anchorRadius;
                    this.anchorRadius = value;
                    this.OnPropertyChanged("AnchorRadius", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Same radio-plus-number editor as AnchorRadius, but the numeric control gets the bounds 0
        /// and 100, matching a percentage.
        /// </summary>
        [HREditPanelHelpItem("OMR_Confidence_Title1", "OMR_Confidence_Text1", 1), SRInstructions("OMRConfidenceInstructions"), Obnevio.ComponentModel.EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(OMRConfidence), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 0, 100 } }, false), HREditPanelHelpItem("OMR_Confidence_Title2", "OMR_Confidence_Text2", 2), Sortable(15), HREditPanelHelpItem("OMR_Confidence_Title3", "OMR_Confidence_Text3", 3), SRDisplayName("OMRConfidenceDisplayName"), HREditPanelHelpItem("OMR_Confidence_Title4", "OMR_Confidence_Text4", 4)]
        public EnumWithData<OMRConfidence, int> Confidence
        {
            get
            {
                return this.confidence;
            }
            set
            {
                if (this.confidence != value)
                {
                    EnumWithData<OMRConfidence, int> oldValue = this.confidence;
                    this.confidence = value;
                    this.OnPropertyChanged("Confidence", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid. Unlike the other properties, its setter raises no change
        /// notification.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual Pair<string, string> TokenValues
        {
            get
            {
                return this.tokenValues;
            }
            set
            {
                this.tokenValues = value;
            }
        }

        /// <summary>
        /// Walks the condition tree depth-first. A composite node is searched child by child, and
        /// each leaf that is an OMRCondition is rewritten by ProcessOMRConditionForPublish.
        /// </summary>
        public override void ProcessConditionForPublish(Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode condition)
        {
            Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx ex = condition as Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx;
            if (ex != null)
            {
                foreach (Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode node in ex)
                {
                    this.ProcessConditionForPublish(node);
                }
            }
            // Runs after the composite check, so a node is handled here only if it is itself an
            // OMRCondition.
            OMRCondition condition2 = condition as OMRCondition;
            if (condition2 != null)
            {
                this.ProcessOMRConditionForPublish(condition2);
            }
        }

        /// <summary>
        /// Builds a new list on every call, with one OMRAnnotationResult token per zone and owned
        /// by this process. If Zones is null or empty, an empty collection is returned.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<Obnevio.BatchProcessor.ComponentModel.Token> GetTokens()
        {
            List<Obnevio.BatchProcessor.ComponentModel.Token> list = new List<Obnevio.BatchProcessor.ComponentModel.Token>();
            if (base.Zones != null)
            {
                for (int i = 0; i < base.Zones.Count; i++)
                {
                    Obnevio.BatchProcessor.ComponentModel.Zone zone = base.Zones[i];
                    // The token takes the zone's name, so three zones named A, B and C give three
                    // tokens A, B and C.
                    list.Add(new Obnevio.BatchProcessor.ComponentModel.Token(zone.Name, Obnevio.BatchProcessor.ComponentModel.TokenType.OMRAnnotationResult, this, this.Name));
                }
            }
            return list.AsReadOnly();
        }

        /// <summary>
        /// Maps the preset to a percentage: Small gives 65 (0x41), Medium gives 80, Specified
        /// gives the user's number, and any other preset gives 95 (0x5f).
        /// </summary>
        public virtual int GetConfidence()
        {
            if (this.Confidence.EnumValue == OMRConfidence.Specified)
            {
                return this.Confidence.EnumData;
            }
            if (this.Confidence.EnumValue == OMRConfidence.Small)
            {
                return 0x41;
            }
            if (this.Confidence.EnumValue == OMRConfidence.Medium)
            {
                return 80;
            }
            return 0x5f;
        }

        /// <summary>
        /// Reads fields in exactly the order OnWriteSessionXmlProperties writes them, right after
        /// the base class's fields. Reordering either side breaks loading.
        /// </summary>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            OMRConfidence enumValue = XmlUtility.ReadElementContentAsEnum<OMRConfidence>(reader, "Confidence");
            // Reads the next element's content as an int without checking its name. This consumes
            // the ConfidenceSpecifiedValue element written after Confidence.
            int enumData = reader.ReadElementContentAsInt();
            // Assigning through the properties, not the fields, raises change notifications when
            // the loaded values differ from the current ones.
            this.Confidence = new EnumWithData<OMRConfidence, int>(enumValue, enumData);
            OMRAnchorRadius radius2 = XmlUtility.ReadElementContentAsEnum<OMRAnchorRadius>(reader, "AnchorRadius");
            enumData = reader.ReadElementContentAsInt();
            this.AnchorRadius = new EnumWithData<OMRAnchorRadius, int>(radius2, enumData);
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            // Enum presets are stored by name and their numbers as separate elements. This gives
            // four elements that the reader consumes in pairs.
            writer.WriteElementString("Confidence", this.confidence.EnumValue.ToString());
            XmlUtility.WriteElementString(writer, "ConfidenceSpecifiedValue", this.confidence.EnumData);
            writer.WriteElementString("AnchorRadius", this.anchorRadius.EnumValue.ToString());
            XmlUtility.WriteElementString(writer, "AnchorSpecifiedValue", this.anchorRadius.EnumData);
        }

        /// <summary>
        /// Zones are written before the property bag. Confidence is published as a fraction and
        /// AnchorRadius as a resolved integer, not as presets.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            this.OnPublishZones(writer);
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagStartElement(writer, Obnevio.BatchProcessor.ComponentModel.BPPropertyBagWriteStyle.DataMinerProcess);
            // For example, Medium gives 80 / 100.0 = 0.8, written as "0.8". The invariant culture
            // keeps a period as the decimal separator whatever the machine's locale.
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Confidence", ((double)this.GetConfidence() / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "AnchorRadius", this.GetAnchorRadius().ToString());
            // Requires FormContainer to hold at least one form, because only the first form's file
            // name is published.
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "MasterForm", base.FormContainer[0].Filename);
            // Publishes the alignment as the integer value of its enum, not its name.
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "AlignType", ((int)this.Alignment.EnumValue).ToString());
            Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Resolves the preset to a radius: Specified returns the user's number, None 0, Small 1,
        /// Medium 5, and any other preset 10. For example, Specified with data 7 returns 7.
        /// </summary>
        protected virtual int GetAnchorRadius()
        {
            if (this.AnchorRadius.EnumValue == OMRAnchorRadius.Specified)
            {
                return this.AnchorRadius.EnumData;
            }
            if (this.AnchorRadius.EnumValue == OMRAnchorRadius.None)
            {
                return 0;
            }
            if (this.AnchorRadius.EnumValue == OMRAnchorRadius.Small)
            {
                return 1;
            }
            if (this.AnchorRadius.EnumValue == OMRAnchorRadius.Medium)
            {
                return 5;
            }
            return 10;
        }

        protected virtual void ProcessOMRConditionForPublish(Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx omrCondition)
        {
            // Replaces the whole value list with a single entry, so any values the user set on the
            // condition are not what gets published.
            omrCondition.Value = new List<object> { this.tokenValues.First };
        }

        protected override Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionExFactory CreateConditionFactory()
        {
            return new OMRConditionFactory();
        }

        protected override Obnevio.BatchProcessor.ComponentModel.Design.ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // GetType returns the runtime type, so each derived proxy class gets its own settings
            // key.
            return new OMRZoneTemplateProperties(base.GetType().FullName);
        }

        public class OMRZoneTemplateProperties : Obnevio.BatchProcessor.ComponentModel.Design.ZonePropertiesTemplate
        {
            public OMRZoneTemplateProperties(string settingsKey)
                : base(settingsKey)
            {
                // The zone editor is limited to at least one and at most 30 zones.
                base.MinimumZones = 1;
                base.MaximumZones = 30;
            }
        }

        protected class OMRConditionFactory : Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionExFactory
        {
            /// <summary>
            /// OMRCondition is the only condition type offered.
            /// </summary>
            private List<Type> conditionList = new List<Type> { typeof(OMRProcessProxy.OMRCondition) };

            public IEnumerable<Type> ConditionTypes
            {
                get
                {
                    return this.conditionList;
                }
            }

            public Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx CreateBlankCondition()
            {
                // Passes null as the blank condition to build a new OMRCondition through the
                // shared identification factory.
                return this.CreateCondition(typeof(OMRProcessProxy.OMRCondition), null);
            }

            public Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx CreateCompositeCondition()
            {
                return new Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx();
            }

            public Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx CreateCondition(Type conditionType, Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx blankCondition)
            {
                return Obnevio.BatchProcessor.ComponentModel.Conditions.IdentificationConditionFactory.CreateCondition(conditionType, blankCondition);
            }

            public Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx CreateRootCondition()
            {
                return Obnevio.BatchProcessor.ComponentModel.Conditions.IdentificationConditionFactory.CreateRootCondition();
            }
        }

        /// <summary>
        /// Condition on an OMR zone result, shown to users only as "is marked" or "is not marked".
        /// </summary>
        internal class OMRCondition : Obnevio.BatchProcessor.ComponentModel.Conditions.IdentificationCondition
        {
            public override Obnevio.BatchProcessor.ComponentModel.Conditions.ValueFormat ValueFormat
            {
                get
                {
                    // Declares the multiple-value format, matching the one-element value list that
                    // publishing assigns.
                    return Obnevio.BatchProcessor.ComponentModel.Conditions.ValueFormat.MultipleValueFormat;
                }
            }

            public override bool SupportsOperator(Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator op)
            {
                // Only Equals and DoesNotEqual are offered. Every other operator is rejected.
                return ((op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.Equals) || (op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.DoesNotEqual));
            }

            public override bool SupportsAlias(Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator op)
            {
                return ((op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.Equals) || (op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.DoesNotEqual));
            }

            public override string AliasName(Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator op)
            {
                // Equals is shown as "is marked" and DoesNotEqual as "is not marked". Other
                // operators fall back to the base alias.
                if (op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.Equals)
                {
                    return Resources.OMRCondition_IsMarked;
                }
                if (op == Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionOperator.DoesNotEqual)
                {
                    return Resources.OMRCondition_IsNotMarked;
                }
                return base.AliasName(op);
            }

            /// <summary>
            /// Adds no errors and always succeeds, so a single value is never rejected here.
            /// </summary>
            protected override bool OnValidateSingleValue(IList<Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionValidationError> errors)
            {
                return true;
            }
        }
    }
}
