/*
 * Configures zone-based character recognition by holding the language, optimization and
 * orientation, publishing them as a property bag and saving orientation in session XML after the
 * base fields. A static constructor builds one language list that every instance shares and drops
 * languages that lack a license. Zones are OmniZone objects whose recognition options are kept as
 * keys in each zone's property bag. New zones start from shared defaults, loaded once from a
 * defaults file that SetDefaultOptions rewrites and RestoreOriginalDefaultOptions deletes.
 * GetTokens flags the tokens of multi-valued zones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Interop.BPINTERFACES10Lib;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Serialization;


namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Utilizes the OmniPage Zone OCR package to perform character recognition inside prescribed zones.
    /// </summary>
    [SRDisplayName("OmniZoneOCRProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("OmniZoneOCRProcessDesc")]
    [SerializationProcessConverter(ProcessCategoryTypes.Preprocess, ProcessCategoryTypes.Identification, typeof(OmniZoneOcrIdentificationProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Preprocess, ProcessCategoryTypes.Paged, typeof(OmniZoneOcrPagedProcessProxy))]
    [DesignerCategory("preprocess")]
    [LicenseFlagAttribute("OmniPage Zone OCR")]
    [HelpTopic(Keyword = "Zone OCR")]
    public class OmniZoneOcrProcessProxy : ZoneOCRProcessProxy
    {
        
        #region Constants

        /// <summary>
        /// Appended directly to SettingsPath by the load, set and restore code, so the settings
        /// path must end with a directory separator for the file to land inside that folder.
        /// </summary>
        internal const string OCRDefaultsFile = @"OCRDefaults.xml";

        #endregion //Constants

        #region Fields

        /// <summary>
        /// Shared by all instances and returned as-is by SupportedLanguages, so a change made
        /// through one proxy is seen by every proxy.
        /// </summary>
        static Dictionary<string, string> omniLanguages;
        ZoneOrientation orientation;
        #endregion //Fields

        #region Static

        static OmniZoneOcrProcessProxy()
        {
            omniLanguages = OCRProcessProxy.ReadSupportedLanguages("Obnevio.BatchProcessor.Processes.OmniLanguages");

            bool arabicLicensed=false, thaiLicensed=false;

            // If a license check throws, a flag not yet set stays false, and its language is
            // removed just as when it is unlicensed.
            try
            {
                arabicLicensed = LicenseManager.HasFeature("Arabic OCR");
                thaiLicensed = LicenseManager.HasFeature("Thai OCR");
            }
            catch (Exception)
            {
            }

            if (arabicLicensed == false)
                omniLanguages.Remove("Arabic");
            if (thaiLicensed == false)
                omniLanguages.Remove("Thai");
        }
        #endregion //Static

        #region Constructor(s)

        /// <summary>
        /// Passes the wrapper's server identifier to the base and sets English with accuracy
        /// optimization as the starting values.
        /// </summary>
        public OmniZoneOcrProcessProxy()
            : base("OmniZoneOCRWrapperQF.ProcessServer")
        {
            this.CurrentLanguage = "English";
            this.OcrOptimization = OcrOptimization.Accuracy;
        }

        #endregion //Constructor(s)

        #region Properties

        [SRDisplayName("OmniPage_Orientation")]
        [SRInstructions("OmniPage_OrientationDesc")]
        [Obnevio.ComponentModel.EditControlAttribute(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(ZoneOrientation) }, false, ShowInstructions = true)]
        [HREditPanelHelpAttribute("ZoneOCROrientation_Title", "ZoneOCROrientation_Text")]
        public ZoneOrientation Orientation
        {
            get { return this.orientation; }
            set { this.orientation = value; }
        }

        [Browsable(false)]
        public override Dictionary<string, string> SupportedLanguages
        {
            get { return omniLanguages; }
        }
        #endregion //Properties
        #region Methods


        #region Overrides

        /// <summary>
        /// The settings key is the runtime type name, so the paged and identification subclasses
        /// each get their own key while sharing this template.
        /// </summary>
        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            return new OmniZoneOcrZoneTemplateProperties(this.GetType().FullName);
        }

        /// <summary>
        /// Does not call the base; the published bag holds only the optimization as an integer, the
        /// language name and the orientation.
        /// </summary>
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // We now have to convert to the Omni 17 orientation
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);
            BPPropertyBagHelper.WritePropertyElement(writer, "Optimization", (int)this.OcrOptimization);
            BPPropertyBagHelper.WritePropertyElement(writer, "LANGUAGE", this.CurrentLanguage);

            // 90 and 270 degrees had to be reversed
            ZoneOrientation orient = this.Orientation;
            // Any orientation other than Ninety and TwoSeventy is published unchanged.
            switch(this.Orientation)
            {
                case ZoneOrientation.Ninety:
                    orient = ZoneOrientation.TwoSeventy;
                    break;
                case ZoneOrientation.TwoSeventy:
                    orient = ZoneOrientation.Ninety;
                    break;
            }
            BPPropertyBagHelper.WritePropertyElement(writer, "Orientation", (int)orient);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Orientation is read right after the base fields, matching the write order below;
            // sessions without it load as Zero.
            this.Orientation = XmlUtility.ReadElementContentAsEnum<ZoneOrientation>(reader, "Orientation", ZoneOrientation.Zero);
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            XmlUtility.WriteElementString(writer, "Orientation", this.Orientation);
        }

        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Collects the names of zones whose MULTIVALUED property is present and true; zones
            // without the key are skipped.
            HashSet<string> multiValuedTokens = new HashSet<string>();
            foreach (Zone zone in this.Zones)
            {
                if (zone.Properties.ContainsKey("MULTIVALUED"))
                {
                    if (zone.Properties.GetValue<bool>("MULTIVALUED"))
                    {
                        multiValuedTokens.Add(zone.Name);
                    }
                }
            }
            ReadOnlyCollection<Token> tokens = base.GetTokens();

            // Tokens are changed in place inside the collection the base returned; for example, a
            // zone named Total with MULTIVALUED true adds the MultiValued flag to the token named
            // Total and keeps its other type bits.
            if (!multiValuedTokens.IsEmpty())
            {
                foreach (Token token in tokens)
                {
                    if (multiValuedTokens.Contains(token.Name))
                    {
                        token.Type |= TokenType.MultiValued;
                    }
                }
            }
            return tokens;
        }
        #endregion //Overrides

        #endregion //Methods

        #region Nested classes

        /// <summary>
        /// Limits the zone list of this process to between 1 and 30 zones of type OmniZone.
        /// </summary>
        private class OmniZoneOcrZoneTemplateProperties : ZonePropertiesTemplate
        {
            public OmniZoneOcrZoneTemplateProperties(string settingsKey)
                : base(settingsKey)
            {
                this.ZoneType = typeof(OmniZone);
                this.MinimumZones = 1;
                this.MaximumZones = 30;
            }
        }

        [Serializable()]
        public class OmniZone : Zone, ISupportAdvancedZoneOptions
        {
            #region Static

            /// <summary>
            /// Shared by all zones and null until the first non-serialization constructor loads it
            /// from the defaults file or falls back to built-in options.
            /// </summary>
            private static OmniZoneOptions OmniZoneDefaultOptions;

            #endregion //Static

            #region Constructor(s)
            public OmniZone()
                : base()
            {
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();
                this.ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }
            public OmniZone(System.Drawing.Point location, System.Drawing.Size zoneSize, string zoneName)
                : base(location, zoneSize, zoneName)
            {
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();
                this.ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }

            public OmniZone(Point location, Size size, ZoneExUnitEnum unit, bool isCopy, string name)
                : base(location, size, unit, isCopy, name)
            {
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();
                this.ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }

            /// <summary>
            /// Deserialized zones keep their stored properties, and no defaults are applied here.
            /// </summary>
            public OmniZone(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
            }
            #endregion //Constructor(s)

            #region Methods

            /// <summary>
            /// Options are loaded only from a readable defaults file; a null settings path, a
            /// missing file or any exception while reading ends in a fresh OmniZoneOptions.
            /// </summary>
            private void LoadDefaultOptions()
            {
                try
                {
                    string path = BPApplication.Instance.AppInfo.SettingsPath;

                    if (path != null)
                    {
                        path = path + OmniZoneOcrProcessProxy.OCRDefaultsFile;
                        if (File.Exists(path))
                        {
                            using (XmlTextReader xmlReader = new XmlTextReader(path))
                            {
                                // The file's Properties element is read as a PropertyBag and
                                // converted with the same key mapping that GetAdvancedOptions
                                // applies to zone bags.
                                OmniZoneDefaultOptions = GetAdvancedOptions(ObjectSerializer.Instance.Deserialize<PropertyBag>(xmlReader, "Properties"));
                                return;
                            }
                        }
                    }
                }
                catch { }
                // If path is null or failure to read default options, resort to internal defaults.
                OmniZoneDefaultOptions = new OmniZoneOptions();
            }
            #endregion //Method
            #region ISupportsAdvancedZoneOptions Members

            /// <summary>
            /// Lets option editors take a fresh options object from this zone and write one back;
            /// the setter's cast throws for any non-null value that is not an OmniZoneOptions.
            /// </summary>
            object ISupportAdvancedZoneOptions.AdvancedOptions
            {
                get { return this.GetAdvancedOptions(); }
                set { this.ApplyAdvancedOptions((OmniZoneOptions)value); }
            }

            /// <summary>
            /// Resets the shared defaults and deletes the defaults file, ignoring any error; this
            /// zone's own properties stay as they are, and the new defaults object is returned.
            /// </summary>
            public object RestoreOriginalDefaultOptions()
            {
                //Restore the OmniZoneOptions to the defaults
                OmniZoneDefaultOptions = new OmniZoneOptions();

                try
                {
                    string settingsPath = BPApplication.Instance.AppInfo.SettingsPath;
                    if (settingsPath != null)
                    {
                        settingsPath = settingsPath + OmniZoneOcrProcessProxy.OCRDefaultsFile;
                        File.Delete(settingsPath);
                    }
                }
                catch { }
                return OmniZoneDefaultOptions;
            }

            /// <summary>
            /// Sets the shared defaults first, so the dummy zone below uses them instead of
            /// reloading. If obj is not an OmniZoneOptions, the field becomes null and that
            /// constructor loads the defaults from the file again. With a null settings path,
            /// nothing is written and the defaults are kept only in memory.
            /// </summary>
            public void SetDefaultOptions(object obj)
            {
                OmniZoneDefaultOptions = obj as OmniZoneOptions;
                // Create a new dummy zone and apply the options
                // This also serializes the options to the defaults file.
                string path = BPApplication.Instance.AppInfo.SettingsPath;

                if (path != null)
                {
                    OmniZoneOcrProcessProxy.OmniZone dummyZone = new OmniZone();
                    dummyZone.ApplyAdvancedOptions(OmniZoneDefaultOptions);

                    // Only serialization errors are swallowed; a failure to create the file
                    // reaches the caller.
                    using (XmlWriter xmlWriter = XmlWriter.Create(path + OmniZoneOcrProcessProxy.OCRDefaultsFile))
                    {
                        try
                        {
                            ObjectSerializer.Instance.Serialize<PropertyBag>(dummyZone.Properties, xmlWriter, "Properties");
                        }
                        catch
                        {
                        }
                    }
                }
            }

            /// <summary>
            /// Writes each option under a fixed key, with enums as integers; the character
            /// preference survives only as the NUMERICBIAS flag, which is true only for Numbers.
            /// </summary>
            public void ApplyAdvancedOptions(OmniZoneOptions omniZoneOptions)
            {
                this.Properties["CONFIDENCEMETHOD"] = (int)omniZoneOptions.ConfidenceMethod;
                this.Properties["CLEARFIELDS"] = omniZoneOptions.ClearData;
                this.Properties["CONFIDENCE"] = omniZoneOptions.Confidence;
                this.Properties["INVALIDFIELDS"] = omniZoneOptions.MarkField;
                this.Properties["NUMERICBIAS"] = (omniZoneOptions.Preference == CharacterPreference.Numbers);
                this.Properties["SINGLELINE"] = omniZoneOptions.SingleLine;
                this.Properties["MODULE"] = (int)omniZoneOptions.RecognitionModule;
                this.Properties["ZONEBIAS"] = (int)omniZoneOptions.ZoneBias;
                this.Properties["CUSTOMBIAS"] = omniZoneOptions.CustomBias;
                this.Properties["MULTIVALUED"] = omniZoneOptions.MultiValuedToken;
                this.Properties["EXTRACTEXISTINGTEXT"] = omniZoneOptions.ExtractExistingText;
            }

            public OmniZoneOptions GetAdvancedOptions()
            {
                return GetAdvancedOptions(this.Properties);
            }

            /// <summary>
            /// CONFIDENCEMETHOD, CLEARFIELDS, CONFIDENCE, INVALIDFIELDS, SINGLELINE and MODULE are
            /// read by direct cast, so the bag must hold them with matching types; the other keys
            /// are optional and leave the OmniZoneOptions values as they are when absent.
            /// </summary>
            private static OmniZoneOptions GetAdvancedOptions(PropertyBag propBag)
            {
                OmniZoneOptions omOptions = new OmniZoneOptions();
                omOptions.ConfidenceMethod = (OmniConfidenceMethod)propBag["CONFIDENCEMETHOD"];
                omOptions.ClearData = (bool)propBag["CLEARFIELDS"];
                omOptions.Confidence = (int)propBag["CONFIDENCE"];
                omOptions.MarkField = (bool)propBag["INVALIDFIELDS"];

                bool numericBias;

                if (propBag.TryGetValue<bool>("NUMERICBIAS", out numericBias))
                {
                    // A stored true maps back to Numbers and false to Letters, reversing what
                    // ApplyAdvancedOptions writes.
                    omOptions.Preference = numericBias ? CharacterPreference.Numbers : CharacterPreference.Letters;
                }
                omOptions.SingleLine = (bool)propBag["SINGLELINE"];
                omOptions.RecognitionModule = (OmniRecognitionModule)propBag["MODULE"];
                OmniZoneBias zoneBias;
                string customBias;
                
                // The out value is assigned to CustomBias whether or not the key was found.
                propBag.TryGetValue<string>("CUSTOMBIAS", out customBias);
                omOptions.CustomBias = customBias;
                
                // Bags without ZONEBIAS get a bias that follows the numeric preference:
                // Numbers for Numbers, None otherwise.
                if (!propBag.TryGetValue<OmniZoneBias>("ZONEBIAS", out zoneBias))
                {
                    omOptions.ZoneBias = omOptions.Preference == CharacterPreference.Numbers ? OmniZoneBias.Numbers : OmniZoneBias.None;
                }
                else
                {
                    omOptions.ZoneBias = zoneBias;
                }

                bool multiValued = false;

                // GetTokens reads this same key from each zone's bag to flag multi-valued tokens.
                if(propBag.TryGetValue<bool>("MULTIVALUED", out multiValued))
                {
                    omOptions.MultiValuedToken = multiValued;
                }

                bool extractText;
                if(propBag.TryGetValue<bool>("EXTRACTEXISTINGTEXT", out extractText))
                {
                    omOptions.ExtractExistingText = extractText;
                }
                return omOptions;
            }
            #endregion //ISupportsAdvancedZoneOptions Members
        }
        #endregion //Nested classes
    }
}
