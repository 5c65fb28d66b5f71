/*
 * Runs a configured external program for each page context the batch runtime passes in, and folds
 * the files it leaves behind back into the page. LoadProperties and SaveProperties move the
 * settings through XML elements in one fixed order, kept in the private fields. OnProcess expands
 * tokens in the three output-path templates and in the argument template, launches the program
 * hidden and waits for it. It then reloads the page XML from a temp copy if one was handed out,
 * and attaches or overwrites the page's text, annotation and location files. Every failure in
 * those three overrides is rethrown as a COMException that carries only the message and a fixed
 * error code.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

using Interop.BPINTERFACES10Lib;
using Obnevio;
using Obnevio.QuickFields.Processes.Runtime;

namespace Obnevio.QuickFields.Processes.Runtime
{
    using Obnevio.BatchProcessor.ComponentModel;

    [
      Guid("6BDE0E24-FDC7-4E73-87C4-2A35A63B1AD1"),
      ClassInterface(ClassInterfaceType.None),
      ProgId("CustomProcess10.BPProcessEx.1"),
      ComVisible(true),
      LicenseProvider(typeof(QFLicenseProvider))
    ]
    public partial class CustomProcess : BPProcess, IBPProcessEx
    {
        // settings read by LoadProperties
        string exePath;
        /// <summary>
        /// Argument template as stored; OnProcess expands its tokens into a local copy on every
        /// call, so this value keeps its tokens.
        /// </summary>
        string commandLine;
        /// <summary>
        /// Output-path templates; tokens in them are expanded per page by ParsePathArgument before
        /// OnProcess checks whether the files exist.
        /// </summary>
        string textFile;
        string annotationFile;
        string locationsFile;
        /// <summary>
        /// Flags that decide whether OnProcess picks up each output file after the program exits;
        /// SaveProperties writes a path element only when its flag is set.
        /// </summary>
        bool useText;
        bool useAnnotations;
        bool useLocations;

        #region Constructors

        /// <summary>
        /// License validation comes first, so an unlicensed instance fails during construction,
        /// before any defaults are added.
        /// </summary>
        public CustomProcess()
        {
            System.ComponentModel.LicenseManager.Validate(typeof(CustomProcess), this);

            //Configurable properties
            AddProperty("EXECUTABLEPATH", String.Empty);
            AddProperty("COMMANDLINE", String.Empty);
            AddProperty("WRITESTEXT", false);
            AddProperty("TEXTPATH", String.Empty);
            AddProperty("WRITESANNOTATIONS", false);
            AddProperty("ANNOTATIONPATH", String.Empty);
            AddProperty("WRITESLOCATIONS", false);
            AddProperty("LOCATIONPATH", String.Empty);
        }

        #endregion

        /// <summary>
        /// Reads child elements strictly in sequence: each check sees only the element the reader
        /// now sits on, so any element may be missing. An element that appears out of order is not
        /// matched by the checks that come after it.
        /// </summary>
        public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {
                using (BpXmlReader pGetXMLData = new BpXmlReader(pXMLMarkup, false))
                {
                    // verify that we are loading valid data in the correct "device"
                    if (string.Compare(pGetXMLData.Name, "Process", StringComparison.Ordinal) == 0)
                    {
                        // The Name attribute must be read before Read moves the reader off the
                        // Process element.
                        Name = pGetXMLData.GetAttribute("Name");

                        // Moves onto the first child; PageRange is optional and advances the
                        // reader only when it is present.
                        pGetXMLData.Read();
                        if (pGetXMLData.Name == "PageRange")
                        {
                            PageRange.Range = pGetXMLData.GetAttribute("Range");
                            pGetXMLData.Read();
                        }

                        if (pGetXMLData.Name == "ExePath")
                        {
                            // Reading the content also moves the reader to the next sibling, which
                            // is what lets the following checks see the next element.
                            exePath = pGetXMLData.ReadElementContentAsString();
                        }

                        if (pGetXMLData.Name == "Arguments")
                        {
                            commandLine = pGetXMLData.ReadElementContentAsString();
                        }

                        if (pGetXMLData.Name == "WritesText")
                        {
                            // The flag is true only when the text is exactly "True", the form
                            // bool.ToString writes in SaveProperties; "true" or "1" gives false.
                            useText = (pGetXMLData.ReadElementString() == true.ToString());
                        }

                        if (pGetXMLData.Name == "TextPath")
                        {
                            textFile = pGetXMLData.ReadElementContentAsString();
                        }

                        if (pGetXMLData.Name == "WritesAnnotations")
                        {
                            useAnnotations = (pGetXMLData.ReadElementString() == true.ToString());
                        }

                        if (pGetXMLData.Name == "AnnotationPath")
                        {
                            annotationFile = pGetXMLData.ReadElementContentAsString();
                        }

                        if (pGetXMLData.Name == "WritesLocations")
                        {
                            useLocations = (pGetXMLData.ReadElementString() == true.ToString());
                        }

                        if (pGetXMLData.Name == "LocationPath")
                        {
                            locationsFile = pGetXMLData.ReadElementContentAsString();
                        }

                        // Closes the Process element after the last optional child has been read.
                        pGetXMLData.ReadEndElement();
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception type and stack trace are dropped; only the message
                // reaches the COM caller.
                throw new COMException(e.Message, -2147221498);
            }
        }
        
        // ///////////////////////////////////////////////////////////////////////////////////////
        // Function Name: OnProcess
        //
        /// <summary>
        /// Called by the runtime to process a document.
        /// </summary>
        // ///////////////////////////////////////////////////////////////////////////////////////
        protected override bool OnProcess(IBPContext context)
        {
            try
            {


                IBPPageEx pBPPage = context.Page;
                // With no page there is nothing to run against, so the step reports success
                // without starting the program.
                if (pBPPage == null)
                {
                    return true;
                }

                // A missing or nonexistent executable is reported on the page's status messages,
                // and the method still returns true without launching anything.
                if (String.IsNullOrEmpty(exePath) || !File.Exists(exePath))
                {
                    PrintMessage(Resources.CustomProcessBadPath, pBPPage.GetStatusMessages(), BPStatusMessageType.bpStatusTypeError);
                    return true;
                }

                // Set once a page-XML token has been written to a temp file, so the file is read
                // back after the program exits.
                bool useTempFile = false;

                string tempFile = String.Empty;
                // Each copy starts as the stored template, so a template without tokens passes
                // through unchanged.
                string parsedCommandLine = commandLine;
                String parsedTText = textFile;
                String parsedAnnotations = annotationFile;
                String parsedLocations = locationsFile;

                // The resolver serves only the argument template; path templates use the page's
                // token manager directly in ParsePathArgument.
                var resolver = new BPTokenResolver(pBPPage.GetTokenManager());

                List<TokenParserMatch> tokenParserMatches = TokenParser.RetrieveTokens(textFile);
                if (tokenParserMatches.Count > 0)
                {
                    parsedTText = ParsePathArgument(tokenParserMatches, textFile, pBPPage);
                }

                tokenParserMatches = TokenParser.RetrieveTokens(annotationFile);
                if (tokenParserMatches.Count > 0)
                {
                    parsedAnnotations = ParsePathArgument(tokenParserMatches, annotationFile, pBPPage); ;
                }

                tokenParserMatches = TokenParser.RetrieveTokens(locationsFile);
                if (tokenParserMatches.Count > 0)
                {
                    parsedLocations = ParsePathArgument(tokenParserMatches, locationsFile, pBPPage); ;
                }

                tokenParserMatches = TokenParser.RetrieveTokens(parsedCommandLine);

                // parsedIndex marks the first character not yet copied. Each branch copies the
                // literal text before the token, then appends its replacement. EndIndex is
                // inclusive, so parsedIndex then moves one past it.
                int parsedIndex = 0;
                StringBuilder parsedCommandLineStringBuilder = new StringBuilder(string.Empty);
                if (tokenParserMatches.Count > 0)
                {
                    foreach (TokenParserMatch match in tokenParserMatches)
                    {
                        if (match.TokenName == Resources.CustomProcessImageFileToken)
                        {
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            if (pBPPage.Image != null)
                            {
                                // If the page has no image, the token is replaced by nothing.
                                parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, pBPPage.Image.Filename));
                            }
                        }
                        else if (match.TokenName == Resources.CustomProcessTextFileToken)
                        {
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            // When the page has no text object, one is created and attached, but
                            // nothing is appended for this token; a text object with an empty file
                            // name also appends nothing.
                            if (pBPPage.Text == null)
                            {
                                pBPPage.Text = CreateTextFile();
                            }
                            else if (pBPPage.Text.Filename != string.Empty)
                            {
                                parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, pBPPage.Text.Filename));
                            }
                        }
                        else if (match.TokenName == Resources.CustomProcessAnnotationFileToken)
                        {
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            if (pBPPage.Annotations == null)
                            {
                                pBPPage.Annotations = CreateAnnotationFile();
                            }
                            else if (pBPPage.Annotations.Filename != string.Empty)
                            {
                                parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, pBPPage.Annotations.Filename));
                            }
                        }
                        else if (match.TokenName == Resources.CustomProcessPageXMLToken)
                        {
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            // Each occurrence of this token writes the page XML to a new random
                            // file in the temp directory, but only the last path is kept for the
                            // read-back after exit.
                            useTempFile = true;
                            tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                            StreamWriter sw = new StreamWriter(tempFile);
                            sw.Write(pBPPage.XML);
                            sw.Close();
                            parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, tempFile));
                        }
                        else if (match.TokenName == Resources.CustomProcessPagePathToken)
                        {
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            if (pBPPage.Image != null)
                            {
                                // Substitutes the folder of the page image, e.g. C:\scan for
                                // C:\scan\p1.tif.
                                parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, Path.GetDirectoryName(pBPPage.Image.Filename)));
                            }
                        }
                        else if (resolver.IsToken(match.TokenName))                                               
                        {
                            // Other names the token manager knows are wrapped again in the start
                            // and end characters and resolved as a full token string.
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.StartIndex - parsedIndex));
                            parsedCommandLineStringBuilder.Append(FormatArgument(parsedCommandLine, match.StartIndex, resolver.ResolveTokens(Resources.TokenStartChar + match.TokenName + Resources.TokenEndChar)));
                        }
                        else
                        {
                            // An unrecognised token is copied verbatim, delimiters included, so it
                            // reaches the program unchanged.
                            parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(parsedIndex, match.EndIndex - parsedIndex + 1));
                        }
                        parsedIndex = match.EndIndex + 1;
                    }
                    // Appends the text after the final token; e.g. a match spanning 3..9 in a
                    // 12-character template copies 0..2 first, then the replacement, then
                    // characters 10 and 11.
                    parsedCommandLineStringBuilder.Append(parsedCommandLine.Substring(tokenParserMatches[tokenParserMatches.Count - 1].EndIndex + 1));
                    parsedCommandLine = parsedCommandLineStringBuilder.ToString();
                }

                // With UseShellExecute off, FileName is started directly and no console window
                // appears. WaitForExit blocks with no timeout, and the exit code is not examined;
                // only the files left behind are used.
                Process newProcess = new Process();
                newProcess.StartInfo.FileName = exePath;
                newProcess.StartInfo.Arguments = parsedCommandLine;
                newProcess.StartInfo.CreateNoWindow = true;
                newProcess.StartInfo.UseShellExecute = false;
                newProcess.Start();
                newProcess.WaitForExit();

                // The page is reloaded only when the temp file still exists and is non-empty, so
                // the program's edits to the XML replace the page's properties.
                if (useTempFile && File.Exists(tempFile))
                {
                    StreamReader sr = new StreamReader(tempFile);
                    if (!string.IsNullOrEmpty(sr.ReadToEnd()))
                    {
                        IBPXMLMarkup xml = CreateXmlMarkup();
                        xml.OpenFile(tempFile);
                        pBPPage.LoadProperties(xml);
                        xml.Close();
                    }

                    sr.Close();
                }

                if (useText && File.Exists(parsedTText))
                {
                    // A page without a usable text file gets a new text object that points at the
                    // produced file in place; otherwise the produced file overwrites the page's
                    // existing text file.
                    if (pBPPage.Text == null || string.IsNullOrEmpty(pBPPage.Text.Filename))
                    {
                        pBPPage.Text = CreateTextFile();
                        pBPPage.Text.Filename = parsedTText;
                    }
                    else
                    {
                        File.Copy(parsedTText, pBPPage.Text.Filename, true);
                    }
                }

                if (useAnnotations && File.Exists(parsedAnnotations))
                {
                    // Same rule as for text: attach the produced annotation file by reference, or
                    // copy it over the existing one.
                    if (pBPPage.Annotations == null || string.IsNullOrEmpty(pBPPage.Annotations.Filename))
                    {
                        pBPPage.Annotations = CreateAnnotationFile();
                        pBPPage.Annotations.Filename = parsedAnnotations;
                    }
                    else
                    {
                        File.Copy(parsedAnnotations, pBPPage.Annotations.Filename, true);
                    }
                }

                if (useLocations && File.Exists(parsedLocations))
                {
                    // Unlike text and annotations, only a null locations object triggers
                    // attachment; an existing one with an empty file name goes to File.Copy.
                    if (pBPPage.Locations == null)
                    {
                        pBPPage.Locations = CreateLocationFile();
                        pBPPage.Locations.Filename = parsedLocations;
                    }
                    else
                    {
                        File.Copy(parsedLocations, pBPPage.Locations.Filename, true);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including one while starting the process or copying files, leaves
                // the page partly updated before being rethrown as a COMException.
                throw new COMException(e.Message, -2147221498);
            }
        }

        /// <summary>
        /// Writes the elements in the order LoadProperties expects; path elements are omitted when
        /// their flag is false, which the loader tolerates because each element is optional there.
        /// </summary>
        public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {
                pXMLMarkup.WriteStartElement("ExePath", exePath);
                pXMLMarkup.WriteStartElement("Arguments", commandLine);
                pXMLMarkup.WriteStartElement("WritesText", useText.ToString());
                if(useText)
                {
                    pXMLMarkup.WriteStartElement("TextPath", textFile);
                }
                pXMLMarkup.WriteStartElement("WritesAnnotations", useAnnotations.ToString());
                if (useAnnotations)
                {
                    pXMLMarkup.WriteStartElement("AnnotationPath", annotationFile);
                }
                pXMLMarkup.WriteStartElement("WritesLocations", useLocations.ToString());
                if (useLocations)
                {
                    pXMLMarkup.WriteStartElement("LocationPath", locationsFile);
                }
            }
            catch (Exception e)
            {
                throw new COMException(e.Message, -2147221498);
            }
        }

        /// <summary>
        /// Makes a value safe to splice into a Windows argument string. Quotes before position are
        /// counted to tell whether the token already sits inside a quoted span; if it does, no
        /// outer quotes are added, but escaping still applies.
        /// </summary>
        private static string FormatArgument(string commandLine, int position, string value)
        {
            // A null or empty value comes back as is, so the token drops out of the command line.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            bool quoted = false;
            // Every quote character toggles the state, whether or not it is escaped with a
            // backslash.
            for (int i = 0; i < position && i < commandLine.Length; i++)
            {
                if (commandLine[i] == '"')
                {
                    quoted = !quoted;
                }
            }

            // Plain values need no change, e.g. C:\scan\p1.tif outside quotes is returned
            // unchanged.
            if (!quoted && value.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
            {
                return value;
            }

            StringBuilder result = new StringBuilder();
            if (!quoted)
            {
                result.Append('"');
            }

            int backslashes = 0;
            foreach (char c in value)
            {
                // Backslashes are held back, because their escaping depends on what follows: they
                // stay literal before ordinary characters and are doubled before a quote or the
                // end.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (c == '"')
                {
                    // n backslashes before a quote become 2n+1, so a"b becomes "a\"b" and the
                    // quote survives parsing as a literal.
                    result.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    result.Append('\\', backslashes);
                }
                result.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so they cannot escape the closing quote: C:\My Dir\
            // becomes "C:\My Dir\\".
            result.Append('\\', backslashes * 2);
            if (!quoted)
            {
                result.Append('"');
            }
            return result.ToString();
        }

        /// <summary>
        /// Expands a path template against the current page; callers only pass a non-empty match
        /// list, which the final Substring relies on. The base name comes from the page image, or
        /// from the text file when there is no image.
        /// </summary>
        private String ParsePathArgument(List<TokenParserMatch> tokenMatches, String input, IBPPageEx pBPPage)
        {
            // check for tokens			
            int parsedIndex = 0;

            IBPTokenManager TokenManager = pBPPage.GetTokenManager();
            StringBuilder parsedPath = new StringBuilder();

            string existingPath;
            if (pBPPage.Image != null)
            {
                existingPath = pBPPage.Image.Filename;
            }
            else if (pBPPage.Text != null)
            {
                existingPath = pBPPage.Text.Filename;
            }
            else
            {
                existingPath = string.Empty;
            }

            // Without an image or text file, directory and base name are both empty, so a new-text
            // token yields \.txt.
            var directoryPath = string.IsNullOrEmpty(existingPath) ? string.Empty : Path.GetDirectoryName(existingPath);

            var filename = Path.GetFileNameWithoutExtension(existingPath);
            foreach (TokenParserMatch match in tokenMatches)
            {
                if (match.TokenName == Resources.CustomProcessPagePathToken)
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    parsedPath.Append(directoryPath);
                }
                else if (match.TokenName == Resources.CustomProcessFileToken)
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    parsedPath.Append(filename);
                }
                else if (match.TokenName == Resources.CustomProcessNewTextFileToken)
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    // For image C:\scan\p1.tif this produces C:\scan\p1.txt; the location and
                    // annotation tokens use .loc and .bxa the same way.
                    parsedPath.Append(directoryPath + @"\" + filename + ".txt");
                }
                else if (match.TokenName == Resources.CustomProcessNewLocationFileToken)
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    parsedPath.Append(directoryPath + @"\" + filename + ".loc");
                }
                else if (match.TokenName == Resources.CustomProcessNewAnnotationFileToken)
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    parsedPath.Append(directoryPath + @"\" + filename + ".bxa");
                }
                else if (TokenManager.IsToken(match.TokenName))
                {
                    parsedPath.Append(input.Substring(parsedIndex, match.StartIndex - parsedIndex));
                    IBPToken token = TokenManager.GetToken(match.TokenName);
                    // Other token-manager tokens are replaced by their current value, looked up by
                    // the bare name without delimiters.
                    parsedPath.Append(token.TokenValue);
                }
                else
                {
                    // An unknown token is kept verbatim, delimiters included, exactly as in the
                    // command-line loop.
                    parsedPath.Append(input.Substring(parsedIndex, match.EndIndex - parsedIndex + 1));
                }
                parsedIndex = match.EndIndex + 1;
            }

            // Appends whatever text follows the last token, mirroring the tail step used for the
            // argument template.
            parsedPath.Append(input.Substring(tokenMatches[tokenMatches.Count - 1].EndIndex + 1));
            return parsedPath.ToString();
        }
    }
}
