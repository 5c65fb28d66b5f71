using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// This class applies from the input text, regular expressions.  These
  /// regular expressions are then turned into embedded annotations.  The text is
  /// also matched to its image location, if possible, and the annotations are added
  /// to its corresponding locations. 
  /// </summary>
  [Guid("6107DE8F-2AC2-4a56-B72B-3C377DB5B9C3")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("AutoAnnotate.BPProcessEx.1")]
  [ComVisible(true)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class AutoAnnotate : AnnotationProcessBase, IBPProcessEx
  {
    // Default expansion values
    private static int EXPAND_MIN = 5;
    /// <summary>
    /// With useError, a word box grows by a tenth of its height on each side, at least 5 pixels: a
    /// 30 pixel tall word gives 3, so 5 is used; a 80 pixel word gives 8.
    /// </summary>
    private static double EXPAND_MULTIPLIER = .1;

    // Local variables
    private bool useError = false;
    private BPAnnotationTypeEx annotationType = BPAnnotationTypeEx.bpAnnotationTypeRedaction;
    private AnnotationProtection protection;
    private Color color = Color.FromArgb(0, 0, 0);

    // Regular expressions
    private List<String> regexpNames = new List<String>();
    private List<String> regexps = new List<String>();

    // Text to image state
    private List<Rectangle> wordImageLocs = new List<Rectangle>();
    /// <summary>
    /// Start and end character offsets of each word in the page text, kept in the same order and
    /// count as wordImageLocs so one index picks both.
    /// </summary>
    private List<Pair<int, int>> wordTextLocs = new List<Pair<int, int>>();
    /// <summary>
    /// One entry per pattern, kept in step with regexps and regexpNames; true means match case.
    /// </summary>
    private List<Boolean> cases = new List<Boolean>();

    /// <summary>
    /// AutoAnnotate default constructor. Verifies the license.
    /// </summary>
    public AutoAnnotate()
    {
      LicenseManager.Validate(typeof(AutoAnnotate), this);
    }

    /// <summary>
    /// Loads all the properties from the XML file.
    /// </summary>
    /// <param name="pXMLMarkup">the IBPXMLMarkup object containing the properties.</param>
    public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
    {
      try
      {
        string elName = pXMLMarkup.GetCurrentElementName();
        bool init = false;
        // Reading starts on the Process element and loops until it comes back to an element named
        // Process after the first, so the child elements between are consumed in any order.
        while (!init || elName != "Process")
        {
          if (elName == "Process")
          {
            Name = pXMLMarkup.ReadAttribute("Name");
            init = true;
          }
          else if (elName == "PageRange")
          {
            string pageRange = pXMLMarkup.ReadAttribute("Range");
            PageRange.Range = pageRange;
          }
          else if (elName == "Annotation")
          {
            regexpNames.Add(pXMLMarkup.ReadAttribute("Name"));
            regexps.Add(pXMLMarkup.ReadAttribute("Regexp"));
            string matchCase = pXMLMarkup.ReadAttribute("MatchCase");
            // Convert.ToBoolean throws on text other than True or False, and null gives false.
            cases.Add(Convert.ToBoolean(matchCase));
          }
          else if (elName == "AnnotationType")
          {
            string annot_type = pXMLMarkup.ReadData();
            if (annot_type == "Highlight")
              this.annotationType = BPAnnotationTypeEx.bpAnnotationTypeHighlight;
            else if (annot_type == "Strikeout")
              this.annotationType = BPAnnotationTypeEx.bpAnnotationTypeStrikeout;
            else if (annot_type == "Underline")
              this.annotationType = BPAnnotationTypeEx.bpAnnotationTypeUnderline;
            else
              this.annotationType = BPAnnotationTypeEx.bpAnnotationTypeRedaction;
          }
          else if (elName == "Color")
            color = ColorFromString(pXMLMarkup.ReadData());
          else if (elName == "AnnotationError")
            this.useError = Convert.ToBoolean(pXMLMarkup.ReadData());
          else if (elName == "AnnotationProtection")
            this.protection = (AnnotationProtection)Enum.Parse(typeof(AnnotationProtection), pXMLMarkup.ReadData());

          pXMLMarkup.ReadToNextElement();
          elName = pXMLMarkup.GetCurrentElementName();
        }
      }
      catch (Exception e)
      {
        // Any read failure surfaces to the host as a COM error with this HRESULT and the inner
        // message only.
        throw new COMException(e.Message, -2147221502);
      }
    }

    /// <summary>
    /// This function applies regular expressions to the page and node and adds the match
    /// as an embedded annotation.  This function assumes all regular expression match offsets are
    /// based on the raw text file within the provided page or node.
    /// </summary>
    /// <param name="pContext">the current page or zone object</param>
    /// <returns>False on an error.</returns>
    protected override bool OnProcess(IBPContext pContext)
    {
      bool containsImages = true;
      var page = pContext.Page;
      if (page == null)
      {
        // Could not retrieve the page - so stop
        return true; // continue processing
      }

      // Get the text information
      if (page.Text == null)
      {
        PrintWarningMessage(Resources.NoTextFound, page);
        return true; // continue processing
      }

      // Without both a locations file and an image, annotations are still written but carry no
      // rectangles.
      if (page.Locations == null || page.Image == null)
      {
        // No locations file to process - we will proceed without locations
        containsImages = false;
      }

      try
      {
        string pageText = File.ReadAllText(page.Text.Filename);
        string textFilename = page.Text.Filename;
        AnnotationSerializer spooler;

        // Find where to store the annotations file
        string directoryName = Path.GetDirectoryName(textFilename);
        string shortName = Path.GetFileNameWithoutExtension(textFilename);
        string imageRootName = Path.Combine(directoryName, shortName);

        // Try to retrieve the location file and set up the searching facilties
        string locationsFilename = string.Empty;
        if (containsImages)
        {
          locationsFilename = page.Locations.Filename;
        }

        // Annotations are appended to an existing file; when the page has none, a .bxa beside the
        // text file is created and attached to the page before any match is found.
        if (page.Annotations != null)
        {
          if (page.Annotations.Filename != null)
          {
            spooler = new AnnotationSerializer(page.Annotations.Filename);
          }
          else
          {
            string annotationsFilename = imageRootName + ".bxa";
            spooler = new AnnotationSerializer(annotationsFilename);
            page.Annotations.Filename = annotationsFilename;
          }
        }
        else
        {
          // Else commit the annotations directly
          string annotationsFilename = imageRootName + ".bxa";
          spooler = new AnnotationSerializer(annotationsFilename);
          IBPAnnotationFile imageAnn = CreateAnnotationFile();
          imageAnn.Filename = annotationsFilename;
          page.Annotations = imageAnn;
        }

        // Add the annotations to the spooler
        List<Annotation> annotations = new List<Annotation>();

        // Perform the expression matching
        if (this.regexps.Count > 0)
        {
          if (containsImages)
          {
            // Setup the locations searching facilities
            wordImageLocs = LocationHelpers.GetWordImageLocs(locationsFilename);
          }

          // Word offsets are rebuilt from the same text the patterns run over, so match offsets
          // and word offsets share one coordinate space.
          wordTextLocs = LocationHelpers.GetWordTextLocs(pageText);
        }
        else
        {
          // With no patterns configured the spooler is left open and nothing is written.
          return true;
        }

        for (int i = 0; i < this.regexps.Count; i++)
        {
          Regex r;
          // Tokens in each pattern are resolved per page, so a pattern may differ from page to
          // page.
          if (this.cases[i])
            r = new Regex(ResolveTokens(pContext, this.regexps[i]));
          else
            r = new Regex(ResolveTokens(pContext, this.regexps[i]), RegexOptions.IgnoreCase);

          MatchCollection matches = r.Matches(pageText);
          // One group number means only group 0, the whole match; otherwise only the numbered
          // groups are annotated, so a pattern can mark part of what it matches.
          if (r.GetGroupNumbers().Length == 1)
          {
            // No subexpressions present
            foreach (Match m in matches)
            {
              // Zero-length matches would give End before Start, so they are skipped.
              if (m.Length < 1)
                continue;

              // Found a match, create the annotation
              LinkedAnnotation match = CreateAnnotation(m.Index, m.Index + m.Length - 1, containsImages, m.Value);
              annotations.Add(match);
            }
          }
          else
          {
            // Subexpressions present - annotate each captured group, skipping the whole match.
            foreach (Match m in matches)
            {
              var groups = m.Groups;
              for (int j = 1; j < groups.Count; j++)
              {
                var g = groups[j];
                if (g.Length < 1)
                  continue;

                // Found a match, create the annotation
                LinkedAnnotation annot = CreateAnnotation(g.Index, g.Index + g.Length - 1, containsImages, g.Value);
                annotations.Add(annot);
              }
            }
          }
        }

        // Add annotations
        spooler.AddAnnotations(annotations);

        // All done - close the stream
        spooler.Close();

        return true; // Success - continue processing
      }
      catch (Exception e)
      {
        String message = e.Message;
        throw new COMException(message, -2147221502);
      }
    }

    /// <summary>
    /// Saves all the properties to the XML file.
    /// </summary>
    /// <param name="pXMLMarkup">the IBPXMLMarkup that the process will save to.</param>
    public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
    {
      try
      {
        // Save the page range
        pXMLMarkup.WriteStartElement("PageRange", null);
        pXMLMarkup.WriteAttribute("Range", PageRange.Range);
        pXMLMarkup.WriteEndElement();

        // Save the regular expressions
        pXMLMarkup.WriteStartElement("Annotations", null);
        if (regexps != null)
        {
          // MatchCase is written as True or False so a reload restores it through Convert.ToBoolean.
          for (int i = 0; i < regexps.Count; i++)
          {
            pXMLMarkup.WriteStartElement("Annotation", null);
            pXMLMarkup.WriteAttribute("Name", this.regexpNames[i]);
            pXMLMarkup.WriteAttribute("Regexp", this.regexps[i]);
            pXMLMarkup.WriteAttribute("MatchCase", this.cases[i].ToString());
            pXMLMarkup.WriteEndElement();
          }
        }
        pXMLMarkup.WriteEndElement();

        if (this.annotationType == BPAnnotationTypeEx.bpAnnotationTypeHighlight)
          pXMLMarkup.WriteStartElement("AnnotationType", "Highlight");
        else if (annotationType == BPAnnotationTypeEx.bpAnnotationTypeStrikeout)
          pXMLMarkup.WriteStartElement("AnnotationType", "Strikeout");
        else if (annotationType == BPAnnotationTypeEx.bpAnnotationTypeUnderline)
          pXMLMarkup.WriteStartElement("AnnotationType", "Underline");
        else
          pXMLMarkup.WriteStartElement("AnnotationType", "Redaction");

        // Save the color
        pXMLMarkup.WriteStartElement("Color", ColorToString(color));
        pXMLMarkup.WriteStartElement("AnnotationError", this.useError.ToString());
        pXMLMarkup.WriteStartElement("AnnotationProtection", this.protection.ToString());
      }
      catch (Exception e)
      {
        String message = e.Message;
        throw new COMException(message, -2147221502);
      }
    }

    private LinkedAnnotation CreateAnnotation(int start, int end, bool imageExists)
    {
      return CreateAnnotation(start, end, imageExists, String.Empty);
    }

    /// <summary>
    /// Define an annotation given the passed in coordinates
    /// </summary>
    /// <param name="text">Text value of the annotation</param>
    private LinkedAnnotation CreateAnnotation(int start, int end, bool imageExists, String text)
    {

      LinkedAnnotation annot = new LinkedAnnotation();
      annot.AnnotationType = this.annotationType;
      annot.Color = this.color;
      annot.Start = start;
      annot.End = end;
      annot.Text = text; ;
      annot.ObnevioData = new LfAnnotationData()
      {
        IsProtected = protection == AnnotationProtection.Protected,
        IsPrivate = protection == AnnotationProtection.Private
      };

      if (imageExists)
      {
        Pair<int, int> wordIndex = FindRegion(start, end);
        for (int i = wordIndex.First; i <= wordIndex.Second; i++)
        {
          // Guards against a locations file with fewer words than the text.
          if (i < this.wordImageLocs.Count)
          {
            Rectangle rect = this.wordImageLocs[i];

            if (useError)
            {
              // Expand rectangle to incorporate error
              int expand = (int)(rect.Height * EXPAND_MULTIPLIER);
              if (expand < EXPAND_MIN)
                expand = EXPAND_MIN;
              
              // Inflate grows each side by the amount, so width and height each grow by twice
              // expand.
              rect.Inflate(expand, expand);
            }

            annot.Rectangles.Add(rect);
          }
        }
      }
      return annot;
    }

    /// <summary>
    /// Finds the region of wordTextLocs that the provided start and end values lie within based on the wordTextLocs default image generation method.
    /// </summary>
    /// <param name="start">the index of the first character</param>
    /// <param name="end">the index of the last character</param>
    private Pair<int, int> FindRegion(int start, int end)
    {
      // For each new match area, search through the list of words
      int index = 0;
      bool found = false;
      // Finds the first word holding start; if start falls in a gap, the scan stops at the next
      // word after it and the match begins there.
      foreach (Pair<int, int> p in this.wordTextLocs)
      {
        if (this.IsBetween(start, p.First, p.Second))
        {
          found = true;
          break;
        }
        else if (p.First > start)
          break;
        index++;
      }

      // Search onwards for the word holding the end of the match
      for (int i = index; i < this.wordTextLocs.Count; i++)
      {
        Pair<int, int> p = this.wordTextLocs[i];
        if (this.IsBetween(end, p.First, p.Second))
          return new Pair<int, int>(index, i);

        if (p.First > end)
        {
          // The end fell in a gap, so step back to the last word before it. When that lies before
          // index and start was in no word, the match lies wholly between words and (0, -1) makes
          // the caller loop run zero times.
          i--;
          if (!found && index > i)
            return new Pair<int, int>(0, -1);

          return new Pair<int, int>(index, i);
        }
      }

      // The end lies past every word, so the region runs to the last word; with an empty list this
      // gives (0, -1).
      return new Pair<int, int>(index, this.wordTextLocs.Count - 1);
    }

    private bool IsBetween(int value, int left, int right)
    {
      return value >= left && value <= right;
    }
  }
}
