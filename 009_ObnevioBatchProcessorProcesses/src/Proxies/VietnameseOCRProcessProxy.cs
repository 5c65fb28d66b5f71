/*
 * Configures an OCR process for Vietnamese text. It starts with Vietnamese selected, stores an
 * auto-orientation flag in the session XML after the inherited OCR data, and publishes a
 * four-entry property bag. Optimization and decolumnizing are reported as unsupported and hidden
 * from the property grid, and the language list offers only English and Vietnamese.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  /// <summary>
  /// BP Ocr process proxy for Vietnamese language
  /// </summary>
  [SRDisplayName("VietnameseOCRDisplayName")]
  [SRCategory("ProcessesCategory")]
  [SRBitmap("OcrIcon")]
  [OcrProcess(OcrProcessOrder.AfterPixelEnhancements)]
  [System.ComponentModel.DesignerCategory("preprocess|identification")]
  public class VietnameseOCRProcessProxy : OCRProcessProxy
  {
    Dictionary<string, string> languages = new Dictionary<string, string>();

    public VietnameseOCRProcessProxy() : base("TesseractOCRWrapper82.BPProcessEx")
    {
      // Set in the constructor so a new proxy defaults to Vietnamese before any session is read.
      CurrentLanguage = Resources.Vietnamese;
    }

    protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
    {
      base.OnReadSessionXmlProperties(reader, version, provider);
      AutoRotate = bool.Parse(reader.ReadElementString("AutoOrientation"));
    }

    protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
    {
      base.OnWriteSessionXmlProperties(writer, provider);
      writer.WriteElementString("AutoOrientation", AutoRotate.ToString());
    }

    #region Methods

    protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
    {
      bool fastOCR = false;

      // The count of 4 must match the four WritePropertyElement calls below. Decolumnize and
      // FastOcr are always published as false, whatever the Decolumnize property holds.
      BPPropertyBagHelper.WritePropertyBagStartElement(writer, 4);
      BPPropertyBagHelper.WritePropertyElement(writer, "Language", CurrentLanguage);
      BPPropertyBagHelper.WritePropertyElement(writer, "Decolumnize", false);
      BPPropertyBagHelper.WritePropertyElement(writer, "AutoOrientation", AutoRotate);
      BPPropertyBagHelper.WritePropertyElement(writer, "FastOcr", fastOCR);
      BPPropertyBagHelper.WritePropertyBagEndElement(writer);
    }
    #endregion

    #region Properties

    [System.ComponentModel.Browsable(false)]
    public override OcrOptimization OcrOptimization
    {
      get { return base.OcrOptimization; }
      set { base.OcrOptimization = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public override bool Decolumnize
    {
      get { return base.Decolumnize; }
      set { base.Decolumnize = value; }
    }

    [System.ComponentModel.Browsable(false)]
    public override bool SupportsDecolumnize
    {
      get { return false; }
    }

    [System.ComponentModel.Browsable(false)]
    public override bool SupportsOptimization
    {
      get { return false; }
    }

    [System.ComponentModel.Browsable(false)]
    public override Dictionary<string, string> SupportedLanguages
    {
      get
      {
        // The list is filled on the first read, and the Count check stops a second Add of the same
        // key, which would throw. The same dictionary instance is returned each time, so a caller
        // that clears it causes a refill on the next read.
        if (languages.Count == 0)
        {
          languages.Add("English", Resources.English);
          languages.Add("Vietnamese", Resources.Vietnamese);
        }
        return languages;
      }
    }
    #endregion
  }
}
