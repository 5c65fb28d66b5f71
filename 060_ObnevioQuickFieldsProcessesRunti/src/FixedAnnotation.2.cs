/*
 * Adds a fixed annotation to every zone of each processed page and appends them to the page's
 * annotation file. LoadProperties fills the settings fields from the process XML, and
 * SaveProperties writes them back in the same element order. OnProcess finds or creates the
 * annotation file next to the page image and reads the image's resolution and size. It resolves
 * any tokens in the text once per page, then builds one annotation per zone, converted to pixels,
 * of the kind chosen by annotationType and isCustomStamp. Every exception leaves OnProcess and
 * both property methods as a COMException carrying BP_E_UNSPECIFIED.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using BPINTERFACES81Lib;
using Obnevio.Base;
using Obnevio.BatchProcessor.ComponentModel;
using LF = Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Collections;
using Obnevio.Serialization;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// COM-creatable batch process, so it needs the public parameterless constructor below, and
  /// licensing is checked through QFLicenseProvider.
  /// </summary>
  [Guid("01e5fb64-8768-4021-a164-ef993edccc10")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("FixedAnnotation.BPProcessEx.1")]
  [ComVisible(true)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class FixedAnnotation : AnnotationProcessBase, IBPProcessEx
  {
    /// <summary>
    /// HRESULT given to every COMException thrown from OnProcess and SaveProperties.
    /// </summary>
    const int BP_E_UNSPECIFIED = unchecked((int)0x80040003);

    /// <summary>
    /// Set from the Type element: "Stamp" and "CustomTextStamp" both map to the graphic type, told
    /// apart only by isCustomStamp, and any other text becomes the rectangle type.
    /// </summary>
    BPAnnotationTypeEx annotationType;
    System.Drawing.Color color;
    string text;
    int fontSize;
    int textboxOpacity;
    int textboxLineThickness;
    int textboxLineStyle;
    System.Drawing.Color textboxLineColor;
    /// <summary>
    /// A negative value on a stock stamp counts as no stamp chosen, and OnProcess then warns and
    /// skips the page.
    /// </summary>
    int stampId;
    string stampName;
    BPRotation rotation;
    /// <summary>
    /// Null unless a CustomStampInfo element was loaded; a custom stamp needs it for its text,
    /// image data and size.
    /// </summary>
    CustomStampInfo customStampInfo;
    AnnotationProtection protection;
    bool isCustomStamp;

    // make a public constructor for COM access
    public FixedAnnotation()
      : base(true)
    {
      // Throws a LicenseException when no valid license is granted, so an unlicensed instance is
      // never returned.
      LicenseManager.Validate(typeof(FixedAnnotation), this);
    }

    public override void LoadProperties(IBPXMLMarkup xmlMarkup)
    {
      using (var xmlReader = new BpXmlReader(xmlMarkup, false))
      {
        // Each setting element is optional, but the checks run in a fixed sequence, so an element
        // is only picked up when it comes in this order after Process.
        if (xmlReader.Name == "Process")
        {
          Name = xmlReader.GetAttribute("Name");
          xmlReader.Read();
          if (xmlReader.Name == "PageRange")
          {
            // PageRange holds the pages this process applies to; the base class uses it.
            PageRange.Range = xmlReader.GetAttribute("Range");
            xmlReader.Read();
          }
          if (xmlReader.Name == "Type")
          {
            string type = xmlReader.ReadElementContentAsString();
            switch (type)
            {
              case "Highlight": annotationType = BPAnnotationTypeEx.BP_ANNO_HIGHLIGHT_EX; break;
              case "StickyNote": annotationType = BPAnnotationTypeEx.BP_ANNO_FILED_NOTE_EX; break;
              case "TextBox": annotationType = BPAnnotationTypeEx.BP_ANNO_TEXT_RECTANGLE_EX; break;
              case "Stamp":
              case "CustomTextStamp":
                annotationType = BPAnnotationTypeEx.BP_ANNO_GRAPHIC_EX;
                // Both stamp kinds share the graphic type, so this flag is what SaveProperties and
                // OnProcess use to tell them apart.
                isCustomStamp = (type == "CustomTextStamp");
                break;
              default: annotationType = BPAnnotationTypeEx.BP_ANNO_RECTANGLE_EX; break;
            }
          }
          if (xmlReader.Name == "Color")
          {
            string colorText = xmlReader.ReadElementContentAsString();
            color = ColorFromString(colorText);
          }
          if (xmlReader.Name == "TextBoxLineColor")
          {
            string lineColorText = xmlReader.ReadElementContentAsString();
            textboxLineColor = ColorFromString(lineColorText);
          }
          if (xmlReader.Name == "Text")
          {
            text = xmlReader.ReadElementContentAsString();
          }
          if (xmlReader.Name == "FontSize")
          {
            fontSize = xmlReader.ReadElementContentAsInt();
          }
          if (xmlReader.Name == "TextBoxLineStyle")
          {
            textboxLineStyle = xmlReader.ReadElementContentAsInt();
          }
          if (xmlReader.Name == "TextBoxLineThickness")
          {
            textboxLineThickness = xmlReader.ReadElementContentAsInt();
          }
          if (xmlReader.Name == "TextBoxOpacity")
          {
            textboxOpacity = xmlReader.ReadElementContentAsInt();
          }
          if (xmlReader.Name == "Rotation")
          {
            string rotationText = xmlReader.ReadElementContentAsString();
            // Rotation is stored as the enum member name, as written by SaveProperties through
            // ToString, and Enum.Parse throws on any other text.
            rotation = (BPRotation)Enum.Parse(typeof(BPRotation), rotationText);
          }
          if (xmlReader.Name == "StampId")
          {
            stampId = xmlReader.ReadElementContentAsInt();
          }
          if (xmlReader.Name == CustomStampInfo.CustomStampInfoElement)
          {
            // Custom stamp settings override the Color and Rotation read earlier, so the stamp's
            // own values win.
            customStampInfo = new CustomStampInfo(xmlReader);
            color = customStampInfo.Color;
            rotation = customStampInfo.Rotation;
          }

          if (xmlReader.Name == "StampName")
          {
            stampName = xmlReader.ReadElementContentAsString();
          }
          if (xmlReader.Name == "AnnotationProtection")
            protection = xmlReader.ReadElementContentAsEnum<AnnotationProtection>();
          if (xmlReader.Name == "ZoneManager")   // zone manager
            ZoneManager.LoadProperties(xmlMarkup);

          // Closes the Process element once all optional children are consumed.
          xmlReader.ReadEndElement();
        }
      }
    }

    protected override bool OnProcess(IBPContext context)
    {
      try
      {
        IBPPageEx page = context.Page;
        // Pages with no image file are passed over and reported as processed.
        string imageFilename = page?.Image?.Filename;
        if (string.IsNullOrEmpty(imageFilename))
          return true;

        // A stamp needs its source: a custom stamp needs CustomStampInfo and a stock stamp needs a
        // non-negative id; otherwise a warning is printed and the page is skipped.
        if (annotationType == BPAnnotationTypeEx.BP_ANNO_GRAPHIC_EX &&
            ((isCustomStamp && customStampInfo == null) || (!isCustomStamp && stampId < 0)))
        {
          PrintWarningMessage(Resources.NoStampError, page);
          return true;
        }

        // get annotation file
        imageFilename = Path.Combine(Path.GetDirectoryName(imageFilename), Path.GetFileNameWithoutExtension(imageFilename));
        AnnotationSerializer annoSerializer;
        // The annotation file already attached to the page is reused; otherwise a name is made
        // from the image path, so "C:\scan\p1.tif" becomes "C:\scan\p1.bxa", and it is attached to
        // the page, creating the annotation file object if the page has none.
        if (page.Annotations != null)
          if (page.Annotations.Filename != null)
            annoSerializer = new AnnotationSerializer(page.Annotations.Filename);
          else
          {
            var defaultName = imageFilename + ".bxa";
            annoSerializer = new AnnotationSerializer(defaultName);
            page.Annotations.Filename = defaultName;
          }
        else
        {
          var defaultName = imageFilename + ".bxa";
          annoSerializer = new AnnotationSerializer(defaultName);
          var annoFile = CreateAnnotationFile();
          annoFile.Filename = defaultName;
          page.Annotations = annoFile;
        }

        // get image resolution and size
        int hRes, vRes, width, height;
        try
        {
          // The image is opened only to read its resolution and pixel size for zone conversion and
          // stamp rendering, and it is disposed at once.
          using (Image img = new Bitmap(page.Image.Filename))
          {
            hRes = (int)img.HorizontalResolution;
            vRes = (int)img.VerticalResolution;
            width = img.Width;
            height = img.Height;
          }
        }
        catch
        {
          // was not an image that could be converted to Bitmap
          return true;
        }

        // create list of Annotations to save
        var annotations = new List<Annotation>();
        string stampText = string.Empty;
        byte[] stampData = null;
        // Token resolution runs once per page, so every zone gets the same resolved text; other
        // annotation types keep an empty stampText.
        if (annotationType == BPAnnotationTypeEx.BP_ANNO_FILED_NOTE_EX ||
            annotationType == BPAnnotationTypeEx.BP_ANNO_TEXT_RECTANGLE_EX ||
            isCustomStamp)
        {
          IBPTokenManager tokenManager = page.GetTokenManager();
          var tokenResolver = CreateTokenResolver();
          if (isCustomStamp)
          {
            stampText = tokenResolver.ResolveTokens(tokenManager, customStampInfo.StampText);
            try
            {
              // The custom stamp is rendered from the resolved text at the horizontal resolution;
              // if rendering fails the error is reported and stampData stays null, but the
              // annotations are still built.
              stampData = customStampInfo.GetData(stampText, hRes);
            }
            catch (Exception ex)
            {
              ReportError(ex, page);
            }
          }
          else
          {
            stampText = tokenResolver.ResolveTokens(tokenManager, text);
          }

        }

        // One annotation is built for each zone, with the zone's position and size in image
        // pixels.
        for (int zoneIndex = 0; zoneIndex < ZoneManager.GetZoneCount(); ++zoneIndex)
        {
          IBPZoneEx zone = ZoneManager.GetZoneCopy(zoneIndex);

          // convert zones to pixels
          if (zone.Units != ZoneExUnitEnum.zeuPixel)
            if (zone.Units == ZoneExUnitEnum.zeuCmOfA4)
              zone.Convert(ZoneExUnitEnum.zeuPixel, width, height);
            else
              zone.Convert(ZoneExUnitEnum.zeuPixel, hRes, vRes);

          Rectangle r = new Rectangle(zone.Left, zone.Top, zone.Width, zone.Height);

          // Sticky notes keep only the zone's top-left corner; the zone size is not used.
          if (annotationType == BPAnnotationTypeEx.BP_ANNO_FILED_NOTE_EX)
            annotations.Add(
                new LF.StickyNoteAnnotation()
                {
                  AnnotationType = BPAnnotationTypeEx.BP_ANNO_FILED_NOTE_EX,
                  Color = color,
                  Text = stampText,
                  X = r.Left,
                  Y = r.Top
                });
          else if (annotationType == BPAnnotationTypeEx.BP_ANNO_TEXT_RECTANGLE_EX)
            annotations.Add(
                new LF.TextboxAnnotation()
                {
                  AnnotationType = BPAnnotationTypeEx.BP_ANNO_TEXT_RECTANGLE_EX,
                  FillColor = color,
                  LineColor = textboxLineColor,
                  Opacity = textboxOpacity,
                  LineStyle = textboxLineStyle,
                  Direction = ((int)rotation / 90),
                  Thickness = textboxLineThickness,
                  Text = stampText,
                  // font size is in points, but has to be stored as
                  // pixels since the units are not yet known.
                  TextSize = fontSize,
                  Rectangle = r
                });
          else if (annotationType == BPAnnotationTypeEx.BP_ANNO_GRAPHIC_EX)
          {
            var stampAnnotation = new LF.StampAnnotation();
            // A custom stamp keeps the zone's top-left corner but takes its size from the stamp,
            // swapped for sideways rotations: a stamp 200 wide and 50 high rotated by any value
            // other than none or 180 gets a rectangle 50 wide and 200 high.
            if (isCustomStamp)
            {
              stampAnnotation.Data = stampData;
              stampAnnotation.Text = stampText;

              if (rotation == BPRotation.BP_ROT_NONE || rotation == BPRotation.BP_ROT_180)
              {
                r.Height = customStampInfo.Height;
                r.Width = customStampInfo.Width;
              }
              else
              {
                r.Width = customStampInfo.Height;
                r.Height = customStampInfo.Width;
              }
              stampAnnotation.IsCustomStamp = true;
            }
            else
            {
              // Stock stamps are identified by id and name only, with no image data.
              stampAnnotation.CommonStampData = new LF.LfCommonStampData() { Id = stampId, Name = stampName };
            }
            stampAnnotation.AnnotationType = BPAnnotationTypeEx.BP_ANNO_GRAPHIC_EX;
            stampAnnotation.FillColor = color;
            stampAnnotation.Rectangle = r;
            stampAnnotation.Rotation = this.rotation;
            annotations.Add(stampAnnotation);
          }
          else
          {
            // create annotation and fill in properties
            var annotation = new LF.LinkedAnnotation();
            annotation.AnnotationType = annotationType;
            annotation.Rectangles.Add(r);
            annotation.Color = color;
            if (page.Text != null && page.Locations != null)
              LinkAnnotationToText(annotation, page.Locations, page.Text);
            annotations.Add(annotation);
          }

        }
        // Protection applies to every annotation alike; a value other than Protected or Private
        // leaves both flags false.
        foreach (var item in annotations)
        {
          item.ObnevioData = new LF.LfAnnotationData();
          item.ObnevioData.IsProtected = protection == AnnotationProtection.Protected;
          item.ObnevioData.IsPrivate = protection == AnnotationProtection.Private;
        }
        // Every annotation for the page is added in one call, and Close finishes writing the file.
        annoSerializer.AddAnnotations(annotations);
        annoSerializer.Close();

        return true;
      }
      catch (Exception ex)
      {
        // Keeps only the message and reports a fixed HRESULT to the COM caller.
        throw new COMException(ex.Message, BP_E_UNSPECIFIED);
      }
    }

    /// <summary>
    /// Links the annotation to the span of page text under its first rectangle, relying on the word
    /// location list and the word list from the text file being in the same order, so one index
    /// serves both.
    /// </summary>
    void LinkAnnotationToText(LF.LinkedAnnotation annotation, IBPLocFile locFile, IBPTextFile textFile)
    {
      var wordImageLocs = LocationHelpers.GetWordImageLocs(locFile.Filename);
      var wordTextLocs = (List<Pair<int, int>>)null;
      Rectangle annoRect = annotation.Rectangles[0];
      int wordIndex = 0;
      int linkAnnoPosEnd = -1;
      int linkAnnoPosStart = -1;
      foreach (var wordRect in wordImageLocs)
      {
        if (annoRect.IntersectsWith(wordRect))
        {
          if (wordTextLocs == null)
            wordTextLocs = LocationHelpers.GetWordTextLocs(File.ReadAllText(textFile.Filename));

          if (wordIndex < wordTextLocs.Count)
          {
            var wordPair = wordTextLocs[wordIndex];
            // Start comes from the first overlapping word and End from the last: if words 3, 4 and
            // 5 overlap, Start is the start of text word 3 and End is the end of text word 5.
            if (linkAnnoPosStart == -1)
              linkAnnoPosStart = wordPair.First;
            linkAnnoPosEnd = wordPair.Second;
          }
        }
        // Counted for every word rectangle, overlapping or not, to keep the index in step with the
        // text word list.
        ++wordIndex;
      }
      // When no word overlaps, Start and End keep their prior values.
      if (linkAnnoPosEnd != -1)
      {
        annotation.Start = linkAnnoPosStart;
        annotation.End = linkAnnoPosEnd;
      }
    }

    public override void SaveProperties(IBPXMLMarkup xmlMarkup)
    {
      try
      {
        xmlMarkup.WriteStartElement("Process", string.Empty);
        xmlMarkup.WriteAttribute("Name", Name);

        xmlMarkup.WriteStartElement("PageRange", string.Empty);
        xmlMarkup.WriteAttribute("Range", PageRange.Range.ToString());
        xmlMarkup.WriteEndElement();

        // Writes the type as the text LoadProperties reads; any type other than the four named
        // ones is written as "Redaction", which LoadProperties maps back to the rectangle type
        // through its default case.
        if (annotationType == BPAnnotationTypeEx.BP_ANNO_HIGHLIGHT_EX)
          xmlMarkup.WriteStartElement("Type", "Highlight");
        else if (annotationType == BPAnnotationTypeEx.BP_ANNO_FILED_NOTE_EX)
          xmlMarkup.WriteStartElement("Type", "StickyNote");
        else if (annotationType == BPAnnotationTypeEx.BP_ANNO_TEXT_RECTANGLE_EX)
          xmlMarkup.WriteStartElement("Type", "TextBox");
        else if (annotationType == BPAnnotationTypeEx.BP_ANNO_GRAPHIC_EX)
        {
          if (isCustomStamp)
            xmlMarkup.WriteStartElement("Type", "CustomTextStamp");
          else
            xmlMarkup.WriteStartElement("Type", "Stamp");
        }
        else
          xmlMarkup.WriteStartElement("Type", "Redaction");
        xmlMarkup.WriteEndElement();

        // Every setting loaded above is written, each element closed after its value and in the
        // order LoadProperties reads them.
        xmlMarkup.WriteStartElement("Color", ColorToString(this.color));
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("TextBoxLineColor", ColorToString(this.textboxLineColor));
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("Text", this.text);
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("FontSize", this.fontSize.ToString());
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("TextBoxLineStyle", this.textboxLineStyle.ToString());
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("TextBoxLineThickness", this.textboxLineThickness.ToString());
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("TextBoxOpacity", this.textboxOpacity.ToString());
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("Rotation", this.rotation.ToString());
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("StampId", this.stampId.ToString());
        xmlMarkup.WriteEndElement();
        // Custom stamp settings are written only when present, between StampId and StampName where
        // LoadProperties looks for them.
        if (this.customStampInfo != null)
          xmlMarkup.WriteNode(this.customStampInfo.SaveXml());
        xmlMarkup.WriteStartElement("StampName", this.stampName);
        xmlMarkup.WriteEndElement();
        xmlMarkup.WriteStartElement("AnnotationProtection", this.protection.ToString());
        xmlMarkup.WriteEndElement();
        // Zone settings are written last, just before the Process element is closed.
        ZoneManager.SaveProperties(xmlMarkup);
        xmlMarkup.WriteEndElement();
      }
      catch (Exception ex)
      {
        throw new COMException(ex.Message, BP_E_UNSPECIFIED);
      }
    }
  }
}
