using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Xml;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.Serialization;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Proxy for a process that property of a OCR zones.
    /// </summary>
    [SRBitmap("Zone_OCR")]
    public abstract class ZoneOCRProcessProxy : MultiRegionIdentificationProcess, ISupportComboBoxValues
    {
        #region Private Fields

        /// <summary>
        /// Holds the value for the current language
        /// </summary>
        private string currentLanguage;

        /// <summary>
        /// Optimization level used to determine accuracy and performance.
        /// </summary>
        private OcrOptimization optimization;

        /// <summary>
        /// Used to implement the interface since this object doesn't inherit from a ProcessProxy.
        /// </summary>
        private ReadOnlyCollection<Display<object>> comboBoxItems;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the <see cref="ZoneOCRProcessProxy">ZoneOCRProcessProxy</see>.
        /// </summary>
        /// <param name="progId">Prog Id for the OCR Process.</param>
        public ZoneOCRProcessProxy(string progId)
            : base(progId)
        {
            
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the OCR zone supports an <see cref="OmniZoneOptions"/> or <see cref="OCRPdfZoneOptions"/> object.
        /// </summary>
        [Browsable(false)]
        public virtual bool SupportsOptimization
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        /// <value>Current language.</value>
        [Browsable(false)]
        public virtual string CurrentLanguage
        {
            get { return this.currentLanguage; }
            set { this.currentLanguage = value; }
        }

        /// <summary>
        /// Gets the zones that provides a number of <see cref="ZoneDefinition">ZoneDefinitions</see> object.
        /// </summary>
        [
        Sortable(30),
        SRDisplayName("ZoneOCRRegionDisplayName"),
        SRInstructions("ZoneOCRRegionInstructions"),
        EditControl(
            "Obnevio.BatchProcessor.UI.MultiRegionEditControl, Obnevio.BatchProcessor.UI",
            false,
            ShowInstructions = true),
        Browsable(true),
        HREditPanelHelp("ZoneOCR_Regions_Title", "ZoneOCR_Regions_Text")]
        public override ZoneCollection Zones
        {
            get { return base.Zones; }
        }

        /// <summary>
        /// Gets or sets the selected language.
        /// </summary>
        /// <value>The selected language item.</value>
        [
        Sortable(40),
        SRDisplayName("LanguageDisplayName"),
        SRInstructions("LanguageInstructions"),
        EditControl(
            "Obnevio.BatchProcessor.UI.ComboBoxEditControl, Obnevio.BatchProcessor.UI",
            false,
            ShowInstructions = true),
        HREditPanelHelp("ZoneOCR_Language_Title", "ZoneOCR_Language_Text")]
        public Display<object> Language
        {
            get
            {
                // Matches on the stored language string. Returns null when CurrentLanguage is null
                // or is not among the supported languages, for example a name read from a session
                // file that this engine does not list.
                foreach (Display<object> item in ((ISupportComboBoxValues)this).ComboBoxItems)
                {
                    if ((string)item.Value == this.CurrentLanguage)
                    {
                        return item;
                    }
                }

                return null;
            }

            set
            {
                // value must not be null, because its Value is read without a check. Assigning the
                // language already in use raises no change notification.
                if (this.CurrentLanguage != (string)value.Value)
                {
                    // This is read before CurrentLanguage changes. Otherwise the lookup would
                    // return the new item, and the notification would carry it as both the old and
                    // the new value.
                    Display<object> oldLanguage = this.Language;
                    this.CurrentLanguage = (string)value.Value;
                    OnPropertyChanged("Language", oldLanguage, value);
                }
            }
        }

        /// <summary>
        /// Gets the value for the Optimization level.
        /// </summary>
        /// <value>Value for the <see cref="OcrOptimization"/>.</value>
        [
        Sortable(60),
        SRDisplayName("OptimizationDisplayName"),
        SRInstructions("OCROptimizationInstructions"),
        EditControl(typeof(EditRadioEnumControl), new object[] { typeof(OcrOptimization) }, false),
        HREditPanelHelp("ZoneOCR_Optimization_Title", "ZoneOCR_Optimization_Text")]
        public virtual OcrOptimization OcrOptimization
        {
            get
            {
                return this.optimization;
            }

            set
            {
                if (this.optimization != value)
                {
                    OcrOptimization oldOptimization = this.optimization;
                    this.optimization = value;
                    OnPropertyChanged("OcrOptimization", oldOptimization, value);
                }
            }
        }

        #endregion

        #region ISupportComboBoxValues implementation

        /// <summary>
        /// Gets the Supported Languages.
        /// </summary>
        /// <value>The Supported Languages.</value>
        [Browsable(false)]
        ReadOnlyCollection<Display<object>> ISupportComboBoxValues.ComboBoxItems
        {
            get
            {
                // The list is built once per instance and cached. SupportedLanguages is read only
                // on first access, and later changes to it are not reflected.
                if (this.comboBoxItems == null)
                {
                    // Retrieve items from derived class
                    List<Display<object>> items = new List<Display<object>>();
                    foreach (KeyValuePair<string, string> pair in this.SupportedLanguages)
                    {
                        items.Add(new Display<object>(pair.Key, pair.Value));
                    }

                    // Sorted by display text through LanguageComparer.
                    items.Sort(new Comparison<Display<object>>(this.LanguageComparer));

                    this.comboBoxItems = new ReadOnlyCollection<Display<object>>(items);
                }

                return this.comboBoxItems;
            }
        }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        [Browsable(false)]
        Type ISupportComboBoxValues.ItemType
        {
            get { return typeof(string); }
        }
        #endregion

        #region Protected/Internal/Private Methods
        /// <summary>
        /// Gets the Supported languages.
        /// </summary>
        /// <value>The Supported languages.</value>
        [Browsable(false)]
        public abstract Dictionary<string, string> SupportedLanguages
        {
            get;
        }

        /// <summary>
        /// Initializes the languages property.
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ReadSupportedLanguages(string resourcePath)
        {
            // resourcePath must be a type name that Type.GetType can resolve. Without an
            // assembly-qualified name, only the calling assembly and mscorlib are searched.
            ResourceManager resourceManager = new ResourceManager(Type.GetType(resourcePath));
            Dictionary<string, string> languages = new Dictionary<string, string>();
            // Loads the set for the current culture, creating it if needed and falling back
            // through parent cultures. When no set is found the result is null and an empty
            // dictionary is returned.
            using (ResourceSet resourceSet = resourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true))
            {
                if (resourceSet != null)
                {
                    foreach (DictionaryEntry entry in resourceSet)
                    {
                        string key = entry.Key as string;
                        string value = entry.Value as string;
                        // Maps underscore-form resource names to the spelling used as the language
                        // key. Every other name passes through unchanged.
                        switch (key)
                        {
                            case "Chinese_Simplified":
                                key = "Chinese Simplified";
                                break;
                            case "Chinese_Traditional":
                                key = "Chinese Traditional";
                                break;
                            case "Gaelic_Irish":
                                key = "Gaelic(Irish)";
                                break;
                            case "Gaelic_Scottish":
                                key = "Gaelic(Scottish)";
                                break;
                            case "Northern_Sami":
                                key = "Northern Sami";
                                break;
                            case "Southern_Sami":
                                key = "Southern Sami";
                                break;
                            case "Portuguese_Brazil":
                                key = "Portuguese(Brazil)";
                                break;
                            case "Serbian_Cyrillic":
                                key = "Serbian(Cyrillic)";
                                break;
                            case "Serbian_Latin":
                                key = "Serbian(Latin)";
                                break;
                        }

                        // Entries whose key or value is not a non-empty string are skipped. A
                        // renamed key that collides with another entry makes Add throw
                        // ArgumentException.
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                        {
                            languages.Add(key, value);
                        }
                    }
                }
            }
            return languages;
        }

        /// <summary>
        /// Reads the properties from an XmlReader.
        /// </summary>
        /// <param name="reader">The reader to load the properties from.</param>
        /// <param name="version">The File version.</param>
        /// <param name="provider">Service provider.</param>
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The reader is forward-only, so the base elements are consumed first. Language and
            // Optimization must then follow in the same order that OnWriteSessionXmlProperties
            // writes them.
            base.OnReadSessionXmlProperties(reader, version, provider);

            string language = reader.ReadElementString("Language");

            // Guard for malformed Language
            if (language == "Kpelee")
            {
                language = "Kpelle";
            }

            // Set through CurrentLanguage rather than Language. Loading therefore raises no
            // Language change notification and accepts names that are not in the supported list.
            this.CurrentLanguage = language;
            // Full is passed as the fallback for this element. The setter raises a change
            // notification only when the value differs from the current one.
            this.OcrOptimization = XmlUtility.ReadElementContentAsEnum<OcrOptimization>(reader, "Optimization", OcrOptimization.Accuracy);
        }

        /// <summary>
        /// Writes the properties to an XmlWriter.
        /// </summary>
        /// <param name="writer">The writer to save the properties to.</param>
        /// <param name="provider">Service provider.</param>
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // The element order must match what OnReadSessionXmlProperties reads.
            writer.WriteElementString("Language", this.CurrentLanguage);
            XmlUtility.WriteElementString(writer, "Optimization", this.OcrOptimization);
        }

        /// <summary>
        /// Comparer for sorting the languages.
        /// </summary>
        /// <param name="first">First Element to sort.</param>
        /// <param name="second">Second  Element to sort.</param>
        /// <returns>int value of the order.</returns>
        private int LanguageComparer(Display<object> first, Display<object> second)
        {
            // Orders items by DisplayValue alone; items with equal display values compare as 0.
            return first.DisplayValue.CompareTo(second.DisplayValue);
        }
        #endregion
    }
}
