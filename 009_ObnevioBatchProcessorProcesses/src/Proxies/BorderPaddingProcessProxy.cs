/*
 * Holds the four-sided margin used by the border padding process and carries it between the
 * editor, the session file and the published process settings. Region is the single stored value,
 * and its setter notifies only on a real change. Session XML reading and writing first delegate to
 * the base class, then handle a RegionSelection element holding Top, Bottom, Left and Right in a
 * fixed order. OnPublishProperties emits the same four sides as a property bag, and the name-based
 * accessors add Region to what the base class exposes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;

using Obnevio;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  [SRDisplayName("BorderPaddingProcessDisplayName")]
  [SRCategory("EnhancementsCategory")]
  [SRBitmap("BorderPaddingIcon")]
  [SRDescription("BorderPaddingProcessDesc")]
  [SRBeforeProcessImage("BorderPaddingBeforeImage")]
  [SRAfterProcessImage("BorderPaddingAfterImage")]
  [DesignerCategory("preprocess|identification")]
  public class BorderPaddingProcessProxy : ProcessProxy 
  {
    private Padding region;

    public BorderPaddingProcessProxy()
      : base("BPPageFixClient91.BorderPadding")
    {
      // A default Padding already has every side at zero, so this assignment finds no difference
      // and raises no change notification.
      Region = new Padding(0);
    }

    [SRDisplayName("BorderPaddingRegionDisplayName")]
    [SRInstructions("BorderPaddingRegionInstructions")]
    [Sortable(3)]
    [EditControl("Obnevio.BatchProcessor.UI.PaddingEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
    [HREditPanelHelpItem("BorderPadding_Title", "BorderPadding_Text")]
    public Padding Region
    {
      get
      {
        return region;
      }
      set
      {
        if (region != value)
        {
          Padding oldValue = region;
          region = value;
          OnPropertyChanged("Region", oldValue, value);
        }
      }
    }

    protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
    {
      base.OnReadSessionXmlProperties(reader, version, provider);

      // ReadElementString consumes elements in sequence, so Top, Bottom, Left and Right must be
      // read in exactly the order OnWriteSessionXmlProperties writes them.
      reader.ReadStartElement("RegionSelection");
      int top = int.Parse(reader.ReadElementString("Top"));
      int bottom = int.Parse(reader.ReadElementString("Bottom"));
      int left = int.Parse(reader.ReadElementString("Left"));
      int right = int.Parse(reader.ReadElementString("Right"));
      // Padding's constructor takes left, top, right, bottom, so the values are reordered here:
      // Top 5, Bottom 10, Left 2, Right 3 gives new Padding(2, 5, 3, 10).
      Region = new Padding(left, top, right, bottom);
      reader.ReadEndElement();
    }

    protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
    {
      base.OnWriteSessionXmlProperties(writer, provider);

      // Must stay in step with OnReadSessionXmlProperties; changing the element order or names
      // here breaks reading of saved sessions.
      writer.WriteStartElement("RegionSelection");
      writer.WriteElementString("Top", region.Top.ToString());
      writer.WriteElementString("Bottom", region.Bottom.ToString());
      writer.WriteElementString("Left", region.Left.ToString());
      writer.WriteElementString("Right", region.Right.ToString());
      writer.WriteEndElement();
    }

    protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
    {
      // Unlike the session XML methods, this does not call the base class, so only these four
      // sides are published.
      BPPropertyBagHelper.WritePropertyBagStartElement(writer, 4);
      BPPropertyBagHelper.WritePropertyElement(writer, "CHANGETOP", Region.Top);
      BPPropertyBagHelper.WritePropertyElement(writer, "CHANGEBOTTOM", Region.Bottom);
      BPPropertyBagHelper.WritePropertyElement(writer, "CHANGELEFT", Region.Left);
      BPPropertyBagHelper.WritePropertyElement(writer, "CHANGERIGHT", Region.Right);
      BPPropertyBagHelper.WritePropertyBagEndElement(writer);
    }

    public override List<string> GetPropertyNames()
    {
      List<string> names = base.GetPropertyNames();
      names.Add("Region");
      return names;
    }

    public override object GetProperty(string propertyName)
    {
      if (propertyName == "Region")
      {
        return Region;
      }
      return base.GetProperty(propertyName);
    }

    public override void SetProperty(string propertyName, object value)
    {
      if (propertyName == "Region")
        Region = (Padding)value;
      base.SetProperty(propertyName, value);
    }
  }
}
