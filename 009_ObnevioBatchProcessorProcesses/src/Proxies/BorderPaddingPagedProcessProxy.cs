/*
 * Adds a page range string to the border padding process settings, on top of everything
 * BorderPaddingProcessProxy already stores. The value is kept in one field and raises a change
 * notification only when it differs. It is written to session XML after the base class's elements
 * and read back in the same order. It is also exposed through the name-based GetPropertyNames,
 * GetProperty and SetProperty accessors alongside the typed property.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using Obnevio;
using Obnevio.Project;
using Obnevio.Collections;
using Obnevio.ComponentModel;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  [SRDisplayName("BorderPaddingProcessDisplayName")]
  [SRCategory("EnhancementsCategory")]
  [SRBitmap("BorderPaddingIcon")]
  [DesignerCategory("process")]
  public class BorderPaddingPagedProcessProxy : BorderPaddingProcessProxy, IPageRange
  {
    private string pageRange;

    [SRDisplayName("PageRangeDisplayName")]
    [SRInstructions("PageRangeInstructions")]
    [Sortable(2)]
    [EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
    [HREditPanelHelpItem("PageRange_Title", "PageRange_Text")]
    public string PageRange
    {
      get
      {
        return pageRange;
      }
      set
      {
        // Comparing first means assigning the same string again, null to null included, raises no
        // change notification.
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
      // The base class's elements come first in the stream, so reading must follow the writer's
      // order: base properties, then the PageRange element.
      base.OnReadSessionXmlProperties(reader, version, provider);
      PageRange = reader.ReadElementString("PageRange");
    }

    protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
    {
      base.OnWriteSessionXmlProperties(writer, provider);
      writer.WriteElementString("PageRange", PageRange);
    }

    public override List<string> GetPropertyNames()
    {
      List<string> properties = base.GetPropertyNames();
      // Appended after the base names, so this name is always listed last.
      properties.Add("PageRange");
      return properties;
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
        PageRange = (string)value;
      base.SetProperty(propertyName, value);
    }
  }
}
