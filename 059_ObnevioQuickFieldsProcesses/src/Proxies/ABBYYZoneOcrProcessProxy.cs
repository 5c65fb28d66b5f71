/*
 * Session-level zone OCR process proxy: it publishes its OCR settings, stores orientation in
 * session XML, and defines the zone type it draws. Supported languages are read once into a static
 * dictionary shared by all instances. New proxies start with English and accuracy optimization.
 * GetTokens flags the tokens of zones whose MULTIVALUED property is true. The nested OmniZone
 * keeps its recognition options in its Properties bag. Zones built by its non-deserializing
 * constructors take one static set of defaults, loaded lazily from OCRDefaults.xml in the settings
 * folder and written back by SetDefaultOptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.Processes.Proxies;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI.Conditions;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;
using Collections = Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [LicenseFlag("ABBYY Zone OCR")]
    [HelpTopic(Keyword = "Zone OCR")]
    [SRDisplayName("ABBYYZoneOCRProcessDisplayName"), SRDescription("OmniZoneOCRProcessDesc"), SRCategory("ProcessesCategory")]
    [DesignerCategory("preprocess")]
    [SerializationProcessConverter(ProcessCategoryTypes.Session, ProcessCategoryTypes.Item, typeof(ABBYYZoneOcrIdentificationProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.Session, ProcessCategoryTypes.Container, typeof(ABBYYZoneOcrPagedProcessProxy))]
    public class ABBYYZoneOcrProcessProxy : ZoneOCRProcessProxy
    {
        /// <summary>
        /// Joined to SettingsPath by plain string concatenation, so SettingsPath must already end
        /// with a directory separator for the file to sit inside that folder.
        /// </summary>
        internal const string OCRDefaultsFile = "OCRDefaults.xml";

        /// <summary>
        /// Filled once by the type initializer; each instance returns this same dictionary from
        /// SupportedLanguages.
        /// </summary>
        private static Dictionary<string, string> abbyyLanguages;

        /// <summary>
        /// Holds the enum's default value until it is set or read from session XML.
        /// </summary>
        private ZoneOrientation orientation;

        static ABBYYZoneOcrProcessProxy()
        {
            abbyyLanguages = OCRProcessProxy.ReadSupportedLanguages("Obnevio.BatchProcessor.Processes.ABBYYLanguages");
        }

        public ABBYYZoneOcrProcessProxy() : base("ABBYYZoneOCRWrapperQF.ProcessServer")
        {
            this.CurrentLanguage = "English";
            this.OcrOptimization = OcrOptimization.Accuracy;
        }

        [SRDisplayName("OmniPage_Orientation"), SRInstructions("OmniPage_OrientationDesc")]
        [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(ZoneOrientation) }, false, ShowInstructions = true)]
        [HREditPanelHelp("ZoneOCROrientation_Title", "ZoneOCROrientation_Text")]
        public ZoneOrientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        [Browsable(false)]
        public override Dictionary<string, string> SupportedLanguages
        {
            get { return abbyyLanguages; }
        }

        protected override ZonePropertiesTemplate CreateZonePropertiesTemplate()
        {
            // The template key is the runtime type's full name, so the paged and identification
            // subclasses get keys of their own. The template limits zones to OmniZone, with 1 to
            // 30 of them.
            return new OmniZoneOcrZoneTemplateProperties(this.GetType().FullName);
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);
            BPPropertyBagHelper.WritePropertyElement(writer, "Optimization", (int)this.OcrOptimization);
            BPPropertyBagHelper.WritePropertyElement(writer, "LANGUAGE", this.CurrentLanguage);
            ZoneOrientation converted = this.Orientation;
            // Only Ninety and TwoSeventy are swapped in the published value: a stored Ninety is
            // published as TwoSeventy and the reverse, while Zero and any other value pass through
            // unchanged. Session XML keeps the unswapped value.
            switch (this.Orientation)
            {
                case ZoneOrientation.Ninety: converted = ZoneOrientation.TwoSeventy; break;
                case ZoneOrientation.TwoSeventy: converted = ZoneOrientation.Ninety; break;
            }
            BPPropertyBagHelper.WritePropertyElement(writer, "Orientation", (int)converted);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Read after the base properties, matching the order in which
            // OnWriteSessionXmlProperties writes them; ZoneOrientation.Zero is the fallback passed
            // in.
            this.Orientation = XmlUtility.ReadElementContentAsEnum<ZoneOrientation>(reader, "Orientation", ZoneOrientation.Zero);

        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            XmlUtility.WriteElementString(writer, "Orientation", this.Orientation);
        }

        public override ReadOnlyCollection<Token> GetTokens()
        {
            // multivalued tokens should be marked with token flag.
            HashSet<string> multiValuedSet = new HashSet<string>();

            // Zone names are gathered first because tokens are matched to zones by name. Example:
            // zones A (MULTIVALUED true) and B (false) flag only the token named A.
            foreach (Zone zone in this.Zones)
            {
                if (zone.Properties.ContainsKey("MULTIVALUED") && zone.Properties.GetValue<bool>("MULTIVALUED"))
                {
                    multiValuedSet.Add(zone.Name);
                }
            }

            ReadOnlyCollection<Token> tokens = base.GetTokens();

            if (!Collections.ExtensionMethods.IsEmpty(multiValuedSet))
            {
                foreach (Token token in tokens)
                {
                    // Sets the flag on the token objects inside the returned collection and keeps
                    // their other type bits; ReadOnlyCollection blocks adding and removing, not
                    // changes to items.
                    if (multiValuedSet.Contains(token.Name))
                        token.Type = token.Type | TokenType.Multivalued;
                }
            }
            return tokens;
        }

        private class OmniZoneOcrZoneTemplateProperties : ZonePropertiesTemplate
        {
            public OmniZoneOcrZoneTemplateProperties(string settingsKey) : base(settingsKey)
            {
                this.ZoneType = typeof(OmniZone);
                this.MinimumZones = 1;
                this.MaximumZones = 30;
            }
        }

        [Serializable]
        public class OmniZone : Zone,
            ISupportAdvancedZoneOptions,
            ISerializable
        {
            /// <summary>
            /// Shared by all OmniZone instances and filled by the first constructor that finds it
            /// null. SetDefaultOptions and RestoreOriginalDefaultOptions replace it for zones
            /// created afterwards.
            /// </summary>
            private static OmniZoneOptions OmniZoneDefaultOptions;

            # region Constructors

            public OmniZone()
                : base()
            {
                // Each new zone takes the current shared defaults, loading them first if needed.
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();

                ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }

            public OmniZone(Point location, Size zoneSize, string zoneName) :
                base(location, zoneSize, zoneName)
            {
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();

                ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }

            public OmniZone(Point location, Size size, Interop.BPINTERFACES10Lib.ZoneExUnitEnum unit, bool isCopy, string name) :
                base(location, size, unit, isCopy, name)
            {
                if (OmniZoneDefaultOptions == null)
                    LoadDefaultOptions();

                ApplyAdvancedOptions(OmniZoneDefaultOptions);
            }

            /// <summary>
            /// Unlike the other constructors, this one applies no default options.
            /// </summary>
            public OmniZone(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            { }
            #endregion

            #region Private Functions

            /// <summary>
            /// The early return keeps a set that loaded successfully. A null SettingsPath, a
            /// missing file, or any exception, including a required key missing from the file,
            /// leaves a new OmniZoneOptions as the shared defaults.
            /// </summary>
            private void LoadDefaultOptions()
            {
                try
                {
                    string path = BPApplication.Instance.AppInfo.SettingsPath;
                    if (path != null)
                    {
                        path += OCRDefaultsFile;
                        if (File.Exists(path))
                        {
                            using (XmlTextReader reader = new XmlTextReader(path))
                            {
                                // The file's Properties element is read as a property bag and
                                // converted with the same mapping a zone uses for its own bag.
                                OmniZoneDefaultOptions = GetAdvancedOptions(ObjectSerializer.Instance.Deserialize<Collections.PropertyBag>(reader, "Properties"));
                            }
                            
                            return;
                        }
                    }
                }
                catch { }

                OmniZoneDefaultOptions = new OmniZoneOptions();
            }
            #endregion
            #region ISupportAdvancedZoneOptions Members

            object ISupportAdvancedZoneOptions.AdvancedOptions
            {
                get { return GetAdvancedOptions(); }
                set { ApplyAdvancedOptions((OmniZoneOptions)value); }
            }

            public object RestoreOriginalDefaultOptions()
            {
                // The shared defaults are reset before the delete is tried, so they stay reset
                // even if deleting the file fails.
                OmniZoneDefaultOptions = new OmniZoneOptions();

                try
                {
                    string omniZoneOptionsDefaults = BPApplication.Instance.AppInfo.SettingsPath;

                    if (omniZoneOptionsDefaults != null)
                    {
                        omniZoneOptionsDefaults += OCRDefaultsFile;

                        File.Delete(omniZoneOptionsDefaults);
                    }
                }
                catch
                {
                }

                return OmniZoneDefaultOptions;
            }

            /// <summary>
            /// The options become a property bag by applying them to a temporary zone, and that bag
            /// is written to OCRDefaults.xml. The file therefore uses the keys that
            /// GetAdvancedOptions reads back.
            /// </summary>
            public void SetDefaultOptions(object obj)
            {
                OmniZoneDefaultOptions = obj as OmniZoneOptions;

                string omniZoneOptionsDefaults = BPApplication.Instance.AppInfo.SettingsPath;

                if (omniZoneOptionsDefaults != null)
                {
                    OmniZone zone = new OmniZone();
                    zone.ApplyAdvancedOptions(OmniZoneDefaultOptions);
                    // XmlWriter.Create replaces an existing file. Only errors inside the
                    // serialization call are caught, so failing to create the file throws to the
                    // caller.
                    using (XmlWriter writer = XmlWriter.Create(omniZoneOptionsDefaults + OCRDefaultsFile))
                    {
                        try
                        {
                            ObjectSerializer.Instance.Serialize<Collections.PropertyBag>(zone.Properties, writer, "Properties");
                        }
                        catch { }
                    }
                }
            }

            public void ApplyAdvancedOptions(OmniZoneOptions omniZoneOptions)
            {
                // The keys written here must match those GetAdvancedOptions reads. Enums are
                // stored as ints, and Preference as a NUMERICBIAS boolean that is true only for
                // Numbers.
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
                return GetAdvancedOptions(Properties);
            }

            /// <summary>
            /// CONFIDENCEMETHOD, CLEARFIELDS, CONFIDENCE, INVALIDFIELDS, SINGLELINE and MODULE are
            /// cast directly, so they must be present with matching types or the cast throws.
            /// NUMERICBIAS, MULTIVALUED and EXTRACTEXISTINGTEXT leave the new options' defaults
            /// when absent.
            /// </summary>
            private static OmniZoneOptions GetAdvancedOptions(Collections.PropertyBag propBag)
            {
                OmniZoneOptions advancedOptions = new OmniZoneOptions();
                advancedOptions.ConfidenceMethod = (OmniConfidenceMethod)propBag["CONFIDENCEMETHOD"];
                advancedOptions.ClearData = (bool)propBag["CLEARFIELDS"];
                advancedOptions.Confidence = (int)propBag["CONFIDENCE"];
                advancedOptions.MarkField = (bool)propBag["INVALIDFIELDS"];

                bool numericBias;
                if (propBag.TryGetValue("NUMERICBIAS", out numericBias))
                {
                    // Preference is settled before ZONEBIAS is read, because the fallback bias
                    // below depends on it.
                    advancedOptions.Preference = numericBias ? CharacterPreference.Numbers : CharacterPreference.Letters;
                }

                advancedOptions.SingleLine = (bool)propBag["SINGLELINE"];
                advancedOptions.RecognitionModule = (OmniRecognitionModule)propBag["MODULE"];

                string customBias;
                propBag.TryGetValue("CUSTOMBIAS", out customBias);
                advancedOptions.CustomBias = customBias;

                OmniZoneBias zoneBias;

                // Without ZONEBIAS, the bias follows Preference: Numbers gives Numbers, and
                // anything else gives None.
                if (!propBag.TryGetValue("ZONEBIAS", out zoneBias))
                {
                    advancedOptions.ZoneBias = advancedOptions.Preference == CharacterPreference.Numbers ? OmniZoneBias.Numbers : OmniZoneBias.None;
                }
                else
                {
                    advancedOptions.ZoneBias = zoneBias;
                }

                bool multivalued = false;
                if (propBag.TryGetValue("MULTIVALUED", out multivalued))
                {
                    advancedOptions.MultiValuedToken = multivalued;
                }

                bool extractExisting;
                if (propBag.TryGetValue("EXTRACTEXISTINGTEXT", out extractExisting))
                {
                    advancedOptions.ExtractExistingText = extractExisting;
                }
                return advancedOptions;
            }

            #endregion

        }
    }
}
