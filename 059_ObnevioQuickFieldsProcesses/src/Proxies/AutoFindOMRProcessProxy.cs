/*
 * Configures an OMR step that finds groups of mark zones automatically, keeping each group's
 * settings in an AutoOMRCollectionCollection that serves as the zone list. GetTokens turns every
 * group into value tokens, and the session XML reader and writer round-trip the groups after the
 * base properties. Publishing adds a property bag that holds the group settings as one embedded
 * XML string. Conditions come from a nested factory that only offers AutoOMRCondition, which
 * switches to marked or not-marked rules for zones outside a grouping collection. The reader
 * assigns StartIndex values by running totals of the Count values, so group order in the XML fixes
 * which zones each group covers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Carries the same display, designer and converter attributes as the two derived proxies; this
    /// preprocess form also has a license flag and a help keyword.
    /// </summary>
    [SRDisplayName("AutoFindOMRProcessDisplayName")]
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.AutoOMRItemDesigner), typeof(BPItemDesigner))]
    [SRCategory("ProcessesCategory")]
    [SRDescription("AutoFindOMRProcessDesc")]
    [SRBitmap("AutoOMRIcon")]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.PreProcess, ProcessCategoryTypes.Identification, typeof(AutoFindOMRIdentificationProcessProxy))]
    [SerializationProcessConverterAttribute(ProcessCategoryTypes.PreProcess, ProcessCategoryTypes.Process, typeof(AutoFindOMRPagedProcessProxy))]
    [DesignerCategory("preprocess")]
    [Obnevio.LicenseFlag("Auto-OMR")]
    [HelpTopic(Keyword = "Auto-OMR")]

    public class AutoFindOMRProcessProxy : OMRProcessProxy
    {
        public AutoFindOMRProcessProxy()
            : base()
        {
            // The anchor radius defaults to Small, paired with the integer 1.
            this.anchorRadius = new EnumWithData<OMRAnchorRadius, int>(OMRAnchorRadius.Small, 1);
        }

        /// <summary>
        /// Occurs when <see cref="ReadOnly"/> changes, that is when the process is enabled or disabled.
        /// </summary>
        public event EventHandler ReadOnlyChanged;

        /// <summary>
        /// Gets whether the process is read only: a disabled process is.
        /// </summary>
        [Browsable(false)]
        public bool ReadOnly
        {
            get { return !this.Enabled; }
        }

        /// <summary>
        /// Enables or disables the process, raising <see cref="ReadOnlyChanged"/> when that changes.
        /// </summary>
        internal void SetEnabled(bool enabled)
        {
            // The guard means setting the current value again changes nothing and raises no event.
            if (this.Enabled != enabled)
            {
                this.Enabled = enabled;
                // The null-conditional call lets this run when nothing is subscribed.
                ReadOnlyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the zones.
        /// </summary>
        /// <value>The zones.</value>
        [Sortable(2)]
        [SRDisplayName("OMRFindRegionsDisplayName")]
        [SRInstructions("OMRFindRegionsInstructions")]
        [EditControl(typeof(AutoOMRZoneConfigurationControl2), false)]
        [HREditPanelHelp("OMRZoneCollection_Title", "OMRZoneCollection_Text")]
        public AutoOMRCollectionCollection OMRZoneCollection
        {
            // The cast relies on Zones holding the collection built by CreateZoneCollectionObject;
            // any other type throws InvalidCastException.
            get { return (AutoOMRCollectionCollection)this.Zones; }
        }

        /// <summary>
        /// Hidden from browsing so that only the typed OMRZoneCollection is edited in the property
        /// grid.
        /// </summary>
        [Browsable(false)]
        public override ZoneCollection Zones
        {
            get { return base.Zones; }
        }

        /// <summary>
        /// Builds one token for each sub-group of a collection that uses grouping, named
        /// "Collection.Group", and one token for each zone of any other collection, named
        /// "Collection.Zone". If Zones is null the result is an empty read-only list.
        /// </summary>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>();
            if (this.Zones != null)
            {
                foreach (AutoOMRCollection groupCollection in this.OMRZoneCollection.Collections)
                {
                    if (groupCollection.UseGrouping)
                    {
                        // A grouping collection with null Groups adds no tokens.
                        if (groupCollection.Groups != null)
                        {
                            foreach (AutoOMRGroup group in groupCollection.Groups)
                            {
                                tokens.Add(new Token(groupCollection.Name + "." + group.Name, TokenType.Value, this, this.Name));
                            }
                        }
                    }
                    else
                    {
                        // Walks the collection's slice of the flat zone list; for example
                        // StartIndex 4 and Count 3 visit zones 4, 5 and 6.
                        for (int i = groupCollection.StartIndex; i < (groupCollection.StartIndex + groupCollection.Count); ++i)
                        {
                            // Indexes the shared zone list, so StartIndex plus Count must stay
                            // within Zones.
                            tokens.Add(new Token(groupCollection.Name + "." + this.Zones[i].Name, TokenType.Value, this, this.Name));
                        }
                    }
                }
            }

            return tokens.AsReadOnly();
        }

        protected override ZoneCollection CreateZoneCollectionObject()
        {
            // Passes this proxy and a new template to the collection that stands as the zone list.
            return new AutoOMRCollectionCollection(this, CreateZonePropertiesTemplate());
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The base reads first and leaves the reader on the element after its own properties,
            // which is where the Groups element is expected.
            base.OnReadSessionXmlProperties(reader, version, provider);

            //mark the base class zones as not visible
            // "Visible=false" XML property has to be deserialize before zones are created
            for (int i = 0; i < this.Zones.Count; ++i)
            {
                this.Zones[i].IsVisible = false;
            }

            // Running offset into the flat zone list; with Count values 5 and 3, the first group
            // starts at 0, the second at 5, and the next would start at 8.
            int lastUsedGroupIndex = 0;
            // If no Groups element follows, nothing else is read and no group collections are
            // added from this session.
            if (reader.Name == "Groups")
            {
                // A self-closing <Groups /> has no children and no end tag, so one Read consumes
                // it.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.Read();

                    // Each Group must hold its children in the order the writer emits them,
                    // because ReadElementString and ReadStartElement throw XmlException when the
                    // current element has a different name.
                    while (reader.Name == "Group")
                    {
                        reader.ReadStartElement("Group");

                        // Gets Zone Collection information 
                        AutoOMRCollection currentGroupCollection = new AutoOMRCollection();
                        currentGroupCollection.Name = reader.ReadElementString("Name");
                        // Convert.ToInt32 throws FormatException when the text is not an integer.
                        currentGroupCollection.Count = Convert.ToInt32(reader.ReadElementString("Count"));
                        currentGroupCollection.StartIndex = lastUsedGroupIndex;
                        lastUsedGroupIndex += currentGroupCollection.Count;
                        // bool.Parse accepts the "True" and "False" text that bool.ToString
                        // writes, in any case.
                        currentGroupCollection.UseGrouping = bool.Parse(reader.ReadElementString("UseGrouping"));

                        Pair<string, int> tokenFormat = new Pair<string, int>();
                        // TokenFormatString is optional; only when it is present is the format and
                        // its start number read and stored on the collection.
                        if (reader.Name == "TokenFormatString")
                        {
                            tokenFormat.First = reader.ReadElementString("TokenFormatString");
                            tokenFormat.Second = Convert.ToInt32(reader.ReadElementString("TokenFormatStart"));
                            currentGroupCollection.TokenNameFormat = tokenFormat;
                        }
                        else
                        {
                            if (currentGroupCollection.UseGrouping)
                            {
                                tokenFormat.First = string.Format(Resources.AutoOMRZoneTokenFormat, Resources.CountTokenName);
                            }
                            else
                            {
                                tokenFormat.First = string.Format(Resources.AutoOMRGroupTokenFormat, Resources.CountTokenName);
                            }
                            tokenFormat.Second = 1;
                        }

                        // SubGroups are read only for a grouping collection, matching the writer,
                        // which emits them only then.
                        if (currentGroupCollection.UseGrouping)
                        {
                            currentGroupCollection.Groups = new List<AutoOMRGroup>();
                            // The writer's empty SubGroups element comes out self-closing when
                            // there are no sub-groups, and one Read skips it.
                            if (reader.IsEmptyElement)
                            {
                                reader.Read();
                            }
                            else
                            {
                                reader.ReadStartElement("SubGroups");
                                while (reader.Name == "SubGroup")
                                {
                                    // Steps past the SubGroup start tag; each SubGroup then holds
                                    // Name, Index and Count before its end tag.
                                    reader.Read();
                                    string subName = reader.ReadElementString("Name");
                                    int subIndex = Convert.ToInt32(reader.ReadElementString("Index"));
                                    int count = Convert.ToInt32(reader.ReadElementString("Count"));
                                    AutoOMRGroup nextGroup = new AutoOMRGroup(subIndex, count, subName);
                                    reader.ReadEndElement();
                                    currentGroupCollection.Groups.Add(nextGroup);
                                }
                                reader.ReadEndElement();
                            }
                        }

                        // Struct to get existing token values that might be assigned and are still not filled(doesn't have any info on it)
                        currentGroupCollection.Tokens = new AutoOMRTokenValuesInformation();
                        currentGroupCollection.Tokens.TrueToken = reader.ReadElementString("TrueValue");
                        currentGroupCollection.Tokens.FalseToken = reader.ReadElementString("FalseValue");
                        currentGroupCollection.Tokens.NoneToken = reader.ReadElementString("NoneValue");

                        // Gets the names user provide for each token as name group
                        reader.ReadStartElement("GroupValues");
                        while (reader.Name == "Token")
                        {
                            currentGroupCollection.Tokens.Tokens.Add(reader.ReadElementString("Token"));
                        }

                        if (reader.Name == "GroupValues")
                        {
                            reader.ReadEndElement();
                        }

                        // Gets the match region
                        reader.ReadStartElement("MatchRegion");
                        // The four integers are read in the order Left, Top, Width, Height.
                        int mrLeft = Convert.ToInt32(reader.ReadElementString("Left"));
                        int mrTop = Convert.ToInt32(reader.ReadElementString("Top"));
                        int mrWidth = Convert.ToInt32(reader.ReadElementString("Width"));
                        int mrHeight = Convert.ToInt32(reader.ReadElementString("Height"));

                        reader.ReadEndElement();
                        currentGroupCollection.MatchRegion = new Rectangle(mrLeft, mrTop, mrWidth, mrHeight);

                        // Gets the search region
                        RegionType searchType;
                        reader.ReadStartElement("SearchRegion");
                        // EntirePage set to true means WholePage, otherwise DefinedArea. The
                        // rectangle is read in both cases and kept with the region type.
                        searchType = bool.Parse(reader.ReadElementString("EntirePage")) ? RegionType.WholePage : RegionType.DefinedArea;
                        int sRLeft = Convert.ToInt32(reader.ReadElementString("Left"));
                        int sRTop = Convert.ToInt32(reader.ReadElementString("Top"));
                        int sRWidth = Convert.ToInt32(reader.ReadElementString("Width"));
                        int sRHeight = Convert.ToInt32(reader.ReadElementString("Height"));

                        reader.ReadEndElement();
                        currentGroupCollection.SearchRegion = new EnumWithData<RegionType, Rectangle>(searchType, new Rectangle(sRLeft, sRTop, sRWidth, sRHeight));

                        // Reads the end of group element
                        reader.ReadEndElement();

                        // Adds the group to the zone collection
                        this.OMRZoneCollection.AddCollection(currentGroupCollection);
                    }

                    // Consumes the closing Groups tag once no more Group elements follow.
                    reader.ReadEndElement();
                }
            }
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Base properties come first, so the Groups element lands exactly where the reader
            // expects it.
            base.OnWriteSessionXmlProperties(writer, provider);

            // Groups is written even with no collections, as a self-closing element that the
            // reader handles through IsEmptyElement.
            writer.WriteStartElement("Groups");
            foreach (AutoOMRCollection groupCollection in this.OMRZoneCollection.Collections)
            {
                // Add group token properties for each group
                writer.WriteStartElement("Group");
                writer.WriteElementString("Name", groupCollection.Name);
                writer.WriteElementString("Count", groupCollection.Count.ToString());
                writer.WriteElementString("UseGrouping", groupCollection.UseGrouping.ToString());
                // The token format is always written, so the reader takes its stored-format branch
                // for every session written here.
                writer.WriteElementString("TokenFormatString", groupCollection.TokenNameFormat.First);
                writer.WriteElementString("TokenFormatStart", groupCollection.TokenNameFormat.Second.ToString());
                // SubGroups are emitted only for grouping collections, as the reader expects; null
                // Groups writes an empty SubGroups element.
                if (groupCollection.UseGrouping)
                {
                    writer.WriteStartElement("SubGroups");
                    if (groupCollection != null && groupCollection.Groups != null)
                        foreach (AutoOMRGroup group in groupCollection.Groups)
                        {
                            writer.WriteStartElement("SubGroup");
                            writer.WriteElementString("Name", group.Name);
                            writer.WriteElementString("Index", group.StartIndex.ToString());
                            writer.WriteElementString("Count", group.Count.ToString());
                            writer.WriteEndElement();
                        }
                    writer.WriteEndElement();
                }

                XmlUtility.WriteElementStringPreservingWhitespace(writer, "TrueValue", groupCollection.Tokens.TrueToken);
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "FalseValue", groupCollection.Tokens.FalseToken);
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "NoneValue", groupCollection.Tokens.NoneToken);

                writer.WriteStartElement("GroupValues");
                foreach (string token in groupCollection.Tokens.Tokens)
                {
                    writer.WriteElementString("Token", token);
                }
                writer.WriteEndElement();

                // Stores matching region
                writer.WriteStartElement("MatchRegion");
                writer.WriteElementString("Left", groupCollection.MatchRegion.Left.ToString());
                writer.WriteElementString("Top", groupCollection.MatchRegion.Top.ToString());
                writer.WriteElementString("Width", groupCollection.MatchRegion.Width.ToString());
                writer.WriteElementString("Height", groupCollection.MatchRegion.Height.ToString());
                writer.WriteEndElement();

                // Stores searching region
                writer.WriteStartElement("SearchRegion");
                // The rectangle is stored even for a whole-page search, so it survives a save and
                // load.
                writer.WriteElementString("EntirePage", (groupCollection.SearchRegion.EnumValue == RegionType.WholePage).ToString());
                writer.WriteElementString("Left", groupCollection.SearchRegion.EnumData.Left.ToString());
                writer.WriteElementString("Top", groupCollection.SearchRegion.EnumData.Top.ToString());
                writer.WriteElementString("Width", groupCollection.SearchRegion.EnumData.Width.ToString());
                writer.WriteElementString("Height", groupCollection.SearchRegion.EnumData.Height.ToString());
                writer.WriteEndElement();

                // Closes this Group before the next collection starts its own.
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnPublishProperties(writer, provider);

            // Three property elements follow, the same number given here.
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);
            BPPropertyBagHelper.WritePropertyElement(writer, "SimpleOMR", false);
            BPPropertyBagHelper.WritePropertyElement(writer, "FirstZone", 0);

            // The group settings are serialized by a separate writer into a string and stored as
            // the value of a single property. With default XmlWriter settings that string begins
            // with an XML declaration.
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter auxiliarWriter = XmlWriter.Create(stringWriter))
                {
                    auxiliarWriter.WriteStartElement("GroupProperties");
                    foreach (AutoOMRCollection group in this.OMRZoneCollection.Collections)
                    {
                        group.PublishXml(auxiliarWriter);
                    }
                    auxiliarWriter.WriteEndElement();
                }
                // Read only after the inner writer's using block has disposed it, so its output is
                // flushed into the StringWriter.
                BPPropertyBagHelper.WritePropertyElement(writer, "GroupProperties", stringWriter.ToString());
            }

            // Closes the property bag opened above.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Recurses through composite nodes so every nested AutoOMRCondition is rewritten. A
        /// composite is not an AutoOMRCondition, so it is only walked.
        /// </summary>
        public override void ProcessConditionForPublish(IConditionNode condition)
        {
            CompositeConditionEx compositeCondition = condition as CompositeConditionEx;
            if (compositeCondition != null)
            {
                foreach (IConditionNode node in compositeCondition)
                {
                    ProcessConditionForPublish(node);
                }
            }

            AutoOMRCondition omrCondition = condition as AutoOMRCondition;

            if (omrCondition != null)
            {
                ProcessOMRConditionForPublish(omrCondition);
            }
        }

        /// <summary>
        /// Callers here pass only AutoOMRCondition instances. For a condition outside a grouping
        /// collection, Value becomes a single-item list holding the true value that the zone
        /// collection gives for the token's name; grouped conditions keep their values.
        /// </summary>
        protected override void ProcessOMRConditionForPublish(ConditionEx omrCondition)
        {
            AutoOMRCondition auxCondition = omrCondition as AutoOMRCondition;
            if (!auxCondition.IsGrouped)
            {
                omrCondition.Value = new List<object>() { OMRZoneCollection.TrueValueFromName(((TokenConditionDefinition)omrCondition.IndexValue).Name) };
            }
        }

        protected override IConditionExFactory CreateConditionFactory()
        {
            return new AutoOMRConditionFactory();
        }

        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The settings key uses the runtime type's full name, so each derived proxy gets its
            // own key.
            return new AutoOmrZoneTemplateProperties(this.GetType().FullName);
        }

        #region IXmlPublisher

        public override List<string> GetPropertyNames()
        {
            // Adds the group collection to the names the base already publishes.
            List<string> properties = base.GetPropertyNames();
            properties.Add("OMRZoneCollection");
            return properties;
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == "OMRZoneCollection")
            {
                // Returns a copy with no owner, so changes made by the caller do not reach this
                // process.
                var clone = new AutoOMRCollectionCollection(null, this.OMRZoneCollection.Template);
                clone.CopyFrom(this.OMRZoneCollection);
                return clone;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "OMRZoneCollection")
            {
                // Any other value type is ignored; a matching value has its contents copied into
                // the existing collection, which keeps its owner.
                if (value is AutoOMRCollectionCollection)
                {
                    this.OMRZoneCollection.CopyFrom((AutoOMRCollectionCollection)value);
                }
            }
            else
            {
                base.SetProperty(propertyName, value);
            }
        }

        #endregion
        /// <summary>
        /// Allows any number of zones, from none up to int.MaxValue, without unique names, and
        /// creates AutoOMRZone zones with text drawing off by default.
        /// </summary>
        public class AutoOmrZoneTemplateProperties : OMRZoneTemplateProperties
        {
            public AutoOmrZoneTemplateProperties(string settingsKey)
                : base(settingsKey)
            {
                this.MinimumZones = 0;
                this.MaximumZones = int.MaxValue;
                this.UseUniqueZoneNames = false;
                this.DefaultDoNotDrawText = true;
                this.ZoneType = typeof(AutoOMRZone);
            }
        }

        /// <summary>
        /// Offers AutoOMRCondition as the only condition type and hands the actual construction to
        /// IdentificationConditionFactory.
        /// </summary>
        protected class AutoOMRConditionFactory : IConditionExFactory
        {
            /// <summary>
            /// This list is returned directly by ConditionTypes.
            /// </summary>
            private List<Type> conditionList = new List<Type>() { typeof(AutoOMRCondition) };

            #region IConditionExFactory Members

            public IEnumerable<Type> ConditionTypes
            {
                get { return this.conditionList; }
            }

            public ConditionEx CreateBlankCondition()
            {
                // A blank condition is built with no template condition to copy from.
                return this.CreateCondition(typeof(AutoOMRCondition), null);
            }

            public CompositeConditionEx CreateCompositeCondition()
            {
                return new CompositeConditionEx();
            }

            public ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition)
            {
                return IdentificationConditionFactory.CreateCondition(conditionType, blankCondition);
            }

            public CompositeConditionEx CreateRootCondition()
            {
                return IdentificationConditionFactory.CreateRootCondition();
            }

            #endregion
        }

        /// <summary>
        /// A condition that can be used to determine if an OMR zone is marked or not.
        /// </summary>
        private class AutoOMRCondition : IdentificationCondition
        {
            /// <summary>
            /// Set when IndexValue is assigned. It decides the value format, the operators, their
            /// aliases and whether values are validated.
            /// </summary>
            private bool isGrouped;

            public bool IsGrouped
            {
                get { return this.isGrouped; }
            }

            public override ValueFormat ValueFormat
            {
                get
                {
                    if (this.isGrouped)
                    {
                        return base.ValueFormat;
                    }
                    else
                    {
                        // formatted boolean mode, which means that users should not be changing values,
                        // the UI will not try to apply a mask to the value
                        return ValueFormat.FormattedBoolMode;
                    }
                }
            }

            [TypeConverter(typeof(IdentificationConditionTypeConverter))]
            public override object IndexValue
            {
                get
                {
                    return base.IndexValue;
                }
                set
                {
                    // The grouping state is looked up on the proxy currently shown in the property
                    // viewer, not on an owner. If that is not an auto-find proxy or the value is
                    // null, the flag keeps its previous state.
                    AutoFindOMRProcessProxy proxy = BPManager.Instance.PropertyViewer.Item as AutoFindOMRProcessProxy;
                    if (proxy != null && value != null)
                    {
                        // True when the token's name belongs to a collection that uses grouping.
                        this.isGrouped = proxy.OMRZoneCollection.IsInCollectionWithGrouping(((TokenConditionDefinition)value).Name);
                    }

                    base.IndexValue = value;
                }
            }

            protected override void OnInitialize(IServiceProvider provider, bool designMode)
            {
                base.OnInitialize(provider, designMode);
                // Runs after the base initializer, so any state the flag gained during base
                // initialization is discarded and the condition starts in the non-grouped mode.
                this.isGrouped = false;
            }

            /// <summary>
            /// Determines whether the specified operator is supported.
            /// </summary>
            /// <param name="op">Operator</param>
            /// <returns>True if operator is supported, false otherwise</returns>
            public override bool SupportsOperator(ConditionOperator op)
            {
                // Outside a grouping collection only EqualTo and NotEqualTo apply, because the
                // value is just marked or not.
                if (this.isGrouped)
                {
                    return base.SupportsOperator(op);
                }
                else
                {
                    return
                        op == ConditionOperator.EqualTo ||
                        op == ConditionOperator.NotEqualTo;
                }
            }

            public override bool SupportsAlias(ConditionOperator op)
            {
                if (this.isGrouped)
                {
                    return base.SupportsAlias(op);
                }
                else
                {
                    return
                        op == ConditionOperator.EqualTo ||
                        op == ConditionOperator.NotEqualTo;
                }
            }

            public override string AliasName(ConditionOperator op)
            {
                if (this.isGrouped)
                {
                    return base.AliasName(op);
                }
                else
                {
                    // These two operators are shown as is marked and is not marked; any other
                    // operator falls back to the base alias.
                    if (op == ConditionOperator.EqualTo)
                    {
                        return Resources.OMRCondition_IsMarked;
                    }
                    else if (op == ConditionOperator.NotEqualTo)
                    {
                        return Resources.OMRCondition_IsNotMarked;
                    }
                    else
                    {
                        return base.AliasName(op);
                    }
                }
            }

            /// <summary>
            /// Called when a condition is validating its value(without a list of values).
            /// </summary>
            /// <param name="errors">List of errors to update.</param>
            /// <returns>True if the condition says it is valid, false otherwise.</returns>
            protected override bool OnValidateSingleValue(IList<ConditionValidationError> errors)
            {
                // A non-grouped condition always passes single-value validation, since its value
                // is set when publishing.
                if (!this.isGrouped)
                {
                    return true;
                }
                else
                {
                    return base.OnValidateSingleValue(errors);
                }
            }
        }
    }
}
