/*
 * Extends the Smooth process proxy with a page range by adding one string property to each of the
 * base class's persistence and name-based property paths. Each override calls the base first, so
 * the PageRange element or name follows everything the base produced. Reading must mirror writing,
 * because XmlReader consumes elements in sequence.
 */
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
  /// Defines a paged process proxy for the Smooth process.
  /// </summary>
  [SRDisplayName("SmoothProcessDisplayName")]
  [SRCategory("EnhancementsCategory")]
  [SRBitmap("SmoothIcon")]
  [System.ComponentModel.DesignerCategory("process")]
  public class SmoothPagedProcessProxy : SmoothProcessProxy, IPageRange
  {
    string pageRange;

    #region Properties

    [Sortable(2)]
    [SRDisplayName("PageRangeDisplayName")]
    [SRInstructions("PageRangeInstructions")]
    [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI",
        false, ShowInstructions = true)]
    [HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
    public string PageRange
    {
      get { return this.pageRange; }
      set
      {
        // String comparison is by value, so assigning equal text raises no change notification,
        // and assigning null over null is also a no-op.
        if (this.pageRange != value)
        {
          string oldValue = this.pageRange;
          this.pageRange = value;
          OnPropertyChanged("PageRange", oldValue, value);
        }
      }
    }
    #endregion

    #region Methods

    protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
    {
      base.OnReadSessionXmlProperties(reader, version, provider);

      // An empty element reads back as an empty string, so a null PageRange that is written out
      // returns as "" after a session round trip.
      this.PageRange = reader.ReadElementString("PageRange");
    }

    protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
    {
      base.OnWriteSessionXmlProperties(writer, provider);

      writer.WriteElementString("PageRange", this.PageRange);
    }

    public override List<string> GetPropertyNames()
    {
      List<string> props = base.GetPropertyNames();
      props.Add("PageRange");
      return props;
    }

    public override object GetProperty(string propertyName)
    {
      if (propertyName == "PageRange")
        return this.PageRange;

      return base.GetProperty(propertyName);
    }

    public override void SetProperty(string propertyName, object value)
    {
      if (propertyName == "PageRange")
        this.PageRange = (string)value;

      base.SetProperty(propertyName, value);
    }
    #endregion
  }
}
