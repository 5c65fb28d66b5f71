/*
 * Holds the settings for a border removal step: which border action to take and how sensitive
 * detection is. It moves them between three forms. Session XML is written and read back in a fixed
 * element order, after the base class's own elements, so the reader must consume exactly the
 * sequence the writer produced. Publishing turns the settings into a four-entry property bag of
 * three action flags plus one numeric sensitivity. The name-based GetPropertyNames, GetProperty
 * and SetProperty let generic callers reach both settings by string and pass unknown names to the
 * base class.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    /// <summary>
    /// Represents a <see cref="ProcessProxy"/> for use with the BorderRemoval Component.
    /// </summary>
    [SRDisplayName(nameof(Resources.BorderRemovalProcessDisplayName))]
    [SRCategory(nameof(Resources.EnhancementsCategory))]
    [SRBitmap(nameof(Resources.BorderRemovalIcon))]
    [SRDescription(nameof(Resources.BorderRemovalProcessDesc))]
    [SRBeforeProcessImage(nameof(Resources.BorderRemovalBeforeImage))]
    [SRAfterProcessImage(nameof(Resources.BorderRemovalAfterImage))]
    [DesignerCategory("preprocess|identification")]
    public class BorderRemovalProcessProxy : ProcessProxy
    {
        #region Variables

        /// <summary>
        /// Decides which of the three action flags is published as 1; the constructor starts it at
        /// CropWhiteBorders.
        /// </summary>
        private BorderSelection borderSelection;
        /// <summary>
        /// Pairs a sensitivity level with a number that only affects the published value when the
        /// level is Specified.
        /// </summary>
        private EnumWithData<BorderSensitivity, int> borderSensitivity;

        #endregion

        public BorderRemovalProcessProxy() : base("BPPageFixClient91.Crop")
        {
            BorderSelection = BorderSelection.CropWhiteBorders;
            // The 4 is carried along even though High ignores it when publishing; it only takes
            // effect if the level is later switched to Specified.
            BorderSensitivity = new EnumWithData<BorderSensitivity, int>(Processes.Proxies.BorderSensitivity.High, 4);
        }

        #region Edit Panel Properties

        /// <summary>
        /// Gets or sets the border selection option used by this process.
        /// </summary>
        [Sortable(3)]
        [SRDisplayName("BorderSelectionDisplayName")]
        [SRInstructions("BorderSelectionInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(BorderSelection) }, false)]
        [HREditPanelHelpItem("BorderRemoval_Title", "BorderRemoval_Text")]
        public BorderSelection BorderSelection
        {
            get { return borderSelection; }
            set
            {
                // Only a changed value is stored, and OnPropertyChanged then receives both the old
                // and the new value.
                if (borderSelection != value)
                {
                    var oldValue = borderSelection;
                    borderSelection = value;
                    OnPropertyChanged(nameof(BorderSelection), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border sensitivity used by this process.
        /// </summary>
        [Sortable(4)]
        [SRDisplayName("BorderSensitivityDisplayName")]
        [SRInstructions("BorderSensitivityInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(BorderSensitivity), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 1, 10 } }, false)]
        [HREditPanelHelpItem("BorderRemovalSensitivity_Title", "BorderRemovalSensitivity_Text")]
        public EnumWithData<BorderSensitivity, int> BorderSensitivity
        {
            get { return borderSensitivity; }
            set
            {
                // Same change-only rule as BorderSelection, using whatever != means for
                // EnumWithData.
                if (borderSensitivity != value)
                {
                    var oldValue = borderSensitivity;
                    borderSensitivity = value;
                    OnPropertyChanged(nameof(BorderSensitivity), oldValue, value);
                }
            }
        }

        #endregion

        // OnReadSessionXmlProperties is be called by ReadSessionXml 
        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read the base class...
            base.OnReadSessionXmlProperties(reader, version, provider);

            // The enum is stored by name, so Enum.Parse throws on text that is not a
            // BorderSelection member; it is read first because the writer emits it before the
            // BorderSensitivity element.
            this.BorderSelection = (BorderSelection)Enum.Parse(typeof(BorderSelection), reader.ReadElementString(nameof(BorderSelection)));

            // Enters the wrapper element, inside which Sensitivity must come before Size as
            // written; int.Parse throws if Size is not a whole number.
            reader.ReadStartElement(nameof(BorderSensitivity));
            var sensitivity = (BorderSensitivity)Enum.Parse(typeof(BorderSensitivity), reader.ReadElementString("Sensitivity"));
            var size = int.Parse(reader.ReadElementString("Size"));
            this.BorderSensitivity = new EnumWithData<BorderSensitivity, int>(sensitivity, size);

            // Consumes the closing BorderSensitivity tag so a subclass reading after base, such as
            // the paged proxy reading PageRange, starts at the next element.
            reader.ReadEndElement();
        }

        // OnWriteSessionXmlProperties is called by WriteSessionXml
        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Call the base...
            base.OnWriteSessionXmlProperties(writer, provider);

            // Write the properties...
            writer.WriteElementString(nameof(BorderSelection), this.BorderSelection.ToString());

            // Mirrors the read side: EnumValue is written by name under Sensitivity and EnumData
            // as a number under Size, inside one wrapper.
            writer.WriteStartElement(nameof(BorderSensitivity));
            writer.WriteElementString("Sensitivity", this.BorderSensitivity.EnumValue.ToString());
            writer.WriteElementString("Size", this.BorderSensitivity.EnumData.ToString());
            writer.WriteEndElement();
        }

        // OnPublishProperties is called when we publish the process to XML
        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Write the PropertyBag element and the base element....
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 4);

            // Write the action
            switch (BorderSelection)
            {
                // In each of these cases exactly one flag is 1 and the other two are written as 0,
                // so the bag carries all three names; with BORDERSENSITIVITY they make up the four
                // entries announced when the bag is opened.
                case BorderSelection.CropWhiteBorders:
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPWHITE", 1);
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPBLACK", 0);
                    BPPropertyBagHelper.WritePropertyElement(writer, "INVERTBLACK", 0);
                    break;
                case BorderSelection.CropBlackBorders:
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPBLACK", 1);
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPWHITE", 0);
                    BPPropertyBagHelper.WritePropertyElement(writer, "INVERTBLACK", 0);
                    break;
                case BorderSelection.FillBlackBorders:
                    BPPropertyBagHelper.WritePropertyElement(writer, "INVERTBLACK", 1);
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPWHITE", 0);
                    BPPropertyBagHelper.WritePropertyElement(writer, "CROPBLACK", 0);
                    break;
            }

            // The published number runs opposite to the level's name: Low becomes 8, Medium 6 and
            // High 0.
            int borderSensitivityValue;
            var borderSensitivity = this.BorderSensitivity;
            switch (borderSensitivity.EnumValue)
            {
                case Processes.Proxies.BorderSensitivity.Low:
                    borderSensitivityValue = 8;
                    break;
                case Processes.Proxies.BorderSensitivity.Medium:
                    borderSensitivityValue = 6;
                    break;
                case Processes.Proxies.BorderSensitivity.High:
                    borderSensitivityValue = 0;
                    break;
                case Processes.Proxies.BorderSensitivity.Specified:
                    // Specified inverts the user's number. For example, Size 4 publishes 6, and
                    // the edit control's range of 1 to 10 yields 9 down to 0, so Specified 10
                    // publishes the same value as High.
                    borderSensitivityValue = 10 - borderSensitivity.EnumData;
                    break;
                default:
                    borderSensitivityValue = -1;
                    break;
            }

            BPPropertyBagHelper.WritePropertyElement(writer, "BORDERSENSITIVITY", borderSensitivityValue);

            // Close the PropertyBag element
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        /// <summary>
        /// Retrieves a list of all available property names.
        /// </summary>
        /// <returns>The list of all available property names.</returns>
        public override System.Collections.Generic.List<string> GetPropertyNames()
        {
            // Appends to the list the base returns, so base names come first and a subclass can
            // add its own after these two.
            var names = base.GetPropertyNames();
            names.Add(nameof(BorderSelection));
            names.Add(nameof(BorderSensitivity));
            return names;
        }

        /// <summary>
        /// Gets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to retrieve.</param>
        /// <returns>The specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            // Keys come from nameof, so renaming a property changes the string callers must pass;
            // values are returned boxed as object.
            switch (propertyName)
            {
                case nameof(BorderSelection):
                    return BorderSelection;
                case nameof(BorderSensitivity):
                    return BorderSensitivity;
                default:
                    return base.GetProperty(propertyName);
            }
        }

        /// <summary>
        /// Sets the property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the property to set.</param>
        /// <param name="value">The value of the property to set.</param>
        public override void SetProperty(string propertyName, object value)
        {
            // A value of the wrong type makes the cast throw before anything is stored.
            switch (propertyName)
            {
                case nameof(BorderSelection):
                    BorderSelection = (BorderSelection)value;
                    break;
                case nameof(BorderSensitivity):
                    BorderSensitivity = (EnumWithData<BorderSensitivity, int>)value;
                    break;
                default:
                    break;
            }
            // The base is called for every name, including the two handled above, so any
            // base-level handling still runs after the local assignment.
            base.SetProperty(propertyName, value);
        }
    }
}
