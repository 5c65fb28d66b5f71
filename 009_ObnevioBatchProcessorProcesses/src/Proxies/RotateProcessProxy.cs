/*
 * Configures a rotation step whose Rotation setting also picks the component that runs it.
 * Automatic switches ProgId to "BPAutoRotateClient.BPProcessEx", and every other value keeps
 * "BPPageFixClient91.Rotate". Publishing writes a single RotationAngle: 0 for Automatic, otherwise
 * the enum's integer value. Session XML stores Rotation by name after the base elements. A paged
 * subclass adds a PageRange string, serialised after those and exposed through the name-based
 * property accessors.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
    [SRDisplayName("RotateProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("RotateIcon")]
    [SRDescription("RotateProcessDesc")]
    [SRBeforeProcessImage("RotateBeforeImage")]
    [SRAfterProcessImage("RotateAfterImage")]
    [Sortable(100)]
    [System.ComponentModel.DesignerCategory("preprocess|identification")]
    public class RotateProcessProxy : ProcessProxy
    {
        /// <summary>
        /// Not assigned in the constructor, so a new proxy starts at the Rotation member whose
        /// value is zero, or at plain zero if no member has that value.
        /// </summary>
        private Rotation rotation;

        public RotateProcessProxy()
            : base("BPPageFixClient91.Rotate")
        {
        }

        [Sortable(3)]
        [SRDisplayName("RotationAngleDisplayName")]
        [SRInstructions("RotationAngleInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.RotationEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
        [HREditPanelHelpItem("RotateRotation_Title", "RotateRotation_Text")]
        public Rotation Rotation
        {
            get { return rotation; }
            set
            {
                if (rotation != value)
                {
                    Rotation oldValue = rotation;
                    rotation = value;
                    OnPropertyChanged("Rotation", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Recomputed on every read from the current Rotation, so changing Rotation immediately
        /// changes the component identifier callers get.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string ProgId
        {
            get
            {
                // Only Automatic selects the auto-rotate component; every explicit angle goes to
                // the component named in the base constructor.
                if (Rotation == Rotation.Automatic)
                {
                    return "BPAutoRotateClient.BPProcessEx";
                }
                else
                {
                    return "BPPageFixClient91.Rotate";
                }
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);

            // Enum.Parse accepts a member name or a numeric string, and throws an
            // ArgumentException on anything else.
            Rotation = (Rotation)Enum.Parse(typeof(Rotation), reader.ReadElementString("Rotation"));
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // Written using the name AttributeHelper.GetEnumName returns, and read back by
            // Enum.Parse above.
            writer.WriteElementString("Rotation", Obnevio.AttributeHelper.GetEnumName(typeof(Rotation), Rotation));
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // Both branches write a one-entry bag and differ only in the angle value.
            if (Rotation == Rotation.Automatic)
            {
                // write CIS properties
                BPPropertyBagHelper.WritePropertyBagStartElement(writer, 1);
                // Automatic is published as angle 0 instead of its own enum integer.
                BPPropertyBagHelper.WritePropertyElement(writer, "RotationAngle", 0);
                BPPropertyBagHelper.WritePropertyBagEndElement(writer);
            }
            else
            {
                // write CIS properties
                BPPropertyBagHelper.WritePropertyBagStartElement(writer, 1);
                // The integer backing each Rotation member is sent as the angle unchanged.
                BPPropertyBagHelper.WritePropertyElement(writer, "RotationAngle", (int)Rotation);
                BPPropertyBagHelper.WritePropertyBagEndElement(writer);
            }
        }

        public override List<string> GetPropertyNames()
        {
            List<string> list = base.GetPropertyNames();
            list.Add("Rotation");
            return list;
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == "Rotation")
            {
                return Rotation;
            }
            return base.GetProperty(propertyName);
        }

        public override void SetProperty(string propertyName, object value)
        {
            if (propertyName == "Rotation")
            {
                // The value must be a boxed Rotation, or the unboxing cast throws
                // InvalidCastException. The base SetProperty is still called afterwards.
                Rotation = (Rotation)value;
            }
            base.SetProperty(propertyName, value);
        }
    }

    [SRDisplayName("RotateProcessDisplayName")]
    [SRCategory("EnhancementsCategory")]
    [SRBitmap("RotateIcon")]  
    [System.ComponentModel.DesignerCategory("process")]
    public class RotatePagedProcessProxy : RotateProcessProxy, IPageRange
    {
        /// <summary>
        /// Starts null, and is stored as entered without any parsing here.
        /// </summary>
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

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // Read after the base Rotation element, mirroring the write order below; a different
            // next element makes ReadElementString throw.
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
            // Appended after the base names, so PageRange appears last in the returned list.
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
                // The cast accepts a string or null; control then continues to the base
                // SetProperty.
                PageRange = (string)value;
            }
            base.SetProperty(propertyName, value);
        }
    }
}
