/*
 * Runs an external executable for each page and attaches its results to the page. OnProcess builds
 * the command line from the commandLine template, replacing tokens with page file paths, a
 * temporary copy of the page XML, or token-manager values. It then runs the program and waits for
 * it to exit. If a page XML file was written, it is reloaded into the page afterwards, and each
 * enabled output file that exists is linked to the page. LoadProperties and SaveProperties
 * round-trip the configuration that OnProcess depends on. ParsePathArgument resolves the output
 * path templates, and QuoteArgument escapes token values placed in the command line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// This class executes an executable application and updates the Node object
  /// with the output of the application.
  /// </summary>
  [Guid("8253C732-3307-4A9E-ACF1-187CCC4D6545")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("CustomProcess.BPProcessEx.1")]
  [ComVisible(true)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class CustomProcess : BPProcess, IBPProcessEx
  {
    // Private class variables
    string exePath;
    /// <summary>
    /// Argument template for the executable; its tokens are replaced in OnProcess before each run.
    /// </summary>
    string commandLine;

    /// <summary>
    /// Output path templates, which may contain tokens that ParsePathArgument resolves per page.
    /// </summary>
    string textFile;
    string annotationFile;
    string locationsFile;

    /// <summary>
    /// When true, OnProcess links the matching output file to the page, but only if the resolved
    /// path exists after the run.
    /// </summary>
    bool useText;
    bool useAnnotations;
    bool useLocations;

    /// <summary>
    /// Constructor for the CustomProcess object. Verifies the license.
    /// </summary>
    public CustomProcess()
    {
      // LicenseManager.Validate throws on an invalid license, so an unlicensed object fails before
      // any property is registered.
      LicenseManager.Validate(typeof(CustomProcess), this);
      AddProperty("EXECUTABLEPATH", String.Empty);

      AddProperty("COMMANDLINE", String.Empty);

      AddProperty("WRITESTEXT", (bool)false);
      AddProperty("TEXTPATH", String.Empty);

      AddProperty("WRITESANNOTATIONS", (bool)false);
      AddProperty("ANNOTATIONPATH", String.Empty);

      AddProperty("WRITESLOCATIONS", (bool)false);
      AddProperty("LOCATIONPATH", String.Empty);
    }


    /// <summary>
    /// Loads all the properties from the XML file.
    /// </summary>
    /// <param name="pXMLMarkup"> the IBPXMLMarkup object unto which all the properties are saved</param>
    public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
    {
      // Elements are read in the fixed order SaveProperties writes them. Each element is consumed
      // only when the reader is positioned on it, so absent optional elements are simply skipped.
      try
      {
        using (BpXmlReader reader = new BpXmlReader(pXMLMarkup, false))
        {
          if (reader.Name == "Process")
          {
            Name = reader.GetAttribute("Name");
            reader.Read();

            if (reader.Name == "PageRange")
            {
              PageRange.Range = reader.GetAttribute("Range");
              reader.Read();
            }

            if (reader.Name == "ExePath")
              exePath = reader.ReadElementContentAsString();

            if (reader.Name == "Arguments")
              commandLine = reader.ReadElementContentAsString();

            // String equality with true.ToString() is case-sensitive, so only "True" sets the
            // flag; "true" or any other text leaves it false.
            if (reader.Name == "WritesText")
              this.useText = (reader.ReadElementString() == true.ToString());

            if (reader.Name == "TextPath")
              this.textFile = reader.ReadElementContentAsString();

            if (reader.Name == "WritesAnnotations")
              this.useAnnotations = (reader.ReadElementString() == true.ToString());

            if (reader.Name == "AnnotationPath")
              this.annotationFile = reader.ReadElementContentAsString();

            if (reader.Name == "WritesLocations")
              this.useLocations = (reader.ReadElementString() == true.ToString());

            // Both names are accepted; SaveProperties writes LocationsPath.
            if (reader.Name == "LocationPath" || reader.Name == "LocationsPath")
              this.locationsFile = reader.ReadElementContentAsString();

            reader.ReadEndElement();
          }
        }
      }
      catch (Exception e)
      {
        // Any failure reaches the COM caller as a COMException carrying the original message and a
        // fixed error code.
        throw new COMException(e.Message, -2147221498);
      }
    }

    /// <summary>
    /// Launches an executable assigning the page's output to the current page or a new page
    /// </summary>
    /// <param name="context">context holding the page to be processed</param>
    /// <returns>returns false on an error</returns>
    protected override bool OnProcess(IBPContext context)
    {
      try
      {
        IBPPageEx page = context.Page;
        // Without a page there is nothing to run against, so returning true lets the batch
        // continue.
        if (page == null)
        {
          // Finished process - continue
          return true;
        }

        // Check to see if the filename is valid
        if (String.IsNullOrEmpty(exePath) || !File.Exists(exePath))
        {
          // A missing or nonexistent executable is reported as an error status message on the
          // page, yet true is returned so the batch is not halted.
          PrintMessage(Resources.CustomProcessBadPath, page.GetStatusMessages(), BPStatusMessageType.bpStatusMessageTypeErr);
          return true;
        }

        // These record whether a temporary page XML file was written, so it can be reloaded and
        // deleted after the run.
        bool useXML = false;
        string xmlFile = string.Empty;

        // Resolve parameters for commandline
        String command = commandLine;
        // Outputs default to the raw templates and are replaced only when a template contains
        // tokens.
        String outText = textFile, outAnnotation = annotationFile, outLocation = locationsFile;

        BPTokenResolver resolver = new BPTokenResolver(page.GetTokenManager());

        List<TokenParserMatch> matches = TokenParser.RetrieveTokens(textFile);
        if (matches.Count > 0)
        {
          outText = ParsePathArgument(matches, textFile, page);
        }

        matches = TokenParser.RetrieveTokens(annotationFile);
        if (matches.Count > 0)
        {
          outAnnotation = ParsePathArgument(matches, annotationFile, page);
        }

        matches = TokenParser.RetrieveTokens(locationsFile);
        if (matches.Count > 0)
        {
          outLocation = ParsePathArgument(matches, locationsFile, page);
        }

        // previousIndex is the first character of the command not yet copied into sb.
        matches = TokenParser.RetrieveTokens(command);
        int previousIndex = 0;

        // Replace package tokens with corresponding values
        StringBuilder sb = new StringBuilder(string.Empty);
        // Example: in a 15-character command with a token at indices 3–9, characters 0–2 are
        // copied, then the replacement is appended, and previousIndex becomes 10. After the loop,
        // characters 10–14 are appended.
        if (matches.Count > 0)
        {
          foreach (var match in matches)
          {
            if (match.TokenName == Resources.CustomProcessImageFileToken)
            {
              // With no image, the token is removed and nothing is inserted in its place.
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));
              if (page.Image != null)
              {
                sb.Append(page.Image.Filename);
              }
            }
            else if (match.TokenName == Resources.CustomProcessTextFileToken)
            {
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));
              // If the page has no text object, an empty one is created and nothing is inserted.
              // An existing non-empty filename is inserted unquoted.
              if (page.Text == null)
              {
                page.Text = CreateTextFile();
              }
              else if (page.Text.Filename != string.Empty)
              {
                sb.Append(page.Text.Filename);
              }
            }
            else if (match.TokenName == Resources.CustomProcessAnnotationFileToken)
            {
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));
              if (page.Annotations == null)
              {
                page.Annotations = CreateAnnotationFile();
              }
              else if (page.Annotations.Filename != string.Empty)
              {
                sb.Append(page.Annotations.Filename);
              }
            }
            else if (match.TokenName == Resources.CustomProcessPageXMLToken)
            {
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));

              // Save the file to a temporary location, to send to the executable
              useXML = true;
              // The page XML is written under a random name in the temp folder, and that path
              // replaces the token unquoted.
              xmlFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
              StreamWriter sw = new StreamWriter(xmlFile);
              sw.Write(page.XML);
              sw.Close();
              sb.Append(xmlFile);
            }
            else if (match.TokenName == Resources.CustomProcessPagePathToken)
            {
              // If we have an image, we must have a folder path
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));
              if (page.Image != null)
              {
                // The page path token becomes the directory of the image file.
                sb.Append(Path.GetDirectoryName(page.Image.Filename));
              }
            }
            else if (resolver.IsToken(match.TokenName))
            {
              sb.Append(command.Substring(previousIndex, match.StartIndex - previousIndex));
              // Other known tokens are resolved by wrapping the name in the token delimiters. The
              // value is escaped with the text built so far, so QuoteArgument can tell whether a
              // quote is already open.
              string tokenValue = resolver.ResolveTokens(Resources.TokenStartChar + match.TokenName + Resources.TokenEndChar);
              sb.Append(QuoteArgument(tokenValue, sb.ToString()));
            }
            else
            {
              // Else treat it as a normal match
              sb.Append(command.Substring(previousIndex, match.EndIndex - previousIndex + 1));
            }

            // Moving past the token's last character keeps both replaced tokens and unknown
            // tokens, which the else branch copies verbatim with their delimiters, from being
            // copied twice.
            previousIndex = match.EndIndex + 1;
          }
          // Appends the text after the last token. The enclosing check guarantees matches is not
          // empty.
          sb.Append(command.Substring(matches[matches.Count - 1].EndIndex + 1));
          command = sb.ToString();
        }

        // Execute the process synchronously without window creation.
        System.Diagnostics.Process proc = new System.Diagnostics.Process();
        // The program runs without a shell or window, and WaitForExit blocks until it ends. Its
        // exit code is not inspected.
        proc.StartInfo.FileName = exePath;
        proc.StartInfo.Arguments = command;
        proc.StartInfo.CreateNoWindow = true;
        proc.StartInfo.UseShellExecute = false;
        proc.Start();
        proc.WaitForExit();

        // Delay load the XML if one was generated
        if (useXML && File.Exists(xmlFile))
        {
          // The XML is reloaded into the page only if the program left the file non-empty. The
          // temporary file is deleted either way.
          StreamReader sr = new StreamReader(xmlFile);
          if (!string.IsNullOrEmpty(sr.ReadToEnd()))
          {
            IBPXMLMarkup xmlmarkup = CreateXmlMarkup();
            xmlmarkup.OpenFile(xmlFile);
            page.LoadProperties(xmlmarkup);
            xmlmarkup.Close();
          }
          sr.Close();
          File.Delete(xmlFile);
        }

        // Load output files
        if (this.useText && File.Exists(outText))
        {
          // Missing page objects are created first so the resolved output path can be assigned to
          // them.
          if (page.Text == null)
          {
            page.Text = CreateTextFile();
          }
          page.Text.Filename = outText;
        }

        if (this.useAnnotations && File.Exists(outAnnotation))
        {
          if (page.Annotations == null)
          {
            page.Annotations = CreateAnnotationFile();
          }
          page.Annotations.Filename = outAnnotation;
        }

        if (this.useLocations && File.Exists(outLocation))
        {
          if (page.Locations == null)
          {
            page.Locations = CreateLocationFile();
          }
          page.Locations.Filename = outLocation;
        }

        return true; // Success

      }
      catch (Exception e)
      {
        throw new COMException(e.Message, -2147221498);
      }
    }

    /// <summary>
    /// Saves all the properties to the XML file.
    /// </summary>
    /// <param name="pXMLMarkup">the IBPXMLMarkup object that holds all the saved properties</param>
    public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
    {
      // Writes elements in the order LoadProperties reads them. Path elements are written only
      // when their flag is true, which matches the optional reads.
      try
      {
        // Save the file, commandline, and options
        pXMLMarkup.WriteStartElement("ExePath", this.exePath);
        pXMLMarkup.WriteStartElement("Arguments", this.commandLine);

        // Save the output settings
        pXMLMarkup.WriteStartElement("WritesText", this.useText.ToString());
        if (this.useText)
        {
          pXMLMarkup.WriteStartElement("TextPath", this.textFile);
        }

        pXMLMarkup.WriteStartElement("WritesAnnotations", this.useAnnotations.ToString());
        if (this.useAnnotations)
        {
          pXMLMarkup.WriteStartElement("AnnotationPath", this.annotationFile);
        }

        pXMLMarkup.WriteStartElement("WritesLocations", this.useLocations.ToString());
        if (this.useLocations)
        {
          // Written as LocationsPath, one of the two names LoadProperties accepts.
          pXMLMarkup.WriteStartElement("LocationsPath", this.locationsFile);
        }
      }
      catch (Exception e)
      {
        throw new COMException(e.Message, -2147221498);
      }
    }

    /// <summary>
    /// Encodes a value as a single command line argument, adding surrounding quotes
    /// unless the preceding command text already opened a quoted section.
    /// </summary>
    /// <param name="value">The value to encode</param>
    /// <param name="preceding">The command text written before the value</param>
    /// <returns>The encoded argument text</returns>
    private static string QuoteArgument(string value, string preceding)
    {
      // Null or empty values are returned as they are, with no quotes added.
      if (string.IsNullOrEmpty(value))
        return value;

      // Scans the preceding text for an unclosed quote. A quote preceded by an odd number of
      // backslashes is escaped and does not toggle the state, so "-a \"x" leaves inQuotes true.
      bool inQuotes = false;
      int slashes = 0;
      foreach (char c in preceding)
      {
        if (c == '\\') { slashes++; continue; }
        if (c == '"' && slashes % 2 == 0)
          inQuotes = !inQuotes;
        slashes = 0;
      }

      StringBuilder sb = new StringBuilder();
      slashes = 0;
      // Uses Windows command-line escaping: backslashes before a quote are doubled, and one more
      // escapes the quote itself. Other backslashes are copied as they are, so a\"b becomes
      // a\\\"b.
      foreach (char c in value)
      {
        if (c == '\\') { slashes++; continue; }
        if (c == '"')
          sb.Append('\\', slashes * 2 + 1).Append('"');
        else
          sb.Append('\\', slashes).Append(c);
        slashes = 0;
      }
      // Trailing backslashes are doubled so they cannot escape the closing quote. For example,
      // C:\dir\ becomes "C:\dir\\".
      sb.Append('\\', slashes * 2);

      // Quotes are added only when the value is not already inside a quoted section.
      return inQuotes ? sb.ToString() : "\"" + sb.ToString() + "\"";
    }

    /// <summary>
    /// Parses the given path argument and returns the corresponding string
    /// </summary>
    /// <param name="tokenMatches">The tokens to parse wihtin pathArgumnt</param>
    /// <param name="input">The provided path to parse</param>
    /// <param name="pBPPage">The BPPage.  Used to resolve existing tokens.</param>
    /// <returns>A string representation of the provided arguments with the tokens resolved</returns>
    private string ParsePathArgument(List<TokenParserMatch> tokenMatches, string input, IBPPageEx pBPPage)
    {
      // Uses the same splice scheme as OnProcess: copy the text up to each token, append its
      // replacement, then advance past the token.
      int previousIndex = 0;
      IBPTokenManager manager = pBPPage.GetTokenManager();
      StringBuilder sb = new StringBuilder();

      // Generate paths
      string pagePath, pageFile;
      // The page path is taken from the image if present, otherwise from the text file, otherwise
      // it is empty.
      if (pBPPage.Image != null)
      {
        pagePath = pBPPage.Image.Filename;
      }
      else if (pBPPage.Text != null)
      {
        pagePath = pBPPage.Text.Filename;
      }
      else
      {
        pagePath = string.Empty;
      }

      // pageFile holds the directory. Example: image C:\scan\p1.tif gives C:\scan and p1, so the
      // new-text-file token yields C:\scan\p1.txt.
      pageFile = string.IsNullOrEmpty(pagePath) ? string.Empty : Path.GetDirectoryName(pagePath);
      string filename = Path.GetFileNameWithoutExtension(pagePath);
      foreach (var match in tokenMatches)
      {
        if (match.TokenName == Resources.CustomProcessPagePathToken)
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          sb.Append(pageFile);
        }
        else if (match.TokenName == Resources.CustomProcessFileToken)
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          sb.Append(filename);
        }
        else if (match.TokenName == Resources.CustomProcessNewTextFileToken)
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          sb.Append(pageFile + "\\" + filename + ".txt");
        }
        else if (match.TokenName == Resources.CustomProcessNewLocationFileToken)
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          sb.Append(pageFile + "\\" + filename + ".loc");
        }
        else if (match.TokenName == Resources.CustomProcessNewAnnotationFileToken)
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          sb.Append(pageFile + "\\" + filename + ".bxa");
        }
        else if (manager.IsToken(match.TokenName))
        {
          sb.Append(input.Substring(previousIndex, match.StartIndex - previousIndex));
          // Other known tokens take their current value from the page's token manager, inserted
          // without escaping.
          var token = manager.GetToken(match.TokenName);
          sb.Append(token.TokenValue);
        }
        else
        {
          // Else treat it as a normal match
          sb.Append(input.Substring(previousIndex, match.EndIndex - previousIndex + 1));
        }

        previousIndex = match.EndIndex + 1;
      }
      // Callers invoke this only when tokenMatches is non-empty, which this indexing relies on.
      sb.Append(input.Substring(tokenMatches[tokenMatches.Count - 1].EndIndex + 1));
      return sb.ToString();
    }
  }
}
