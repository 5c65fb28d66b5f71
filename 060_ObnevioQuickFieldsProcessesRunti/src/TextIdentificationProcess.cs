/*
 * Checks the current page's text file against a list of regular expressions and writes one token,
 * named after the process. The token's value is "True" only when every expression matches
 * somewhere in the text. LoadProperties fills three index-aligned lists from Search elements,
 * SaveProperties writes them back, and OnProcess refuses to run after a failed load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
    [System.Runtime.InteropServices.GuidAttribute("FBC4F462-1F72-4D87-A04E-ADD763D8CDFC")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ProgId("TextIdentification10.BPProcessEx.1"), System.Runtime.InteropServices.ComVisibleAttribute(true),
    LicenseProvider(typeof(QFLicenseProvider))]
    public class TextIdentificationProcess : BPProcess, IBPProcessEx
    {
        /// <summary>
        /// Index-aligned with regexps and matchCases: entry i of each list describes the same
        /// Search element.
        /// </summary>
        private List<string> regexpNames;
        /// <summary>
        /// Stored as pattern strings and compiled on each OnProcess call with the options built
        /// there.
        /// </summary>
        private List<string> regexps;
        private List<bool> matchCases;

        /// <summary>
        /// Set when LoadProperties fails, so that OnProcess returns false instead of running.
        /// </summary>
        private bool loadError;

        public TextIdentificationProcess()
        {
            regexpNames = new List<string>();
            regexps = new List<string>();
            matchCases = new List<bool>();

            System.ComponentModel.LicenseManager.Validate(typeof(TextIdentificationProcess), this);
        }

        /// <summary>
        /// Loads properties from the XML stream.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            // Reset at the start so that a later successful load lets the process run again.
            loadError = false;
            try
            {
                string currentElementName = xmlReader.GetCurrentElementName();
                while (currentElementName != "Searches")
                {
                    if (currentElementName == "Process")
                        this.Name = xmlReader.ReadAttribute("Name");
                    xmlReader.ReadToNextElement();
                    currentElementName = xmlReader.GetCurrentElementName();
                }

                xmlReader.ReadToNextElement();

                currentElementName = xmlReader.GetCurrentElementName();

                // Reads Search elements until the next "Process" element; other element names are
                // passed over.
                while (currentElementName != "Process")
                {
                    if (currentElementName == "Search")
                    {
                        regexpNames.Add(xmlReader.ReadAttribute("Name"));
                        regexps.Add(xmlReader.ReadAttribute("RegExp"));
                        // A MatchCase value other than "True" or "False" makes Boolean.Parse
                        // throw, which sets loadError.
                        matchCases.Add(Boolean.Parse(xmlReader.ReadAttribute("MatchCase")));
                    }

                    xmlReader.ReadToNextElement();
                    currentElementName = xmlReader.GetCurrentElementName();
                }
            }
            catch (Exception ex)
            {
                loadError = true;
                throw new System.Runtime.InteropServices.COMException(ex.Message, -2147221499);
            }

        }

        protected override bool OnProcess(IBPContext context)
        {
            if (loadError)
            {
                return false;
            }

            IBPPageEx page = context.Page;

            // Only page-level runs are handled; document-level calls return false without adding a
            // token.
            if (page == null)
            {
                return false;
            }

            if (page.Text == null)
            {
                PrintErrorMessage(Resources.NoTextFound, page);
                return false;
            }

            IBPTokenManager tokenManager = page.GetTokenManager();
            IBPToken token = CreateToken(Name);
            token.Name = Name;

            //open and read the file to get the string content
            FileStream fileInStream = new FileStream(page.Text.Filename, FileMode.Open);
            StreamReader streamReader = new StreamReader(fileInStream);
            // ReadToEnd keeps the file's line breaks, and Singleline lets '.' match across them.
            string originalPageText = streamReader.ReadToEnd();
            streamReader.Close();
            fileInStream.Dispose();

            for (int i = 0; i < regexps.Count; i++)
            {
                // ExplicitCapture makes unnamed groups non-capturing; only whether the match
                // succeeds is used.
                RegexOptions regExOpts = RegexOptions.Singleline | RegexOptions.ExplicitCapture | (matchCases[i] ? RegexOptions.None : RegexOptions.IgnoreCase);

                // The first expression that does not match sets "False" and ends the run, so later
                // expressions are not tried.
                if (!Regex.Match(originalPageText, regexps[i], regExOpts).Success)
                {
                    token.TokenValue = "False";
                    tokenManager.AddToken(token);
                    return true;
                }
            }

            // Reached only when every expression matched, including when the list is empty; for
            // example, two searches that are both found give "True".
            token.TokenValue = "True";
            tokenManager.AddToken(token);
            return true;
        }

        /// <summary>
        /// Saves properties to the XML stream.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        public override void SaveProperties(IBPXMLMarkup xmlWriter)
        {
            try
            {
                xmlWriter.WriteStartElement("Searches", null);
                for (int i = 0; i < regexps.Count; i++)
                {
                    xmlWriter.WriteStartElement("Search", null);
                    xmlWriter.WriteAttribute("Name", regexpNames[i]);
                    xmlWriter.WriteAttribute("RegExp", regexps[i]);
                    xmlWriter.WriteAttribute("MatchCase", matchCases[i].ToString());
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message, -2147221499);
            }
        }
    }
}
