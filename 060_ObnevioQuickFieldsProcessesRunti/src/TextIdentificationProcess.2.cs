/*
 * Sets a token named after the process to "True" when every configured regular expression matches
 * the page's text file, and to "False" otherwise. LoadProperties fills three parallel lists (name,
 * pattern, match-case flag) from Search elements, and SaveProperties writes them back in the same
 * order. OnProcess tests the patterns against the whole text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using BPINTERFACES81Lib;
using System.Text.RegularExpressions;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
    [Guid("DCD44466-A370-4eea-8EA7-74057161BD93")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TextIdentification.BPProcessEx.1")]
    [ComVisible(true)]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TextIdentificationProcess : BPProcess, BPINTERFACES81Lib.IBPProcessEx
    {
        /// <summary>
        /// HRESULT attached to the COMExceptions raised when loading or saving properties fails.
        /// </summary>
        private const int ProcessPropertiesError = unchecked((int)0x80040005);

        /// <summary>
        /// Set when LoadProperties fails; OnProcess then returns false without touching the page.
        /// </summary>
        private bool loadError = false;

        /// <summary>
        /// The three lists are kept index-aligned: entry i of each list belongs to the same Search
        /// element.
        /// </summary>
        List<string> regexpNames = new List<string>();
        List<string> regexps = new List<string>();
        List<bool> matchCases = new List<bool>();

        public TextIdentificationProcess()
            : base()
        {
            LicenseManager.Validate(typeof(TextIdentificationProcess), this);
        }

        public override void LoadProperties(IBPXMLMarkup xmlReader)
        {
            loadError = false;
            try
            {
                string type = xmlReader.GetCurrentElementName();
                while (type != "Searches")
                {
                    if (type == "Process")
                    {
                        base.Name = xmlReader.ReadAttribute("Name");
                    }
                    xmlReader.ReadToNextElement();
                    type = xmlReader.GetCurrentElementName();
                }
                xmlReader.ReadToNextElement();
                type = xmlReader.GetCurrentElementName();
                while (type != "Process") // If the read point is at the "Searches" element
                {
                    if (type == "Search")
                    {
                        // Read each "Search" element
                        regexpNames.Add(xmlReader.ReadAttribute("Name"));
                        regexps.Add(xmlReader.ReadAttribute("RegExp"));
                        // Boolean.Parse throws on text other than true or false, which aborts the
                        // load and sets loadError.
                        matchCases.Add(Boolean.Parse(xmlReader.ReadAttribute("MatchCase")));
                    }
                    xmlReader.ReadToNextElement();
                    type = xmlReader.GetCurrentElementName();
                }
            }
            catch (Exception ex)
            {
                loadError = true;
                throw new COMException(ex.Message, ProcessPropertiesError);
            }
        }

        /// <summary>
        /// Returns false when loading failed, when there is no page, or when the page has no text;
        /// otherwise it adds the token and returns true.
        /// </summary>
        protected override bool OnProcess(IBPContext context)
        {
            if (loadError)
                return false;

            IBPPageEx page = context.Page;
            
            if (page == null)
                return false;
            if (page.Text == null)
            {
                this.PrintErrorMessage(Resources.NoTextFound, page);
                return false;
            }
            
            IBPTokenManager tm = page.GetTokenManager();
            IBPToken token = this.CreateToken(this.Name);
            token.Name = this.Name;
            FileStream stream = new FileStream(page.Text.Filename, FileMode.Open);
            StreamReader reader = new StreamReader(stream);
            // The whole file is read as one string, and Singleline lets '.' cross line breaks.
            string text = reader.ReadToEnd();
            reader.Close();
            stream.Dispose();
            // Stops at the first pattern that fails: if A matches and B does not, the token is
            // "False". With no patterns configured the token is "True".
            for (int i = 0; i < regexps.Count; i++)
            {
                // ExplicitCapture changes only which groups are captured, and only Success is used
                // here.
                RegexOptions options = RegexOptions.Singleline | RegexOptions.ExplicitCapture | (matchCases[i] ? 0 : RegexOptions.IgnoreCase);
                Match m = Regex.Match(text, regexps[i], options);
                if (!m.Success)
                {
                    token.TokenValue = "False";
                    tm.AddToken(token);
                    return true;
                }
            }
            token.TokenValue = "True";
            tm.AddToken(token);
            return true;
        }

        /// <summary>
        /// Writes only the Searches list, taking each name, pattern and flag by index from the
        /// aligned lists.
        /// </summary>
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
                throw new COMException(ex.Message, ProcessPropertiesError);
            }
        }
    }
}
