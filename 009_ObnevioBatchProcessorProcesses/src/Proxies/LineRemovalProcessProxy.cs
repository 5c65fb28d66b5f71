using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Processes;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
	/// <summary>
	/// Defines the process proxy that adapts the <c>Erase Lines</c> process to the component model.
	/// </summary>
	[SRDisplayName("LineRemovalProcessDisplayName")] //defines the name to be diplayed in the ProcessTree control and message boxes.  This property will be stored in the assembly's resource file.
	[SRCategory("EnhancementsCategory")] //defines the category in the ProcessTree control.  This property will be stored in the assembly's resource file.
	[SRBitmap("LineRemovalIcon")] //defines the icon to be displayed in the ProcessTree control.  This property will be stored in the assembly's resource file.
	[SRDescription("LineRemovalProcessDesc")] //description of the process
	[SRBeforeProcessImage("LineRemovalBeforeImage")] // defines the "before" image in the DescriptionControl
	[SRAfterProcessImage("LineRemovalAfterImage")] // defines the "after" image in the DescriptionControl
	[DesignerCategory("preprocess|identification")]
	public class LineRemovalProcessProxy : ProcessProxy
	{
		/// <summary>
		/// Each EnumWithData field pairs a preset choice with its value in thousandths of an inch;
		/// the setters below keep the two in step for the named presets.
		/// </summary>
		private LineOrientation lineOrientation;
		private EnumWithData<LineSize, int> lineSize;
		private EnumWithData<LineThickness, int> lineThickness;
		private EnumWithData<LineGap, int> lineGap;
		private EnumWithData<LineCleanup, int> lineCleanup;
		private EnumWithData<CharacterReconstruction, int> characterReconstruction;

		/// <summary>
		/// Constructs the LineRemovalProcessProxy object.
		/// </summary>
		public LineRemovalProcessProxy()
			: base("BPPageFixClient91.LineRemoval")
		{
			//Initialize the default values
			LineOrientation = LineOrientation.Horizontal;
			// Defaults match the setter tables: Medium = 150, Medium = 20, Small = 1, Medium = 2;
			// None is given 20 here, but assigning through the setter replaces it with 0 for None.
			LineSize = new EnumWithData<LineSize, int>(Proxies.LineSize.Medium, 150);
			LineThickness = new EnumWithData<LineThickness, int>(Proxies.LineThickness.Medium, 20);
			LineGap = new EnumWithData<LineGap, int>(Proxies.LineGap.Small, 1);
			LineCleanup = new EnumWithData<LineCleanup, int>(Proxies.LineCleanup.Medium, 2);
			// Because the CharacterReconstruction setter maps None to 0, the 20 passed here is
			// overwritten before construction ends.
			CharacterReconstruction = new EnumWithData<CharacterReconstruction, int>(Proxies.CharacterReconstruction.None, 20);
		}

		/// <summary>
		/// Gets or sets the orientation of the lines to be removed.  Use <see cref="LineOrientation.Horizontal"/>
		/// if you want to remove horizontal lines.  If you want to remove vertical lines, use <see cref="LineOrientation.Vertical"/>.
		/// </summary>
		[Sortable(3)]
		[SRDisplayName("LineOrientationDisplayName")]
		[SRInstructions("LineOrientationInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineOrientation) }, false)]
		[HREditPanelHelpItem("LineOrientation_Title", "LineOrientation_Text")]
		public LineOrientation LineOrientation
		{
			get
			{
				return lineOrientation;
			}
			set
			{
				if (lineOrientation != value)
				{
					LineOrientation oldValue = lineOrientation;
					lineOrientation = value;
					this.OnPropertyChanged("LineOrientation", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the size, in thousandths of an inch, of the lines to be removed.
		/// <see cref="Proxies.LineSize.Short"/> = 75,
		/// <see cref="Proxies.LineSize.Medium"/> = 150, and
		/// <see cref="Proxies.LineSize.Long"/> = 300.
		/// Any other choice keeps the value given in the EnumData.
		/// </summary>
		[Sortable(4)]
		[SRDisplayName("LineSizeDisplayName")]
		[SRInstructions("LineSizeInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineSize), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelpItem("LineSize_Title", "LineSize_Text")]
		public EnumWithData<LineSize, int> LineSize
		{
			get
			{
				return lineSize;
			}
			set
			{
				// Equality is by reference, so assigning the same instance again raises no change
				// notification even if its EnumValue or EnumData were mutated in place.
				if (!ReferenceEquals(lineSize, value))
				{
					EnumWithData<LineSize, int> oldValue = lineSize;
					// The stored object is the caller's instance, and the switch below writes into
					// it, so the caller sees its EnumData change too.
					lineSize = value;
					// Only the named presets are overwritten; any other choice keeps the number
					// the caller supplied, which is how a custom size survives. For example Long
					// always becomes 300, whatever number came with it.
					switch (value.EnumValue)
					{
						case Proxies.LineSize.Short:
							lineSize.EnumData = 75;
							break;
						case Proxies.LineSize.Medium:
							lineSize.EnumData = 150;
							break;
						case Proxies.LineSize.Long:
							lineSize.EnumData = 300;
							break;
					}

					// Fires after EnumData is normalised, so listeners see the preset value rather
					// than the one passed in.
					this.OnPropertyChanged("LineSize", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the thickness, in thousandths of an inch, of the lines that you want the process
		/// to remove.  Thin = 10, Medium = 20 and Thick = 40.  Any other choice keeps the
		/// thickness given in the EnumData.
		/// </summary>
		[Sortable(5)]
		[SRDisplayName("LineThicknessDisplayName")]
		[SRInstructions("LineThicknessInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineThickness), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelpItem("LineThickness_Title", "LineThickness_Text")]
		public EnumWithData<LineThickness, int> LineThickness
		{
			get
			{
				return lineThickness;
			}
			set
			{
				// Same reference rule as LineSize: only a new instance triggers normalisation and
				// notification.
				if (!ReferenceEquals(lineThickness, value))
				{
					EnumWithData<LineThickness, int> oldValue = lineThickness;
					lineThickness = value;
					// Thin = 10, Medium = 20, Thick = 40; any other choice keeps the caller's
					// thickness.
					switch (value.EnumValue)
					{
						case Proxies.LineThickness.Thin:
							lineThickness.EnumData = 10;
							break;
						case Proxies.LineThickness.Medium:
							lineThickness.EnumData = 20;
							break;
						case Proxies.LineThickness.Thick:
							lineThickness.EnumData = 40;
							break;
					}

					this.OnPropertyChanged("LineThickness", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the thickness, in thousandths of an inch, of a gap in a line that can be bridged.
		/// If you want to be able to bridge character breakage, use <see cref="LineGap.Small"/>,
		/// <see cref="LineGap.Medium"/>, or <see cref="LineGap.Large"/>.
		/// <see cref="LineGap.Small"/> == 1,
		/// <see cref="LineGap.Medium"/> == 2, and
		/// <see cref="LineGap.Large"/> == 4.
		/// </summary>
		[Sortable(6)]
		[SRDisplayName("LineGapDisplayName")]
		[SRInstructions("LineGapInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineGap), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelpItem("LineGap_Title", "LineGap_Text")]
		public EnumWithData<LineGap, int> LineGap
		{
			get
			{
				return lineGap;
			}
			set
			{
				// Same reference rule as LineSize: only a new instance triggers normalisation and
				// notification.
				if (!ReferenceEquals(lineGap, value))
				{
					EnumWithData<LineGap, int> oldValue = lineGap;
					lineGap = value;
					// None, Small, Medium and Large map to 0, 1, 2 and 4; any other choice keeps
					// the caller's gap.
					switch (lineGap.EnumValue)
					{
						case Proxies.LineGap.None:
							lineGap.EnumData = 0;
							break;
						case Proxies.LineGap.Small:
							lineGap.EnumData = 1;
							break;
						case Proxies.LineGap.Medium:
							lineGap.EnumData = 2;
							break;
						case Proxies.LineGap.Large:
							lineGap.EnumData = 4;
							break;
					}
					this.OnPropertyChanged("LineGap", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the gradient, in thousandths of an inch, of how much of a line can be sawtoothed and
		/// still be removed or how large of an isolated fragment that can be removed.  If you want to remove 
		/// lines that have some character breakage or is sawtoothed (due to some pixels being 
		/// removed during cleanup of a bitmap processed by the scanner), use <see cref="LineCleanup.Small"/>, 
		/// <see cref="LineCleanup.Medium"/>, or <see cref="LineCleanup.Large"/>
		/// <see cref="LineCleanup.Small"/> = 1,
		/// <see cref="LineCleanup.Medium"/> = 2, and
		/// <see cref="LineCleanup.Large"/> = 4.
		/// </summary>
		[Sortable(7)]
		[SRDisplayName("LineCleanupDisplayName")]
		[SRInstructions("LineCleanupInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(LineCleanup), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelpItem("LineNoise_Title", "LineNoise_Text")]
		public EnumWithData<LineCleanup, int> LineCleanup
		{
			get
			{
				return lineCleanup;
			}
			set
			{
				// Same reference rule as LineSize: only a new instance triggers normalisation and
				// notification.
				if (!ReferenceEquals(lineCleanup, value))
				{
					EnumWithData<LineCleanup, int> oldValue = lineCleanup;
					lineCleanup = value;
					// None, Small, Medium and Large map to 0, 1, 2 and 4; any other choice keeps
					// the caller's value.
					switch (value.EnumValue)
					{
						case Proxies.LineCleanup.None:
							lineCleanup.EnumData = 0;
							break;
						case Proxies.LineCleanup.Small:
							lineCleanup.EnumData = 1;
							break;
						case Proxies.LineCleanup.Medium:
							lineCleanup.EnumData = 2;
							break;
						case Proxies.LineCleanup.Large:
							lineCleanup.EnumData = 4;
							break;
					}

					this.OnPropertyChanged("LineCleanup", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the length, in thousandths of an inch, of the gap that can be bridged in order to reconstruct
		/// a character.
		/// <see cref="Proxies.CharacterReconstruction.Small"/> = 10,
		/// <see cref="Proxies.CharacterReconstruction.Medium"/> = 20, and
		/// <see cref="Proxies.CharacterReconstruction.Large"/> = 30.
		/// </summary>
		[Sortable(8)]
		[SRDisplayName("CharacterReconstructionDisplayName")]
		[SRInstructions("CharacterReconstructionInstructions")]
		[EditControl(typeof(EditRadioEnumControl), new object[] { typeof(CharacterReconstruction), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI" }, false)]
		[HREditPanelHelpItem("LineReconstruction_Title", "LineReconstruction_Text")]
		public EnumWithData<Proxies.CharacterReconstruction, int> CharacterReconstruction
		{
			get
			{
				return characterReconstruction;
			}
			set
			{
				// Same reference rule as LineSize: only a new instance triggers normalisation and
				// notification.
				if (!ReferenceEquals(characterReconstruction, value))
				{
					EnumWithData<Proxies.CharacterReconstruction, int> oldValue = characterReconstruction;
					characterReconstruction = value;
					// None, Small, Medium and Large map to 0, 10, 20 and 30; any other choice
					// keeps the caller's length.
					switch (value.EnumValue)
					{
						case Proxies.CharacterReconstruction.None:
							characterReconstruction.EnumData = 0;
							break;
						case Proxies.CharacterReconstruction.Small:
							characterReconstruction.EnumData = 10;
							break;
						case Proxies.CharacterReconstruction.Medium:
							characterReconstruction.EnumData = 20;
							break;
						case Proxies.CharacterReconstruction.Large:
							characterReconstruction.EnumData = 30;
							break;
					}

					this.OnPropertyChanged("CharacterReconstruction", oldValue, value);
				}
			}
		}

		#region Session

		/// <summary>
		/// Extends <see cref="ProcessProxy.OnReadSessionXmlProperties(XmlReader, Version, IServiceProvider)"/>
		/// to read the properties of the process from batch session XML.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="version"></param>
		/// <param name="provider"></param>
		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			// Elements are read strictly in the order the writer emits them, so the base part must
			// come first and any reordering on either side breaks loading of saved sessions.
			base.OnReadSessionXmlProperties(reader, version, provider);
			// Enum.Parse throws on a name the enum does not define, so a session naming an unknown
			// choice fails to load.
			this.LineOrientation = (LineOrientation)Enum.Parse(typeof(LineOrientation), reader.ReadElementString("LineOrientation"));

			reader.ReadStartElement("LineSize");
			LineSize lineSizeResult = (LineSize)Enum.Parse(typeof(LineSize), reader.ReadElementString("Size"));
			// int.Parse uses the current culture and throws on an empty or non-numeric value; the
			// writer's ToString produces digits the same culture reads back.
			int lineSizeValue = int.Parse(reader.ReadElementString("SpecifiedValue"));
			// Going through the property setter means a saved preset value is replaced by the
			// table value, so only custom choices keep the number stored in SpecifiedValue.
			this.LineSize = new EnumWithData<LineSize, int>(lineSizeResult, lineSizeValue);
			reader.ReadEndElement();

			reader.ReadStartElement("LineThickness");
			LineThickness lineThicknessResult = (LineThickness)Enum.Parse(typeof(LineThickness), reader.ReadElementString("Thickness"));
			// The variable is reused for every group; it holds whichever group's number is being
			// read, not only the size.
			lineSizeValue = int.Parse(reader.ReadElementString("SpecifiedValue"));
			this.LineThickness = new EnumWithData<LineThickness, int>(lineThicknessResult, lineSizeValue);
			reader.ReadEndElement();

			reader.ReadStartElement("LineGap");
			LineGap lineGapResult = (LineGap)Enum.Parse(typeof(LineGap), reader.ReadElementString("Gap"));
			lineSizeValue = int.Parse(reader.ReadElementString("SpecifiedValue"));
			this.LineGap = new EnumWithData<LineGap, int>(lineGapResult, lineSizeValue);
			reader.ReadEndElement();

			reader.ReadStartElement("LineCleanup");
			LineCleanup lineCleanupResult = (LineCleanup)Enum.Parse(typeof(LineCleanup), reader.ReadElementString("Cleanup"));
			lineSizeValue = int.Parse(reader.ReadElementString("SpecifiedValue"));
			this.LineCleanup = new EnumWithData<LineCleanup, int>(lineCleanupResult, lineSizeValue);
			reader.ReadEndElement();

			reader.ReadStartElement("CharacterReconstruction");
			Proxies.CharacterReconstruction characterReconstructionResult = (Proxies.CharacterReconstruction)Enum.Parse(typeof(Proxies.CharacterReconstruction), reader.ReadElementString("Reconstruction"));
			lineSizeValue = int.Parse(reader.ReadElementString("SpecifiedValue"));
			this.CharacterReconstruction = new EnumWithData<Proxies.CharacterReconstruction, int>(characterReconstructionResult, lineSizeValue);
			reader.ReadEndElement();
		}

		/// <summary>
		/// Extends <see cref="ProcessProxy.OnWriteSessionXmlProperties(XmlWriter, IServiceProvider)"/>
		/// to write the properties of the process into batch session XML.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="provider"></param>
		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			// Must mirror the reader exactly: same element names, same nesting, same order.
			base.OnWriteSessionXmlProperties(writer, provider);
			writer.WriteElementString("LineOrientation", this.LineOrientation.ToString());

			writer.WriteStartElement("LineSize");
			writer.WriteElementString("Size", this.LineSize.EnumValue.ToString());
			// EnumData is saved even for presets so that custom choices round-trip; on load the
			// setter re-derives preset values anyway.
			writer.WriteElementString("SpecifiedValue", this.LineSize.EnumData.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("LineThickness");
			writer.WriteElementString("Thickness", this.LineThickness.EnumValue.ToString());
			writer.WriteElementString("SpecifiedValue", this.LineThickness.EnumData.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("LineGap");
			writer.WriteElementString("Gap", this.LineGap.EnumValue.ToString());
			writer.WriteElementString("SpecifiedValue", this.LineGap.EnumData.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("LineCleanup");
			writer.WriteElementString("Cleanup", this.LineCleanup.EnumValue.ToString());
			writer.WriteElementString("SpecifiedValue", this.LineCleanup.EnumData.ToString());
			writer.WriteEndElement();

			writer.WriteStartElement("CharacterReconstruction");
			writer.WriteElementString("Reconstruction", this.CharacterReconstruction.EnumValue.ToString());
			writer.WriteElementString("SpecifiedValue", this.CharacterReconstruction.EnumData.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Overrides OnPublishProperties to publish the process properties in batch session XML format.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="provider"></param>
		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			// The count passed here must equal the number of property elements written before the
			// end element; adding or removing one means changing it.
			BPPropertyBagHelper.WritePropertyBagStartElement(writer, 6);
			// The engine receives the orientation by enum name and every other setting as its
			// number in thousandths of an inch, not the preset choice.
			BPPropertyBagHelper.WritePropertyElement(writer, "ORIENTATION", this.LineOrientation.ToString());
			BPPropertyBagHelper.WritePropertyElement(writer, "MINLENGTH", this.LineSize.EnumData);
			BPPropertyBagHelper.WritePropertyElement(writer, "MAXTHICKNESS", this.LineThickness.EnumData);
			BPPropertyBagHelper.WritePropertyElement(writer, "MAXGAP", this.LineGap.EnumData);
			BPPropertyBagHelper.WritePropertyElement(writer, "CLEANUP", this.LineCleanup.EnumData);
			BPPropertyBagHelper.WritePropertyElement(writer, "RECONSTRUCTION", this.CharacterReconstruction.EnumData);
			BPPropertyBagHelper.WritePropertyBagEndElement(writer);
		}


		#endregion

		#region PropertyBag

		/// <summary>
		/// Extends ProcessProxy.GetPropertyNames() to supply the names of interesting properties in the
		/// component model of the proxy.
		/// </summary>
		/// <returns>this.LineOrientation, this.LineSize, this.LineThickness, this.LineGap, this.LineCleanup, this.CharacterReconstruction, base.GetPropertyNames()</returns>
		public override List<string> GetPropertyNames()
		{
			// Names are appended after the base ones and must match the cases handled in
			// GetProperty and SetProperty.
			List<string> list = base.GetPropertyNames();
			list.Add("LineOrientation");
			list.Add("LineSize");
			list.Add("LineThickness");
			list.Add("LineGap");
			list.Add("LineCleanup");
			list.Add("CharacterReconstruction");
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
				case "LineOrientation":
					return this.LineOrientation;
				case "LineSize":
					return this.LineSize;
				case "LineThickness":
					return this.LineThickness;
				case "LineGap":
					return this.LineGap;
				case "LineCleanup":
					return this.LineCleanup;
				case "CharacterReconstruction":
					return this.CharacterReconstruction;
				default:
					// Names not handled here fall through to the base, which is where an unknown
					// name is rejected.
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
			// The cast throws InvalidCastException if value is not of the property's exact type; a
			// null value gets past the EnumWithData casts but then fails in the setter when it
			// reads EnumValue.
			switch (propertyName)
			{
				case "LineOrientation":
					this.LineOrientation = (LineOrientation)value;
					break;
				case "LineSize":
					this.LineSize = (EnumWithData<LineSize, int>)value;
					break;
				case "LineThickness":
					this.LineThickness = (EnumWithData<LineThickness, int>)value;
					break;
				case "LineGap":
					this.LineGap = (EnumWithData<LineGap, int>)value;
					break;
				case "LineCleanup":
					this.LineCleanup = (EnumWithData<LineCleanup, int>)value;
					break;
				case "CharacterReconstruction":
					this.CharacterReconstruction = (EnumWithData<Proxies.CharacterReconstruction, int>)value;
					break;
			}
			// Called for every name, including ones already handled above, so the base also sees
			// each assignment.
			base.SetProperty(propertyName, value);
		}
		#endregion
	}

	/// <summary>
	/// Represents the line removal process proxy restricted to a page range.
	/// </summary>
	[SRDisplayName("LineRemovalProcessDisplayName")]
	[SRCategory("EnhancementsCategory")]
	[SRBitmap("LineRemovalIcon")]
	[DesignerCategory("process")]
	public class LineRemovalPagedProcessProxy : LineRemovalProcessProxy, Obnevio.BatchProcessor.ComponentModel.IPageRange
	{
		/// <summary>
		/// Kept as the raw text entered; it is stored without being parsed or checked.
		/// </summary>
		private string pageRange;

		/// <summary>
		/// Gets or sets the pagerange, e.g. "3-8, 10, 14-22"
		/// </summary>
		[Sortable(2)]
		[SRDisplayName("PageRangeDisplayName")]
		[SRInstructions("PageRangeInstructions")]
		[EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
		[HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
		public string PageRange
		{
			get { return pageRange; }
			set
			{
				// String comparison is by value, so re-entering the same text raises no change
				// notification.
				if (pageRange != value)
				{
					string old = pageRange;
					pageRange = value;

					this.OnPropertyChanged("PageRange", old, value);
				}
			}
		}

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
			// Reads after all base settings because the writer appends PageRange after them.
			base.OnReadSessionXmlProperties(reader, version, provider);
			PageRange = reader.ReadElementString("PageRange");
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
			// The base settings are written first, matching the read order above.
			writer.WriteElementString("PageRange", this.PageRange);
		}
		#endregion

		#region PropertyBag

		/// <summary>
		/// Extends the base property names with the page range.
		/// </summary>
		/// <returns>list of interesting properties</returns>
		public override List<String> GetPropertyNames()
		{
			List<string> list = base.GetPropertyNames();
			list.Add("PageRange");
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
			if (propertyName == "PageRange")
				return PageRange;
			return base.GetProperty(propertyName);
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
			// The cast throws on a non-string value; null passes through as an empty range.
			if (propertyName == "PageRange")
				PageRange = (string)value;
			// The base runs for PageRange too, as with the other names.
			base.SetProperty(propertyName, value);
		}
		#endregion
	}
}
