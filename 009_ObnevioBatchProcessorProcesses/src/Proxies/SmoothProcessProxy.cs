using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  /// <summary>
  /// The proxy class for the 'Smooth' process.
  /// </summary>
  [SRDisplayName("SmoothProcessDisplayName")]
  [SRCategory("EnhancementsCategory")]
  [SRBitmap("SmoothIcon")]
  [SRDescription("SmoothProcessDesc")]
  [SRBeforeProcessImage("SmoothBeforeImage")]
  [SRAfterProcessImage("SmoothAfterImage")]
  [System.ComponentModel.DesignerCategory("preprocess|identification")]
  public class SmoothProcessProxy : ProcessProxy
  {
    private Pair<bool, int> grow;
    private Pair<bool, int> erode;
    private Pair<bool, int> sandAndFill;
    private SmoothProcessOrder processOrder;

    /// <summary>
    /// Each step starts disabled with a strength of 1, and the order defaults to Before, so a fresh
    /// proxy publishes zero for all three engine settings.
    /// </summary>
    public SmoothProcessProxy() : base("BPPageFixClient91.Smooth")
    {
      this.Grow = new Pair<bool, int>(false, 1);
      this.Erode = new Pair<bool, int>(false, 1);
      this.SandAndFill = new Pair<bool, int>(false, 1);
      this.ProcessOrder = SmoothProcessOrder.Before;
    }

    #region Methods

    /// <summary>
    /// Called when the process proxy is asked to read from the provided XmlReader.
    /// </summary>
    /// <param name="reader">The reader which contains xml session data for the propeties for this process.</param>
    /// <param name="version">The version information from the session which was saved.  This represents the version of the xml
    /// file which contains the data, not necessarily the version of the currently loaded document.</param>
    /// <param name="provider">A service provider which the process can use to retrieve access to UI services
    /// such as retrieving dialogs.</param>
    protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
    {
      // The base properties come first in the stream. Reading must follow the same element order
      // that OnWriteSessionXmlProperties writes, or the parse calls below hit the wrong element
      // and throw.
      base.OnReadSessionXmlProperties(reader, version, provider);

      // Each step is a wrapper element holding an inner element of the same name for the enabled
      // flag, followed by SpecifiedValue. A missing or reordered element throws instead of falling
      // back to a default.
      reader.ReadStartElement("Grow");
      bool enabled = bool.Parse(reader.ReadElementString("Grow"));
      int value = int.Parse(reader.ReadElementString("SpecifiedValue"));
      this.Grow = new Pair<bool, int>(enabled, value);
      reader.ReadEndElement();

      reader.ReadStartElement("Erode");
      enabled = bool.Parse(reader.ReadElementString("Erode"));
      value = int.Parse(reader.ReadElementString("SpecifiedValue"));
      this.Erode = new Pair<bool, int>(enabled, value);
      reader.ReadEndElement();
      
      reader.ReadStartElement("SandAndFill");
      enabled = bool.Parse(reader.ReadElementString("SandAndFill"));
      value = int.Parse(reader.ReadElementString("SpecifiedValue"));
      this.SandAndFill = new Pair<bool, int>(enabled, value);
      reader.ReadEndElement();
      
      // Enum.Parse expects the member name as written by ToString, such as "Before". An unknown
      // name throws.
      this.ProcessOrder = (SmoothProcessOrder)Enum.Parse(typeof(SmoothProcessOrder),
        reader.ReadElementString("ProcessOrder"));      
    }

    /// <summary>
    /// Called when the process proxy is asked to write its xml data to the provided XmlWriter.
    /// When overriding OnWriteSessionXmlProperties remember to call the base class function first.
    /// </summary>
    /// <param name="writer">The writer to which the object can write its XML data.</param>
    /// <param name="provider">A service provider which the process can use to retrieve access to UI services
    /// such as retrieving dialogs.</param>
    protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
    {
      // The element order written here is the contract that OnReadSessionXmlProperties reads back,
      // so any change must be made in both methods.
      base.OnWriteSessionXmlProperties(writer, provider);

      writer.WriteStartElement("Grow");
      writer.WriteElementString("Grow", Grow.First.ToString());
      writer.WriteElementString("SpecifiedValue", Grow.Second.ToString());
      writer.WriteEndElement();
      
      writer.WriteStartElement("Erode");
      writer.WriteElementString("Erode", Erode.First.ToString());
      writer.WriteElementString("SpecifiedValue", Erode.Second.ToString());
      writer.WriteEndElement();

      writer.WriteStartElement("SandAndFill");
      writer.WriteElementString("SandAndFill", SandAndFill.First.ToString());
      writer.WriteElementString("SpecifiedValue", SandAndFill.Second.ToString());
      writer.WriteEndElement();
      
      // This is written as the enum name rather than the number, so it round-trips through
      // Enum.Parse.
      writer.WriteElementString("ProcessOrder", ProcessOrder.ToString());
    }

    /// <summary>
    /// Called when the process proxy is asked to publish its properties to the provided XmlWriter.
    /// </summary>
    /// <param name="writer">The XmlWriter which contains the XmlWriter to which the object can write its publishing XML data.</param>
    /// <param name="provider">A service provider which the process can use to retrieve access to UI services
    /// such as retrieving dialogs.</param>
    protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
    {
      // The bag holds three entries: DIALATION, EROSION and SMOOTH. ProcessOrder is not published
      // on its own; it is folded into the sign of DIALATION.
      BPPropertyBagHelper.WritePropertyBagStartElement(writer, 3);

      if (Grow.First)
      {
        // The sign of DIALATION carries the order. With Grow enabled at 3, Before publishes 3 and
        // After publishes -3.
        if (ProcessOrder == Proxies.SmoothProcessOrder.Before)
        {
          BPPropertyBagHelper.WritePropertyElement(writer, "DIALATION", Grow.Second);
        }
        else
        {
          BPPropertyBagHelper.WritePropertyElement(writer, "DIALATION", -Grow.Second);
        }
      }
      else
      {
        // A disabled step is published as 0 rather than left out, so the engine always receives
        // all three entries.
        BPPropertyBagHelper.WritePropertyElement(writer, "DIALATION", 0);
      }

      if (Erode.First)
      {
        BPPropertyBagHelper.WritePropertyElement(writer, "EROSION", Erode.Second);
      }
      else
      {
        BPPropertyBagHelper.WritePropertyElement(writer, "EROSION", 0);
      }
        
      if (SandAndFill.First)
      {
        BPPropertyBagHelper.WritePropertyElement(writer, "SMOOTH", SandAndFill.Second);
      }
      else
      {
        BPPropertyBagHelper.WritePropertyElement(writer, "SMOOTH", 0);
      }
      
      BPPropertyBagHelper.WritePropertyBagEndElement(writer);
    }

    /// <summary>
    /// Retrieve all the property names for the process.
    /// </summary>
    public override System.Collections.Generic.List<string> GetPropertyNames()
    {
      // The base names come first. Derived proxies append their own names after these.
      List<string> props = base.GetPropertyNames();

      props.Add("Grow");
      props.Add("Erode");
      props.Add("SandAndFill");
      props.Add("ProcessOrder");

      return props;
    }

    public override object GetProperty(string propertyName)
    {
      switch (propertyName)
      {
        case "Grow": return Grow;
        case "Erode": return Erode;
        case "SandAndFill": return SandAndFill;
        case "ProcessOrder": return ProcessOrder;
      }

      return base.GetProperty(propertyName);
    }

    /// <summary>
    /// The matching property is assigned here, and then the call is always passed on to the base as
    /// well, even for names handled in this switch.
    /// </summary>
    public override void SetProperty(string propertyName, object value)
    {
      switch (propertyName)
      {
        // A value of any other type throws InvalidCastException.
        case "Grow": Grow = (Pair<bool, int>)value; break;
        case "Erode": Erode = (Pair<bool, int>)value; break;
        case "SandAndFill": SandAndFill = (Pair<bool, int>)value; break;
        case "ProcessOrder": ProcessOrder = (SmoothProcessOrder)value; break;
      }

      base.SetProperty(propertyName, value);
    }

    #endregion

    #region Properties

    [Sortable(3)]
    [SRDisplayName("GrowDisplayName")]
    [SRInstructions("GrowInstructions")]
    [EditControl("Obnevio.BatchProcessor.UI.CheckboxWithDataEditControl, Obnevio.BatchProcessor.UI",
        new object[] { 1, 
          5 }, false, ShowInstructions=false)]
    [HREditPanelHelpItem("SmoothGrow_Title", "SmoothGrow_Text")]
    public Pair<bool, int> Grow
    {
      get { return this.grow; }
      set
      {
        // This compares references, not contents. A new Pair holding the same flag and value still
        // raises a change notification.
        if (!object.ReferenceEquals(this.grow, value))
        {
          Pair<bool, int> oldValue = this.grow;
          this.grow = value;
          OnPropertyChanged("Grow", oldValue, value);
        }
      }
    }
    
    [Sortable(4)]
    [SRDisplayName("ErodeDisplayName")]
    [SRInstructions("ErodeInstructions")]
    [EditControl("Obnevio.BatchProcessor.UI.CheckboxWithDataEditControl, Obnevio.BatchProcessor.UI",
        new object[] { 1, 
          5 }, false, ShowInstructions = false)]
    [HREditPanelHelpItem("SmoothErode_Title", "SmoothErode_Text")]
    public Pair<bool, int> Erode
    {
      get { return this.erode; }
      set
      {
        if (!object.ReferenceEquals(this.erode, value))
        {
          Pair<bool, int> oldValue = this.erode;
          this.erode = value;
          OnPropertyChanged("Erode", oldValue, value);
        }
      }
    }

    [Sortable(5)]
    [SRDisplayName("SandAndFillDisplayName")]
    [SRInstructions("SandAndFillInstructions")]
    [EditControl("Obnevio.BatchProcessor.UI.CheckboxWithDataEditControl, Obnevio.BatchProcessor.UI", 
        new object[] { 1, 
          5 }, false, ShowInstructions = false)]
    [HREditPanelHelpItem("SmoothSandFill_Title", "SmoothSandFill_Text")]
    public Pair<bool, int> SandAndFill
    {
      get { return this.sandAndFill; }
      set
      {
        if (!object.ReferenceEquals(this.sandAndFill, value))
        {
          Pair<bool, int> oldValue = this.sandAndFill;
          this.sandAndFill = value;
          OnPropertyChanged("SandAndFill", oldValue, value);
        }
      }
    }

    [SRDisplayName("ProcessOrderDisplayName")]
    [EditControl(typeof(Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(Proxies.SmoothProcessOrder) }, false, ShowInstructions = true)]
    [HREditPanelHelpItem("SmoothProcessOrder_Title", "SmoothProcessOrder_Text")]
    public Proxies.SmoothProcessOrder ProcessOrder
    {
      get { return this.processOrder; }
      set
      {
        // Enum values compare by value, so setting the current order again raises no notification.
        if (this.processOrder != value)
        {
          Proxies.SmoothProcessOrder oldValue = this.processOrder;
          this.processOrder = value;
          OnPropertyChanged("ProcessOrder", oldValue, value);
        }
      }
    }
    #endregion
  }
}
