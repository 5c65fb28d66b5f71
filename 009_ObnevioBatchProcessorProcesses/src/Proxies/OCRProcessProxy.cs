using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Processes;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
	/// <summary>
	/// Represents a component model proxy for OCR processes.
	/// </summary>
	[SRDisplayName("OCRProcessDisplayName")]
	[SRCategory("ProcessesCategory")]
	[SRBitmap("OcrIcon")]
	public abstract class OCRProcessProxy : ProcessProxy, ISupportComboBoxValues
	{
		private bool decolumnize;
		private OcrOptimization optimization;

		private string currentLanguage;
		private bool autoRotate;

		private ReadOnlyCollection<Obnevio.Display<object>> comboBoxItems;

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="OCRProcessProxy"/> class.
		/// </summary>
		/// <param name="progId">The programmatic identification for this proxy.</param>
		protected OCRProcessProxy(string progId) : base(progId)
		{
			// Marks every derived process as OCR for code that checks this flag on the base.
			IsOcrProcess = true;
		}
		#endregion

		#region Language Resources

		/// <summary>
		/// Gets a <see cref="Dictionary{TKey,TValue}"/> whose Key is the display
		/// value and the Value represents the code string that identifies this
		/// language for the engine.
		/// </summary>
		[Browsable(false)]
		public abstract Dictionary<string, string> SupportedLanguages
		{
			get;
		}

		/// <summary>
		/// Reads the supported languages from the resources of the given type.
		/// </summary>
		/// <param name="resourcePath"></param>
		/// <returns></returns>
		public static Dictionary<string, string> ReadSupportedLanguages(string resourcePath)
		{
			// Type.GetType returns null if the name cannot be resolved, and the ResourceManager
			// constructor then throws.
			ResourceManager rm = new ResourceManager(Type.GetType(resourcePath));
			Dictionary<string, string> languages = new Dictionary<string, string>();
            // With tryParents set to true, a culture with no resources of its own falls back to a
            // parent culture down to the neutral resources; rs is null if none can be found.
            using (var rs = rm.GetResourceSet(CultureInfo.CurrentUICulture, true, true))
            {
                if (rs != null)
                {
                    foreach (DictionaryEntry entry in rs)
                    {
                        // Get the key and the value.
                        var keyKey = entry.Key as string;
                        var valueValue = entry.Value as string;

                        // Replace underscores in language names.
                        switch (keyKey)
                        {
                            case "Chinese_Simplified":
                                keyKey = "Chinese Simplified";
                                break;
                            case "Chinese_Traditional":
                                keyKey = "Chinese Traditional";
                                break;
                            case "Gaelic_Irish":
                                keyKey = "Gaelic(Irish)";
                                break;
                            case "Gaelic_Scottish":
                                keyKey = "Gaelic(Scottish)";
                                break;
                            case "Northern_Sami":
                                keyKey = "Northern Sami";
                                break;
                            case "Southern_Sami":
                                keyKey = "Southern Sami";
                                break;
                            case "Portuguese_Brazil":
                                keyKey = "Portuguese(Brazil)";
                                break;
                            case "Serbian_Cyrillic":
                                keyKey = "Serbian(Cyrillic)";
                                break;
                            case "Serbian_Latin":
                                keyKey = "Serbian(Latin)";
                                break;
                            default:
                                break;
                        }

                        // Add it to the dictionary.
                        if (!string.IsNullOrEmpty(keyKey) && !string.IsNullOrEmpty(valueValue))
                        {
                            languages.Add(keyKey, valueValue);
                        }
                    }
                }
            }
            return languages;
		}

		#endregion

		#region Supported Properties

		/// <summary>
		/// Gets whether or not this OCR Process supports decolumnizing.
		/// </summary>
		[Browsable(false)]
		public virtual bool SupportsDecolumnize
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether or not this OCR Process supports OCR Optimization.
		/// </summary>
		[Browsable(false)]
		public virtual bool SupportsOptimization
		{
			get { return true; }
		}
		#endregion

		#region Properties

		#region Language

		/// <summary>
		/// Sets or gets the Language that will be set in the XML.
		/// </summary>
		[Browsable(false)]
		public string CurrentLanguage
		{
			set
			{
				currentLanguage = value;
			}
			get
			{
				return currentLanguage;
			}
		}

		/// <summary>
		/// Gets or sets the language that this process will use.  These languages are enumerated resource strings, 
		/// and can differ between different OCR processes.
		/// </summary>
		[Sortable(3)]
		[SRDisplayName("LanguageDisplayName")]
		[SRInstructions("LanguageInstructions")]
		[EditControl("Obnevio.BatchProcessor.UI.ComboBoxEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
		[HREditPanelHelpItem("OCRLanguage_Title", "OCRLanguage_Text")]
		public Obnevio.Display<object> Language
		{
			get
			{
				// The current language is held as its display text, and this looks it up among the
				// combo items; when no item matches, the result is null.
				foreach (Obnevio.Display<Object> item in ((ISupportComboBoxValues)this).ComboBoxItems)
				{
					if (item.DisplayValue == CurrentLanguage)
						return item;
				}
				return null;
			}
			set
			{
				// value must not be null here, because its DisplayValue is read before anything
				// else.
				if (CurrentLanguage != value.DisplayValue)
				{
					// The old item is looked up before CurrentLanguage changes so the notification
					// carries the previous selection.
					Obnevio.Display<object> old = this.Language;
					CurrentLanguage = value.DisplayValue;
					this.OnPropertyChanged("Language", old, value);
				}
			}
		}
		#endregion

		#region Decolumnize

		/// <summary>
		/// Gets or sets whether or not the process should removes any detected vertical column lines
		/// that span vertically.
		/// </summary>
		[Sortable(4)]
		[SRDisplayName("DecolumnizeDisplayName")]
		[SRInstructions("DecolumnizeInstructions")]
		[EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]
		[HREditPanelHelpItem("OCRDecolumnize_Title", "OCRDecolumnize_Text")]
		public virtual bool Decolumnize
		{
			get { return decolumnize; }
			set
			{
				if (decolumnize != value)
				{
					Boolean old = decolumnize;
					decolumnize = value;

					this.OnPropertyChanged("Decolumnize", old, value);
				}
			}
		}
		#endregion

		#region Optimization

		/// <summary>
		/// Gets or sets the OCR Optimization technique to be used by this process.
		/// </summary>
		[Sortable(5)]
		[SRDisplayName("OptimizationDisplayName")]
		[SRInstructions("OptimizationInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(OcrOptimization) }, false, ShowInstructions = true)]
		[HREditPanelHelpItem("OCROptimization_Title", "OCROptimization_Text")]
		public virtual OcrOptimization OcrOptimization
		{
			get
			{
				return optimization;
			}
			set
			{
				if (optimization != value)
				{
					OcrOptimization old = optimization;
					optimization = value;
					this.OnPropertyChanged("OcrOptimization", old, value);
				}
			}
		}
		#endregion

		#region AutoRotate

		/// <summary>
		/// Gets or sets the whether or not the process should automatically rotate any text found diagonalized.
		/// </summary>
		[Sortable(6)]
		[SRDisplayName("AutoRotateDisplayName")]
		[SRInstructions("AutoRotateInstructions")]
		[EditControl(typeof(EditCheckboxControl), false, ShowInstructions = false)]
		[HREditPanelHelpItem("OCRAutoRotate_Title", "OCRAutoRotate_Text")]
		public virtual bool AutoRotate
		{
			get
			{
				return autoRotate;
			}
			set
			{
				if (autoRotate != value)
				{
					Boolean old = autoRotate;
					autoRotate = value;

					// The change is reported under the name AutoOrientation, the same key used in
					// the session XML and the property bag, not under the property's own name.
					OnPropertyChanged("AutoOrientation", old, value);
				}
			}
		}

		#endregion
		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Extends <see cref="ProcessProxy.OnReadSessionXmlProperties(XmlReader, Version, IServiceProvider)"/>
		/// to read the properties of the process from batch session XML.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="version"></param>
		/// <param name="provider"></param>
		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);
			// The language is restored as display text straight into CurrentLanguage, bypassing
			// Language, so loading raises no change notification for it.
			CurrentLanguage = reader.ReadElementString("Language");
			// Boolean.Parse accepts only "True" or "False" in any letter case, which is what
			// bool.ToString writes.
			Decolumnize = Boolean.Parse(reader.ReadElementString("Decolumnize"));
			OcrOptimization = (OcrOptimization)Enum.Parse(typeof(OcrOptimization), reader.ReadElementString("Optimization"));
			AutoRotate = Boolean.Parse(reader.ReadElementString("AutoOrientation"));
		}

		/// <summary>
		/// Extends <see cref="ProcessProxy.OnWriteSessionXmlProperties(XmlWriter, IServiceProvider)"/>
		/// to write the properties of the process into batch session XML.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="provider"></param>
		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// CurrentLanguage is null until a language is chosen or loaded, and is then written
			// as an empty element.
			writer.WriteElementString("Language", CurrentLanguage ?? string.Empty);
			writer.WriteElementString("Decolumnize", Decolumnize.ToString());
			writer.WriteElementString("Optimization", OcrOptimization.ToString());
			writer.WriteElementString("AutoOrientation", AutoRotate.ToString());
		}
		#endregion

		#region PropertyBag

		/// <summary>
		/// Extends ProcessProxy.GetPropertyNames() to supply the names of interesting properties in the
		/// component model of the proxy.
		/// </summary>
		/// <returns>this.Language, this.Decolumnize, this.OcrOptimization, this.AutoRotate, base.GetPropertyNames()</returns>
		public override List<String> GetPropertyNames()
		{
			List<string> list = base.GetPropertyNames();
			list.Add("Language");
			list.Add("Decolumnize");
			list.Add("OcrOptimization");
			// The AutoRotate property is exposed under the name AutoOrientation; GetProperty and
			// SetProperty use that same key.
			list.Add("AutoOrientation");
			return list;
		}

		/// <summary>
		/// Extends ProcessProxy.GetProperty() to provide properties used by the process in the execution
		/// environment.
		/// </summary>
		/// <param name="propertyName">name of the property to get</param>
		/// <returns>property value</returns>
		/// <exception cref="ArgumentException">propertyName does not exist in the proxy</exception>
		public override object GetProperty(string propertyName)
		{
			switch (propertyName)
			{
				case "Language":
					// Returns the matching combo item, not the language string, or null when
					// nothing matches.
					return Language;
				case "Decolumnize":
					return Decolumnize;
				case "OcrOptimization":
					return this.OcrOptimization;
				case "AutoOrientation":
					return AutoRotate;
				default:
					return base.GetProperty(propertyName);
			}
		}

		/// <summary>
		/// Extends ProcessProxy.SetProperty() to set properties used by the process in the execution
		/// environment.
		/// </summary>
		/// <param name="propertyName">name of the property to set</param>
		/// <param name="value">value of the property</param>
		/// <exception cref="ArgumentException">propertyName does not exist in the proxy</exception>
		public override void SetProperty(string propertyName, object value)
		{
			switch (propertyName)
			{
				case "Language":
					// The cast throws if value is not a Display item, and a null value then fails
					// in the Language setter.
					Language = (Obnevio.Display<object>)value;
					break;
				case "Decolumnize":
					this.Decolumnize = (bool)value;
					break;
				case "OcrOptimization":
					this.OcrOptimization = (OcrOptimization)value;
					break;
				case "AutoOrientation":
					this.AutoRotate = (bool)value;
					break;
			}
			// The base runs for every name, including the ones handled above.
			base.SetProperty(propertyName, value);
		}
		#endregion

		#region ISupportComboBoxValues Members

		private int LanguageComparer(Obnevio.Display<object> first, Obnevio.Display<object> second)
		{
			// Ordinal-style ordering is not used; String.CompareTo compares by the current
			// culture, so the list order can differ between cultures.
			return first.DisplayValue.CompareTo(second.DisplayValue);
		}

		[Browsable(false)]
		ReadOnlyCollection<Obnevio.Display<object>> ISupportComboBoxValues.ComboBoxItems
		{
			get
			{
				// Built on first use and cached, so a change to SupportedLanguages later on will
				// not show up in this list.
				if (comboBoxItems is null)
				{
					List<Obnevio.Display<object>> modifiedList =
						new List<Obnevio.Display<object>>();
					
					foreach (var supportedItem in SupportedLanguages)
					{
						modifiedList.Add(new Obnevio.Display<object>(supportedItem.Key, supportedItem.Value));
					}

					// Sorted by display name so the combo box lists languages alphabetically,
					// whatever order the resources came in.
					modifiedList.Sort(this.LanguageComparer);
					comboBoxItems = new ReadOnlyCollection<Obnevio.Display<object>>(modifiedList);
				}
				return comboBoxItems;
			}
		}

		[Browsable(false)]
		Type ISupportComboBoxValues.ItemType
		{
			// Tells the combo box its item values are the language code strings.
			get { return typeof(String); }
		}
		#endregion
	}
}
