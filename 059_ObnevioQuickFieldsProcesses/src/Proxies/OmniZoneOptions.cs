using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;


using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.ComponentModel;


namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Proxy class that provides the omni zone options object for the OmniZoneProcess.
    /// </summary>
    [DefaultProperty("Preference")]
    public class OmniZoneOptions : ICustomTypeDescriptor, IComparer
    {
        #region Public Nested Classes/Structures

        /// <summary>
        /// Class that provides details about the OCR Design Helper.
        /// </summary>
        public class OmniOcrDesignHelper
        {
            /// <summary>
            /// Gets a value indicating if the module is supported.
            /// </summary>
            /// <param name="module">Module to check.</param>
            /// <returns>Indication if the module is supported.</returns>
            public virtual bool IsModuleSupported(OmniRecognitionModule module)
            {
                // Only these five modules count as supported. Every other value is hidden from the
                // property grid through OmniRecognitionModuleConverter. A helper created from
                // configuration can override this list.
                switch (module)
                {
                    case OmniRecognitionModule.Auto:
                    case OmniRecognitionModule.Mtx:
                    case OmniRecognitionModule.Plus2W:
                    case OmniRecognitionModule.Plus3W:
                    case OmniRecognitionModule.Asian:
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Type Converter for Recognition Module
        /// </summary>
        public class OmniRecognitionModuleConverter : EnumTypeConverterBase<OmniRecognitionModule>
        {
            /// <summary>
            /// Reference to ocr design helper
            /// </summary>
            private OmniOcrDesignHelper helper;

            /// <summary>
            /// Initializes the converters parameters.
            /// </summary>
            protected override void Initialize()
            {
                // Only the entry stored under the empty key is consulted; any other entries are
                // ignored.
                IDictionary<string, TypeConfigurationFile> configurations = QFConfigurationFileManager.RetrieveTypes("OmniZoneOcrDesignHelper");
                if (configurations.ContainsKey(string.Empty))
                {
                    TypeConfigurationFile config = configurations[string.Empty];
                    // A helper that fails to construct is reported to the user and not rethrown.
                    // The default helper below is then used.
                    try
                    {
                        this.helper = config.CreateInstance<OmniOcrDesignHelper>();
                    }
                    catch (Exception error)
                    {
                        BaseProject.ShowErrorMessage(error, true);
                    }
                }

                // Ensures the helper is never null, because IsBrowsable calls it without a check.
                if (this.helper == null)
                {
                    this.helper = new OmniOcrDesignHelper();
                }

                // Runs after the helper is assigned, so any browsability check made during base
                // initialization has a helper to call.
                base.Initialize();
            }

            /// <summary>
            /// Gets a value if the code should be browsable on the property grid.
            /// </summary>
            /// <param name="field">Field of the enum.</param>
            /// <param name="attr">Browsable attribute of the code.</param>
            /// <param name="value">Value of the enum.</param>
            /// <returns>Indication if the field is browsable.</returns>
            protected override bool IsBrowsable(FieldInfo field, BrowsableAttribute attr, OmniRecognitionModule value)
            {
                // The field's own Browsable attribute is ignored; visibility depends only on the
                // helper.
                return this.helper.IsModuleSupported(value);
            }
        }

        /// <summary>
        /// Converter that makes sure the confidence value inputed between 0 and 100.
        /// </summary>
        public class ConfidenceTypeConverter : Int32Converter
        {
            /// <summary>
            /// Converts a value to a valid confidence (between 0 and 100).
            /// </summary>
            /// <param name="context">Type Descriptor Context.</param>
            /// <param name="culture">Culture to use when calling.</param>
            /// <param name="value">Value to convert.</param>
            /// <returns>Converted value.</returns>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // Text that is not a valid integer makes the base converter throw before any
                // clamping.
                object result = base.ConvertFrom(context, culture, value);

                // Clamps into the range 0 to 100, so "150" becomes 100 and "-5" becomes 0. This
                // applies only to values converted through the grid; assigning Confidence in code
                // is not clamped.
                if (result is int)
                {
                    if ((int)result < 0)
                    {
                        return 0;
                    }
                    else if ((int)result > 100)
                    {
                        return 100;
                    }
                }

                return result;
            }
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Holds a value for if the config has multi-valued token enabled
        /// </summary>
        private bool isMultiValued = false;

        /// <summary>
        /// Holds a value for extracting existing texts.
        /// </summary>
        private bool extractExisting = false;

        /// <summary>
        /// Holds a value for if the zone is single lined.
        /// </summary>
        private bool isSingleLine = true;

        /// <summary>
        /// Holds a for the custom bias
        /// </summary>
        private string customBias = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the OmniZoneOption object.
        /// </summary>
        public OmniZoneOptions()
        {
            // Each property is set to the value in its DefaultValue attribute, so a new instance
            // shows no modified values in the property grid. CustomBias carries no DefaultValue
            // attribute.
            this.ConfidenceMethod = OmniConfidenceMethod.Average;
            this.ClearData = false;
            this.Confidence = 0;
            this.MarkField = false;
            this.Preference = CharacterPreference.Letters;
            // isSingleLine already starts as true, so this assignment changes nothing and leaves
            // isMultiValued unchanged.
            this.SingleLine = true;
            this.RecognitionModule = OmniRecognitionModule.Auto;
            this.ZoneBias = OmniZoneBias.None;
            this.CustomBias = string.Empty;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the value for the if character recognition is weighted towards letters or numbers.
        /// </summary>
        /// <value>Value for the <see cref="CharacterPreference"/>.</value>
        [DefaultValue(CharacterPreference.Letters)]
        [SRTabbedCategory("OmniAdvanced_SetupCat", 2)]
        [SRDescription("OmniPage_CharacterPreferenceDesc")]
        [SRDisplayName("OmniPage_CharacterPreference")]
        [Sortable(1)]
        [Browsable(false)]
        public CharacterPreference Preference { get; set; }

        /// <summary>
        /// Gets or sets the bias to use of the field
        /// </summary>
        /// <value>Value for the <see cref="OmniZoneBias"/>.</value>
        [DefaultValue(OmniZoneBias.None)]
        [SRTabbedCategory("OmniAdvanced_SetupCat", 2)]
        [SRDescription("OmniPage_CharacterPreferenceDesc")]
        [SRDisplayName("OmniPage_CharacterPreference")]
        [Sortable(1)]
        public OmniZoneBias ZoneBias { get; set; }

        /// <summary>
        /// Gets or sets the value for the if the zone is single line.
        /// </summary>
        /// <value>Value for the <see cref="SingleLine"/>.</value>
        [SRTabbedCategory("OmniAdvanced_SetupCat", 2)]
        [DefaultValue(true)]
        [SRDisplayName("OmniPage_SingleLine")]
        [SRDescription("OmniPage_SingleLineDesc")]
        [Sortable(5)]
        public bool SingleLine
        {
            get
            {
                return this.isSingleLine;
            }

            set
            {
                // Any change of SingleLine clears the stored multi-valued flag. When restoring
                // settings, MultiValuedToken must be assigned after SingleLine or its value is
                // lost.
                if (this.isSingleLine != value)
                {
                    this.isSingleLine = value;
                    this.isMultiValued = false; // set to false whenever single line changes
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for the if multi-valued tokens are enabled.
        /// </summary>
        /// <value>Value for the <see cref="MultiValuedToken"/>.</value>
        [SRTabbedCategory("OmniAdvanced_SetupCat", 2)]
        [DefaultValue(false)]
        [SRDisplayName("OmniPage_MultiValuedToken")]
        [SRDescription("OmniPage_MultiValuedTokenDesc")]
        [Sortable(7)]
        public bool MultiValuedToken
        {
            get
            {
                // Reports false while the zone is single-line, whatever the stored flag holds. The
                // setter still stores whatever it is given.
                if (this.SingleLine)
                {
                    return false;
                }

                return this.isMultiValued;
            }
            set
            {
                this.isMultiValued = value;
            }
        }

        /// <summary>
        /// Gets or sets the value for if the omi zone process has existing text to extract.
        /// </summary>
        /// <value>Value for  <see cref="ExtractExistingText"/>.</value>
        // Extract existing words and lines
        [SRTabbedCategory("OmniAdvanced_SetupCat", 2)]
        [DefaultValue(false)]
        [SRDisplayName("OmniPage_ExtractExistingText")]
        [SRDescription("OmniPage_ExtractExistingTextDesc")]
        [Sortable(8)]
        public bool ExtractExistingText
        {
            get
            {
                return this.extractExisting;
            }

            set
            {
                this.extractExisting = value;
            }
        }

        /// <summary>
        /// Gets or sets the value for the confidence for this zone.
        /// </summary>
        /// <value>Value for the <see cref="Confidence"/>.</value>
        // Confidence
        [SRTabbedCategory("OmniAdvanced_ConfCat", 1)]
        [DefaultValue(0)]
        [SRDisplayName("OmniPage_Confidence")]
        [SRDescription("OmniPage_ConfidenceDesc")]
        [Sortable(10)]
        [TypeConverter(typeof(ConfidenceTypeConverter))]
        public int Confidence { get; set; }

        /// <summary>
        /// Gets or sets the value for the confidence method.
        /// </summary>
        /// <value>Value for the <see cref="OmniConfidenceMethod"/>.</value>
        [SRTabbedCategory("OmniAdvanced_ConfCat", 1)]
        [DefaultValue(OmniConfidenceMethod.Average)]
        [SRDisplayName("OmniPage_ConfidenceMethod")]
        [SRDescription("OmniPage_ConfidenceMethodDesc")]
        [Sortable(15)]
        public OmniConfidenceMethod ConfidenceMethod { get; set; }

        /// <summary>
        /// Gets or sets the value for if zone clears data that has a confidence level lower than the specified confidence.
        /// </summary>
        /// <value>Value for the <see cref="ClearData"/>.</value>
        [SRTabbedCategory("OmniAdvanced_ConfCat", 1)]
        [DefaultValue(false)]
        [SRDisplayName("OmniPage_ClearData")]
        [SRDescription("OmniPage_ClearDataDesc")]
        [Sortable(20)]
        public bool ClearData { get; set; }

        /// <summary>
        /// Gets or sets the value for if the zone set the field mark.
        /// </summary>
        /// <value>Value for the <see cref="MarkField"/>.</value>
        [SRTabbedCategory("OmniAdvanced_ConfCat", 1)]
        [DefaultValue(false)]
        [SRDisplayName("OmniPage_MarkFields")]
        [SRDescription("OmniPage_MarkFieldsDesc")]
        [Sortable(25)]
        public bool MarkField { get; set; }

        // Recognition Engine
        /// <summary>
        /// Gets or sets the value for the recognition module.
        /// </summary>
        /// <value>Value for the <see cref="OmniRecognitionModule"/>.</value>
        [SRTabbedCategory("OmniAdvanced_AdvCat", 0)]
        [DefaultValue(OmniRecognitionModule.Auto)]
        [Sortable(35)]
        [SRDisplayName("OmniPage_RecognitionModule")]
        [SRDescription("OmniPage_RecognitionModuleDesc")]
        public OmniRecognitionModule RecognitionModule { get; set; }

        /// <summary>
        /// Gets or sets the value for a custom bias .
        /// </summary>
        /// <value>Value for the custom bias .</value>
        // custom bias
        [SRTabbedCategory("OmniAdvanced_AdvCat", 0)]
        [Sortable(40)]
        [SRDisplayName("OmniPage_CustomBias")]
        [SRDescription("OmniPage_CustomBiasDesc")]
        [Browsable(false)]
        public string CustomBias
        {
            get
            {
                // Never returns null; a stored null reads back as an empty string.
                if (this.customBias == null)
                {
                    return string.Empty;
                }

                return this.customBias;
            }

            set
            {
                this.customBias = value;
            }
        }

        #endregion

        #region ICustomTypeDescriptor Members
        /// <summary>
        /// Gets the class attributes.
        /// </summary>
        /// <returns>An <see cref="AttributeCollection"/> containing the attributes of the object.</returns>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            // Passing true bypasses this object's own ICustomTypeDescriptor implementation, which
            // avoids recursing back into these methods. The same applies to the other
            // TypeDescriptor calls below.
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Gets the name of the class.
        /// </summary>
        /// <returns>The name of the class.</returns>
        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        /// <returns>The name of the component.</returns>
        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Gets the <see cref="TypeConverter"/> class.
        /// </summary>
        /// <returns>The <see cref="TypeConverter"/> used to convert the object.</returns>
        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Gets the default event.
        /// </summary>
        /// <returns>
        /// The <see cref="EventDescriptor"/> that represents the default event for this object, or a null reference (Nothing in Visual Basic) if this object does not have events.
        /// </returns>
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Gets the default property for this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="PropertyDescriptor"/> that represents the default property for this object, or a null reference (Nothing in Visual Basic) if this object does not have properties.
        /// </returns>
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// Gets an editor of the specified type for this instance.
        /// </summary>
        /// <param name="editorBaseType">A <see cref="Type"/> that represents the editor for this object.</param>
        /// <returns>
        /// An <see cref="Object"/> of the specified type that is the editor for this object, or a null reference (Nothing in Visual Basic) if the editor cannot be found.
        /// </returns>
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Gets the events for this instance that are filtered by the specified array of attributes.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// An <see cref="EventDescriptorCollection"/> that represents the filtered events for this component instance.
        /// </returns>
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Gets the events for this instance.
        /// </summary>
        /// <returns>
        /// An <see cref="EventDescriptorCollection"/> that represents the events for this component instance.
        /// </returns>
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Gets the properties for this instance that are filtered by the specified array of attributes.
        /// </summary>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
        /// <returns>
        /// A <see cref="PropertyDescriptorCollection"/> that represents the filtered properties for this component instance.
        /// </returns>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // CustomBias is declared Browsable(false). When ZoneBias is Custom, its descriptor is
            // rebuilt with Browsable(true) so the grid can show it. Unlike the parameterless
            // overload, this one does not make MultiValuedToken read-only.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();

            for (int index = 0; index < properties.Count; index++)
            {
                PropertyDescriptor current = properties[index];
                // Matches by property name, so renaming CustomBias or MultiValuedToken requires
                // updating these strings in both overloads.
                if (properties[index].Name == "CustomBias" && this.ZoneBias == OmniZoneBias.Custom)
                {
                    List<Attribute> attrs = new List<Attribute>();
                    foreach (Attribute attr in properties[index].Attributes)
                    {
                        if (!(attr is BrowsableAttribute))
                        {
                            attrs.Add(attr);
                        }
                    }
                    BrowsableAttribute customBiasVisibility = new BrowsableAttribute(true);
                    attrs.Add(customBiasVisibility);
                    // Attributes in the passed array take precedence over those of the same type
                    // on the original descriptor.
                    current = TypeDescriptor.CreateProperty(this.GetType(), properties[index], attrs.ToArray());
                }

                descriptors.Add(current);
            }

            PropertyDescriptor[] descriptorsArray = descriptors.ToArray();
            PropertyDescriptorCollection descriptorCollection = new PropertyDescriptorCollection(descriptorsArray);
            // Orders the descriptors through Compare, that is, by Sortable rank.
            return descriptorCollection.Sort(this);
        }

        /// <summary>
        /// Gets the properties for this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="PropertyDescriptorCollection"/> that represents the properties for this component instance.
        /// </returns>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, true);
            List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();

            for (int index = 0; index < properties.Count; index++)
            {
                PropertyDescriptor current = properties[index];
                if (properties[index].Name == "CustomBias" && this.ZoneBias == OmniZoneBias.Custom)
                {
                    List<Attribute> attrs = new List<Attribute>();
                    foreach (Attribute attr in properties[index].Attributes)
                    {
                        if (!(attr is BrowsableAttribute))
                        {
                            attrs.Add(attr);
                        }
                    }
                    // Same CustomBias test as the filtered overload, but here the passed array
                    // gets no explicit Browsable attribute.
                    current = TypeDescriptor.CreateProperty(this.GetType(), properties[index], attrs.ToArray());
                }
                else if (properties[index].Name == "MultiValuedToken" && this.SingleLine)
                {
                    List<Attribute> attrs = new List<Attribute>();
                    foreach (Attribute attr in properties[index].Attributes)
                    {
                        attrs.Add(attr);
                    }
                    // Shown read-only while the zone is single-line, matching the getter, which
                    // forces false in that state.
                    attrs.Add(new ReadOnlyAttribute(true));
                    current = TypeDescriptor.CreateProperty(this.GetType(), properties[index], attrs.ToArray());
                }

                descriptors.Add(current);
            }

            PropertyDescriptor[] descriptorsArray = descriptors.ToArray();

            PropertyDescriptorCollection descriptorCollection = new PropertyDescriptorCollection(descriptorsArray);
            return descriptorCollection.Sort(this);
        }

        /// <summary>
        /// Gets an object that directly invokes the member represented by a
        /// specified <see cref="PropertyDescriptor"/> for this instance.
        /// </summary>
        /// <param name="pd">A <see cref="PropertyDescriptor"/> that represents the member for this instance.</param>
        /// <returns>
        /// An <see cref="Object"/> that directly invokes the member, or the current owning object if no special owner object exists.
        /// </returns>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // All properties, including rebuilt descriptors, are read and written on this
            // instance.
            return this;
        }
        #endregion

        #region IComparer Members

        /// <summary>
        /// Compares two objects.
        /// </summary>
        /// <param name="x">First to compare.</param>
        /// <param name="y">Second comparer</param>
        /// <returns>Value comparing by the rank and the property description.</returns>
        public int Compare(object x, object y)
        {
            PropertyDescriptor first = x as PropertyDescriptor;
            PropertyDescriptor second = y as PropertyDescriptor;

            // Nulls sort before non-null values.
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            SortableAttribute sortableAttribute1 = null;
            SortableAttribute sortableAttribute2 = null;

            // Only the first Sortable attribute on each descriptor is used.
            foreach (Attribute attr in first.Attributes)
            {
                if (attr is SortableAttribute)
                {
                    sortableAttribute1 = attr as SortableAttribute;
                    break;
                }
            }

            foreach (Attribute attr in second.Attributes)
            {
                if (attr is SortableAttribute)
                {
                    sortableAttribute2 = attr as SortableAttribute;
                    break;
                }
            }

            // When neither side has Sortable, names decide. A descriptor without Sortable sorts
            // before one that has it.
            if (sortableAttribute1 == null && sortableAttribute2 == null)
            {
                return first.Name.CompareTo(second.Name);
            }
            else if (sortableAttribute1 == null)
            {
                return -1;
            }
            else if (sortableAttribute2 == null)
            {
                return 1;
            }

            // A lower rank sorts first, so Confidence (10) comes before ConfidenceMethod (15).
            // Preference and ZoneBias share rank 1, so this comparison does not fix their relative
            // order.
            return sortableAttribute1.Rank.CompareTo(sortableAttribute2.Rank);
        }
        #endregion
    }
}
