/*
 * Configures a resize step run by the "BPPageFixClient91.Resize" component. The ImageSize setting
 * holds an ImageSizing mode plus a three-slot array: slot 0 is a Size for manual dimensions, slot
 * 1 an int percentage and slot 2 an int DPI. All three slots are stored in session XML whatever
 * the mode, but publishing reads only the slot the mode selects. Until ImageSize is assigned or
 * read, it stays null. The getter then builds a Manual default from the sample image's size (or
 * 800x600), with 100 percent and 300 DPI. A paged subclass adds PageRange and uses that range's
 * first page to choose its default sample image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("ResizeProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("ResizeIcon")]
    [SRDescription("ResizeProcessDesc")]
    [SRBeforeProcessImage("ResizeBeforeImage")]
    [SRAfterProcessImage("ResizeAfterImage")]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    public class ResizeProcessProxy : ProcessProxy
    {
        /// <summary>
        /// Null until first read or assignment; the ImageSize getter fills it with the computed
        /// default.
        /// </summary>
        private EnumWithData<ImageSizing, object[]> imageSize;
        private ResizeQuality quality;

        public ResizeProcessProxy()
            : base("BPPageFixClient91.Resize")
        {
            // Assigned through the property, so OnPropertyChanged runs if Medium differs from the
            // field's initial default value.
            Quality = ResizeQuality.Medium;
        }

        [Sortable(3)]
        [SRDisplayName("ImageSizeDisplayName")]
        [EditControl("Obnevio.BatchProcessor.UI.ImageSizingEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("ResizeImageSize_Title", "ResizeImageSize_Text")]
        public EnumWithData<ImageSizing, object[]> ImageSize
        {
            get
            {
                // Lazy default. Example: a 1024x768 sample image yields Manual with { 1024x768,
                // 100, 300 }.
                if (imageSize == null)
                {
                    imageSize = CalculateDefaultImageSize();
                }
                return imageSize;
            }

            set
            {
                // Compares against the getter rather than the field. Setting ImageSize while the
                // field is still null first computes and stores the default, so oldValue is that
                // default rather than null.
                if (ImageSize != value)
                {
                    EnumWithData<ImageSizing, object[]> oldValue = imageSize;
                    imageSize = value;
                    OnPropertyChanged("ImageSize", oldValue, value);
                }
            }
        }
        protected virtual EnumWithData<ImageSizing, object[]> CalculateDefaultImageSize()
        {
            Size size = SampleImageSize;

            // Percentage and DPI are boxed ints, which is what the (int) unboxing casts in
            // OnPublishProperties expect.
            return new EnumWithData<ImageSizing, object[]>(ImageSizing.Manual, new object[] { size, 100, 300 });
        }

        protected virtual Size SampleImageSize
        {
            get
            {
                SampleImage sampleImage = DefaultSampleImage;
                // Size.Empty is 0x0, so an image reporting no dimensions is treated the same as
                // having no sample image.
                if (sampleImage != null && sampleImage.Size != Size.Empty)
                {
                    return sampleImage.Size;
                }

                //fallback to a default of 800x600
                return new Size(800, 600);
            }
        }

        [Sortable(4)]
        [SRDisplayName("QualityDisplayName")]
        [SRInstructions("QualityInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(ResizeQuality) }, false, ShowInstructions = true)]
        [HREditPanelHelpItem("ResizeQuality_Title", "ResizeQuality_Text")]
        public ResizeQuality Quality
        {
            get { return quality; }
            set
            {
                if (quality != value)
                {
                    ResizeQuality oldValue = quality;
                    quality = value;
                    OnPropertyChanged("Quality", oldValue, value);
                }
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Children are read in the writer's order: Sizing, ManualWidth, ManualHeight,
            // Percentage, DPI. A missing or reordered element makes ReadElementString throw.
            reader.ReadStartElement("ImageSize");
            ImageSizing sizing = (ImageSizing)Enum.Parse(typeof(ImageSizing), reader.ReadElementString("Sizing"));
            // Despite the local names, the ManualWidth value becomes Size.Width and the
            // ManualHeight value becomes Size.Height in the Size built below, so dimensions
            // round-trip unchanged.
            int height = int.Parse(reader.ReadElementString("ManualWidth"));
            int width = int.Parse(reader.ReadElementString("ManualHeight"));
            int percentage = int.Parse(reader.ReadElementString("Percentage"));
            int dpi = int.Parse(reader.ReadElementString("DPI"));
            ImageSize = new EnumWithData<ImageSizing, object[]>(sizing, new object[] { new Size(height, width), percentage, dpi });
            reader.ReadEndElement();

            // Quality is read after the ImageSize end element, in the same position
            // OnWriteSessionXmlProperties writes it.
            Quality = (ResizeQuality)Enum.Parse(typeof(ResizeQuality), reader.ReadElementString("Quality"));
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            writer.WriteStartElement("ImageSize");
            // The mode is written with ToString and read back with Enum.Parse, so it is stored by
            // member name.
            writer.WriteElementString("Sizing", ImageSize.EnumValue.ToString());
            // The casts assume slot 0 holds a Size, and slots 1 and 2 must be non-null for
            // ToString; a differently shaped array set through SetProperty fails here.
            writer.WriteElementString("ManualWidth", ((Size)ImageSize.EnumData[0]).Width.ToString());
            writer.WriteElementString("ManualHeight", ((Size)ImageSize.EnumData[0]).Height.ToString());
            writer.WriteElementString("Percentage", ImageSize.EnumData[1].ToString());
            writer.WriteElementString("DPI", ImageSize.EnumData[2].ToString());
            writer.WriteEndElement();

            writer.WriteElementString("Quality", Quality.ToString());
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // write CIS properties
            BPPropertyBagHelper.WritePropertyBagStartElement(writer, 6);

            //convert object[] data
            EnumWithData<ImageSizing, object[]> size = ImageSize;
            // Unused dimensions are published as -1, percentage as 100, and mode 0 means Manual.
            // Example: Percentage with slot 1 = 50 gives MODE 1, PERCENT 50, DPI -1, WIDTH -1,
            // HEIGHT -1.
            int mode = 0;
            int width = -1;
            int height = -1;
            int dpi = -1;
            int percentage = 100;
            // Any ImageSizing value outside the three cases keeps the defaults above, so it
            // publishes like Manual with width and height of -1.
            switch (size.EnumValue)
            {
                case ImageSizing.Manual:
                    width = ((Size)size.EnumData[0]).Width;
                    height = ((Size)size.EnumData[0]).Height;
                    break;
                case ImageSizing.Percentage:
                    mode = 1;
                    // Unboxing with (int) needs a boxed int exactly; any other boxed numeric type
                    // throws InvalidCastException.
                    percentage = (int)size.EnumData[1];
                    break;
                case ImageSizing.DPI:
                    mode = 2;
                    dpi = (int)size.EnumData[2];
                    break;
            }

            // Low, Medium and High map to 1, 2 and 3. Any other Quality value is published as -1.
            int resizeQuality = -1;
            switch (Quality)
            {
                case ResizeQuality.Low:
                    resizeQuality = 1;
                    break;
                case ResizeQuality.Medium:
                    resizeQuality = 2;
                    break;
                case ResizeQuality.High:
                    resizeQuality = 3;
                    break;
            }

            // Six properties are written, matching the count passed to
            // WritePropertyBagStartElement.
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_MODE", mode);
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_PERCENT", percentage);
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_DPI", dpi);
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_WIDTH", width);
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_HEIGHT", height);
            BPPropertyBagHelper.WritePropertyElement(writer, "RESIZE_QUALITY", resizeQuality);
            BPPropertyBagHelper.WritePropertyBagEndElement(writer);
        }

        public override List<string> GetPropertyNames()
        {
            List<string> list = base.GetPropertyNames();
            list.Add("ImageSize");
            list.Add("Quality");
            return list;
        }

        public override object GetProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "ImageSize":
                    return ImageSize;
                case "Quality":
                    return Quality;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "ImageSize":
                    // After the matching case runs, the call still falls through to the base
                    // SetProperty.
                    ImageSize = (EnumWithData<ImageSizing, object[]>)value;
                    break;
                case "Quality":
                    Quality = (ResizeQuality)value;
                    break;
            }
            base.SetProperty(propertyName, value);
        }
    }

    [SRDisplayName("ResizeProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("ResizeIcon")]
    [System.ComponentModel.DesignerCategory("process")]
    public class ResizePagedProcessProxy : ResizeProcessProxy, IPageRange
    {
        private string pageRange;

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
                if (pageRange != value)
                {
                    string oldValue = pageRange;
                    pageRange = value;
                    OnPropertyChanged("PageRange", oldValue, value);
                }
            }
        }

        protected override SampleImage GetDefaultSampleImage(SampleImages images)
        {
            // Without a sample image collection there is nothing to index, so the choice is left
            // to the base class.
            if (images == null)
                return base.GetDefaultSampleImage(images);
            
            // The first page of the range is reduced by one to index the images. Example: if the
            // first page is 3, images[2] is used, and an index outside 0..Count-1 falls back to
            // the base choice.
            int sampleImageIndex = DesignUtils.FindFirstPageOfRange(this.pageRange) - 1;
            if (sampleImageIndex >= 0 && sampleImageIndex < images.Count)
                return images[sampleImageIndex];
            else
                return base.GetDefaultSampleImage(images);
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Read after all base elements, including Quality, matching the writer's order.
            PageRange = reader.ReadElementString("PageRange");
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            writer.WriteElementString("PageRange", PageRange);
        }

        public override List<string> GetPropertyNames()
        {
            List<string> list = base.GetPropertyNames();
            list.Add("PageRange");
            return list;
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == "PageRange")
            {
                return PageRange;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "PageRange")
            {
                // The cast accepts a string or null; the base SetProperty still runs afterwards.
                PageRange = (string)value;
            }
            base.SetProperty(propertyName, value);
        }
    }
}
