/*
 * Finds text on each page with configured regular expressions and writes one linked annotation per
 * nonempty match, or per nonempty capture group when the pattern has groups, into the page's
 * annotation file. LoadProperties and SaveProperties read and write the settings as XML. When word
 * locations and an image exist, FindRegion maps each annotation's character span to a range of
 * word indices, and CreateAnnotation turns that range into image rectangles, inflated when
 * useError is set. OnProcess fills the word lists before it creates any annotation, and
 * CreateAnnotation relies on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes.Runtime
{
  [ComVisible(true)]
  [ProgId("AutoAnnotate10.BPProcessEx.1")]
  [Guid("E8A30A32-9E13-4FEF-9AEB-E1DFF0157CFC")]
  [ClassInterface(ClassInterfaceType.None)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public partial class AutoAnnotate : AnnotationProcessBase, IBPProcessEx
  {
    // expansion of word boxes when useError is set, and the settings read by LoadProperties
    private static int EXPAND_MIN;
    private static double EXPAND_MULTIPLIER;
    private bool useError;
    private BPAnnotationTypeEx annotationType;
    private AnnotationProtection protection;
    private Color color;
    /// <summary>
    /// regexpNames, regexps and cases are parallel lists: each Annotation element read in
    /// LoadProperties appends one entry to each, and the same index is used in all three.
    /// </summary>
    private List<string> regexpNames;
    private List<string> regexps;
    /// <summary>
    /// Per-page word data, replaced on each OnProcess call. CreateAnnotation uses an index from
    /// wordTextLocs directly as an index into wordImageLocs.
    /// </summary>
    private List<Rectangle> wordImageLocs;
    private List<Obnevio.Collections.Pair<int, int>> wordTextLocs;
    private List<bool> cases;

    static AutoAnnotate()
    {
      EXPAND_MIN = 5;
      EXPAND_MULTIPLIER = 0.1;
    }

    public AutoAnnotate()
      : base()
    {
      annotationType = BPAnnotationTypeEx.bpBlackout;
      color = Color.FromArgb(0, 0, 0);
      regexpNames = new List<string>();
      regexps = new List<string>();
      wordImageLocs = new List<Rectangle>();
      wordTextLocs = new List<Obnevio.Collections.Pair<int, int>>();
      cases = new List<bool>();
      // LicenseManager.Validate throws a LicenseException when no valid license is granted, so
      // construction fails without one.
      System.ComponentModel.LicenseManager.Validate(typeof(AutoAnnotate), this);
    }

    #region Xml handling

    public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
    {
      try
      {
        string currentElement = pXMLMarkup.GetCurrentElementName();
        bool processFound = false;
        // Reads forward until an element named "Process" appears after one has already been seen.
        // Elements before that, including unknown ones, are handled or skipped. The wrapping
        // "Annotations" element is ignored, and only its "Annotation" children are read.
        while (!processFound || currentElement != "Process")
        {
          if (currentElement == "Process")
          {
            this.Name = pXMLMarkup.ReadAttribute("Name");
            processFound = true;
          }
          else if (currentElement == "PageRange")
          {
            string range = pXMLMarkup.ReadAttribute("Range");
            PageRange.Range = range;
          }
          else if (currentElement == "Annotation")
          {
            regexpNames.Add(pXMLMarkup.ReadAttribute("Name"));
            regexps.Add(pXMLMarkup.ReadAttribute("Regexp"));
            string matchCase = pXMLMarkup.ReadAttribute("MatchCase");
            // Convert.ToBoolean accepts "True" or "False" in any case. It returns false for a
            // missing (null) attribute and throws on any other text.
            cases.Add(Convert.ToBoolean(matchCase));

          }
          else if (currentElement == "AnnotationType")
          {
            string annoType = pXMLMarkup.ReadData();
            if (annoType == "Highlight")
            {
              annotationType = BPAnnotationTypeEx.bpHighlight;
            }
            else if (annoType == "Strikeout")
            {
              annotationType = BPAnnotationTypeEx.bpStrikeout;
            }
            else if (annoType == "Underline")
            {
              annotationType = BPAnnotationTypeEx.bpUnderline;
            }
            else
            {
              // Any other value falls back to blackout, including "Redaction", which
              // SaveProperties writes for blackout.
              annotationType = BPAnnotationTypeEx.bpBlackout;
            }
          }
          else if (currentElement == "Color")
          {
            color = ColorFromString(pXMLMarkup.ReadData());
          }
          else if (currentElement == "AnnotationError")
          {
            useError = Convert.ToBoolean(pXMLMarkup.ReadData());
          }
          else if (currentElement == "AnnotationProtection")
          {
            // Enum.Parse throws for a name that is not a member, and the catch below turns that
            // into a COMException.
            protection = (AnnotationProtection)Enum.Parse(typeof(AnnotationProtection), pXMLMarkup.ReadData());
          }
          pXMLMarkup.ReadToNextElement();
          currentElement = pXMLMarkup.GetCurrentElementName();
        }
      }
      catch (Exception ex)
      {
        // Every failure is rethrown as a COMException with this fixed HRESULT. The message is kept
        // but the original exception type is lost.
        throw new COMException(ex.Message, -2147221502);
      }
    }

    #endregion

    /// <summary>
    /// Returns true on every path that does not throw. A page without text gets a warning and is
    /// skipped. A page without locations or an image is still annotated with text offsets but gets
    /// no rectangles.
    /// </summary>
    protected override bool OnProcess(IBPContext pContext)
    {
      bool imageExists = true;
      IBPPageEx pPage = pContext.Page;
      if (pPage == null)
      {
        //it should never get here in normal situations
        return true;
      }
      if (pPage.Text == null)
      {
        PrintWarningMessage(Resources.NoTextFound, pPage);
        return true;
      }
      else
      if (pPage.Locations == null || pPage.Image == null)
      {
        imageExists = false;
      }
      try
      {
        // Regex match offsets are character indices into this string. GetWordTextLocs parses the
        // same string, so both sets of offsets agree.
        string text = File.ReadAllText(pPage.Text.Filename);

        string textFile = pPage.Text.Filename;
        AnnotationSerializer serializer;
        string directory = Path.GetDirectoryName(textFile);
        string name = Path.GetFileNameWithoutExtension(textFile);
        // The path without its extension, so a text file p1.txt gives a default annotation file
        // p1.bxa in the same folder.
        string basename = Path.Combine(directory, name);
        string wordFileName = string.Empty;
        if (imageExists)
        {
          wordFileName = pPage.Locations.Filename;
        }
        // Three cases: reuse the page's named annotation file, name an unnamed one after the text
        // file, or create and attach a new file with that name.
        if (pPage.Annotations != null)
        {
          if (pPage.Annotations.Filename != null)
          {
            serializer = new AnnotationSerializer(pPage.Annotations.Filename);
          }
          else
          {
            string annotFile = basename + ".bxa";
            serializer = new AnnotationSerializer(annotFile);
            pPage.Annotations.Filename = annotFile;
          }
        }
        else
        {
          string annotFile = basename + ".bxa";
          serializer = new AnnotationSerializer(annotFile);
          IBPAnnotationFile annotationFile = CreateAnnotationFile();
          annotationFile.Filename = annotFile;
          pPage.Annotations = annotationFile;
        }

        List<Annotation> newAnnotations = new List<Annotation>();
        //
        //For each regular expression find and annotate on them
        //
        if (regexps.Count > 0)
        {
          if (imageExists)
          {
            wordImageLocs = Obnevio.BatchProcessor.LocationHelpers.GetWordImageLocs(wordFileName);

            //reads all the image bounding boxes from the word file
            //each contiguous chunk of OCR data is one word location
            //these are the locs we will use to draw our annotations
          }


          wordTextLocs = Obnevio.BatchProcessor.LocationHelpers.GetWordTextLocs(text);

          //read all the start positions of words in a recognition file
          //each contiguous piece of OCR data is treated as a word for the purpose of isolating annotation segments
          //This one file will be used to set the appropriate regions for each regular expression below
        }
        else
        {
          // With no patterns the process ends here and nothing is serialized, though the page may
          // already have had an annotation file assigned above.
          return true;
        }
        for (int i = 0; i < regexps.Count; i++)
        {
          Regex rx;
          if (cases[i])
          {
            // Each pattern passes through ResolveTokens with the current context before it is
            // compiled, so the same pattern can differ from page to page.
            rx = new Regex(ResolveTokens(pContext, regexps[i]));
          }
          else
          {
            rx = new Regex(ResolveTokens(pContext, regexps[i]), RegexOptions.IgnoreCase);
          }
          MatchCollection matches = rx.Matches(text);

          // A length of 1 means the pattern has only group 0, the whole match. Otherwise only
          // groups 1 and up are annotated. For example, (\d{3})-(\d{4}) matching "555-1234" at
          // index 10 gives spans 10..12 and 14..17, and the hyphen is left unmarked.
          if (rx.GetGroupNumbers().Length == 1)//no groups
          {
            foreach (System.Text.RegularExpressions.Match match in matches)
            {
              // Zero-length matches, such as those a pattern like \d* finds between digits, are
              // skipped.
              if (match.Length >= 1)
              {
                // End is inclusive: a match at index 10 with length 3 gives 10..12, which is what
                // FindRegion's inclusive comparisons expect.
                LinkedAnnotation annotation = CreateAnnotation(match.Index, match.Index + match.Length - 1, imageExists, match.Value);
                newAnnotations.Add(annotation);
              }
            }
          }
          else
          {
            //discard 0 since that is our entire match we used above
            foreach (System.Text.RegularExpressions.Match match in matches)
            {
              GroupCollection groups = match.Groups;
              for (int k = 1; k < groups.Count; k++)
              {
                System.Text.RegularExpressions.Group group = groups[k];
                // An optional group that did not take part in the match has length 0 and is
                // skipped. For a repeated group, only its last capture is used.
                if (group.Length >= 1)
                {
                  LinkedAnnotation annotation =
                    CreateAnnotation(group.Index, group.Index + group.Length - 1, imageExists, group.Value);
                  newAnnotations.Add(annotation);
                }
              }
            }
          }
        }//for each regexp
        // Annotations from all patterns are added in one call, then the serializer is closed.
        serializer.AddAnnotations(newAnnotations);
        serializer.Close();
        return true;
      }
      catch (Exception ex)
      {
        throw new COMException(ex.Message, -2147221502);
      }
    }

    /// <summary>
    /// Writes the same element names that LoadProperties reads. Blackout is written as "Redaction",
    /// which LoadProperties maps back to blackout through its fallback branch.
    /// </summary>
    public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
    {
      try
      {
        pXMLMarkup.WriteStartElement("PageRange", null);
        pXMLMarkup.WriteAttribute("Range", PageRange.Range);
        pXMLMarkup.WriteEndElement();

        pXMLMarkup.WriteStartElement("Annotations", null);
        if (regexps != null)
        {
          for (int i = 0; i < regexps.Count; i++)
          {
            //Regexp
            pXMLMarkup.WriteStartElement("Annotation", null);
            pXMLMarkup.WriteAttribute("Name", regexpNames[i]);
            pXMLMarkup.WriteAttribute("Regexp", regexps[i]);
            pXMLMarkup.WriteAttribute("MatchCase", cases[i].ToString());
            pXMLMarkup.WriteEndElement();
          }
        }
        pXMLMarkup.WriteEndElement();

        if (annotationType == BPAnnotationTypeEx.bpHighlight)
        {
          pXMLMarkup.WriteStartElement("AnnotationType", "Highlight");
        }
        else if (annotationType == BPAnnotationTypeEx.bpStrikeout)
        {
          pXMLMarkup.WriteStartElement("AnnotationType", "Strikeout");
        }
        else if (annotationType == BPAnnotationTypeEx.bpUnderline)
        {
          pXMLMarkup.WriteStartElement("AnnotationType", "Underline");
        }
        else
        {
          pXMLMarkup.WriteStartElement("AnnotationType", "Redaction");
        }
        pXMLMarkup.WriteStartElement("Color", this.ColorToString(color));
        pXMLMarkup.WriteStartElement("AnnotationError", useError.ToString());
        pXMLMarkup.WriteStartElement("AnnotationProtection", protection.ToString());
      }
      catch (Exception ex)
      {
        throw new COMException(ex.Message, -2147221502);
      }
    }

    private LinkedAnnotation CreateAnnotation(int start, int end, bool imageExists)
    {
      return CreateAnnotation(start, end, imageExists, string.Empty);
    }

    /// <summary>
    /// Copies the current type, color and protection onto the annotation. Protection values other
    /// than Protected and Private leave both flags false.
    /// </summary>
    private LinkedAnnotation CreateAnnotation(int start, int end, bool imageExists, string text)
    {
      LinkedAnnotation annotation = new LinkedAnnotation();
      annotation.AnnotationType = annotationType;
      annotation.Color = color;
      annotation.Start = start;
      annotation.End = end;
      annotation.Text = text;
      annotation.ObnevioData = new LfAnnotationData();
      annotation.ObnevioData.IsProtected = protection == AnnotationProtection.Protected;
      annotation.ObnevioData.IsPrivate = protection == AnnotationProtection.Private;
      if (imageExists)
      {
        Pair<int, int> region = this.FindRegion(start, end);
        // An empty range such as (0, -1) adds no rectangles. Indices past the end of wordImageLocs
        // are skipped.
        for (int i = region.First; i <= region.Second; i++)
        {
          if (i < wordImageLocs.Count)
          {
            // Rectangle is a struct, so inflating this copy leaves the stored word location
            // unchanged.
            Rectangle rect = wordImageLocs[i];
            if (useError)
            {
              // Inflation is 10% of the word height with a floor of EXPAND_MIN: height 80 gives 8,
              // and height 30 gives 3, raised to 5. Inflate applies it on every side, so width and
              // height each grow by twice that amount.
              int expand = (int)(rect.Height * EXPAND_MULTIPLIER);
              if (expand < EXPAND_MIN)
              {
                expand = EXPAND_MIN;
              }
              rect.Inflate(expand, expand);
            }
            annotation.Rectangles.Add(rect);
          }

        }
      }
      return annotation;
    }

    /// <summary>
    /// Relies on wordTextLocs holding inclusive start and end offsets in ascending order. With
    /// words (0,4), (6,10) and (12,15), span 7..13 gives (1,2). Span 5..5, lying in a gap, gives
    /// (0,-1), an empty range. A start beyond every word gives (Count, Count-1), also empty.
    /// </summary>
    private Pair<int, int> FindRegion(int start, int end)
    {
      int startRegion = 0;
      bool region = false;
      foreach (Pair<int, int> locs in wordTextLocs)
      {
        if (IsBetween(start, locs.First, locs.Second))
        {
          region = true;
          break;
        }
        // The start lies in a gap or before the first word, so the region begins with the next
        // word.
        if (locs.First > start)
        {
          break;
        }
        startRegion++;
      }
      for (int i = startRegion; i < wordTextLocs.Count; i++)
      {
        Pair<int, int> locs = wordTextLocs[i];
        if (IsBetween(end, locs.First, locs.Second))
        {
          return new Pair<int, int>(startRegion, i);
        }
        if (locs.First > end)
        {
          // The end lies in a gap, so the region stops at the previous word. If that word comes
          // before the start word, the span touches no word and an empty range is returned.
          i--;
          if (!region && startRegion > i)
          {
            return new Pair<int, int>(0, -1);
          }
          return new Pair<int, int>(startRegion, i);
        }
      }
      return new Pair<int, int>(startRegion, wordTextLocs.Count - 1);
    }

    private bool IsBetween(int value, int left, int right)
    {
      return (value >= left && value <= right);
    }
  }
}
