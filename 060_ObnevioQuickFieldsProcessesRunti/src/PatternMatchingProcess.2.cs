/*
 * Extracts token values with configured regular expressions, either from existing token values or
 * from the page's text file, and stores each result as a new token. LoadProperties turns each
 * Pattern element into a PMOptions entry with a compiled Regex and collects compile failures in
 * errors; SaveProperties writes the same attributes back. OnProcess runs the entries in order
 * against the page's token manager, or the document's when there is no page. For each entry it
 * builds either one string or a multivalue array, depending on the entry's
 * PatternMatchingTokenType. GetResultString decides which part of each match is kept, and
 * IsNewDocument tells OnProcess when per-document state must be reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
    /// <summary>
    /// COM clients create this class through this ProgId or class GUID. ClassInterfaceType.None
    /// exposes only the interfaces it implements, and LicenseProvider names the provider that
    /// LicenseManager.Validate consults in the constructor.
    /// </summary>
    [Guid("9F01FD08-8964-4fcf-91DC-C29F98D9D6E0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("PatternMatching.BPProcessEx.1")]
    [ComVisible(true)]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class PatternMatchingProcess : BPProcess, BPINTERFACES81Lib.IBPProcessEx
    {
        /// <summary>
        /// HRESULT attached to every COMException that LoadProperties, OnProcess and SaveProperties
        /// raise when they wrap a caught exception.
        /// </summary>
        private const int IllegalDataError = unchecked((int)0x80040001);

        /// <summary>
        /// One entry per Pattern element whose regex compiled, in markup order; OnProcess adds
        /// tokens in this same order.
        /// </summary>
        private List<PMOptions> pmOptions = new List<PMOptions>();

        /// <summary>
        /// Settings for one pattern. MatchToken chooses the source: true searches the resolved
        /// Value tokens, false searches the page text limited by Line. AlreadyGotValue is
        /// per-document state rather than a setting.
        /// </summary>
        private class PMOptions
        {
            public string TokenName { get; set; }
            public bool MatchToken { get; set; }
            /// <summary>
            /// Line selection for text searches, applied through a page range; an empty string
            /// means the whole text is searched as one string.
            /// </summary>
            public string Line { get; set; }
            /// <summary>
            /// Token expression resolved through ResolveTokensToArray when MatchToken is true; each
            /// resolved element is searched separately.
            /// </summary>
            public string Value { get; set; }
            /// <summary>
            /// Compiled with Singleline, so '.' also matches newlines when the whole text is
            /// searched. IgnoreCase is added when MatchCase was false, and SaveProperties derives
            /// MatchCase back from that flag.
            /// </summary>
            public Regex Expression { get; set; }
            public PatternMatchingTokenType TokenType { get; set; }
            public bool MarkInvalid { get; set; }
            public bool ClearInvalid { get; set; }
            /// <summary>
            /// When true and no PageRange is set, OnProcess stops evaluating this entry for the
            /// rest of a document once the entry has produced a value.
            /// </summary>
            public bool GetFirstNonBlankValue { get; set; }
            /// <summary>
            /// Cleared at the start of each new document and set once a value has been produced
            /// under GetFirstNonBlankValue.
            /// </summary>
            public bool AlreadyGotValue { get; set; }

        }

        /// <summary>
        /// How matches become the token value, parsed from the MatchAll attribute by name or
        /// numeric value. OneMatch keeps the first non-empty match. AllMatches concatenates every
        /// non-empty match with no separator. AllMatchMV stores each match as a separate multivalue
        /// entry and also joins them with "; " for the status message.
        /// </summary>
        private enum PatternMatchingTokenType
        {
            OneMatch = 0,
            AllMatches = 1,
            AllMatchMV = 2
        }

        /// <summary>
        /// Set once any pattern searches text; only then does OnProcess open and read the page text
        /// file.
        /// </summary>
        private bool useText;

        /// <summary>
        /// Key of the last document seen by IsNewDocument, built from the TDCount session variable
        /// and the document ID.
        /// </summary>
        private string lastDocumentID;

        public PatternMatchingProcess()
            : base()
        {
            // LicenseManager.Validate throws a LicenseException when the provider grants no valid
            // license, so construction fails without one.
            LicenseManager.Validate(typeof(PatternMatchingProcess), this);
        }

        /// <summary>
        /// Reads the markup forward from the current element in two passes. First it scans up to
        /// Patterns, picking up the process name and page range; then it reads each Pattern element
        /// until the next Process element. A pattern whose regex fails to compile is skipped and
        /// its message kept for OnProcess. Any other failure aborts the load as a COMException with
        /// IllegalDataError, such as a MatchCase value that Boolean.Parse rejects or an unknown
        /// Type or MatchAll name.
        /// </summary>
        public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {
                string type = pXMLMarkup.GetCurrentElementName();
                while (type != "Patterns")
                {
                    if (type == "Process")
                    {
                        base.Name = pXMLMarkup.ReadAttribute("Name");
                    }
                    if (type == "PageRange")
                    {
                        string range = pXMLMarkup.ReadAttribute("Range");
                        base.PageRange.Range = range;
                    }
                    pXMLMarkup.ReadToNextElement();
                    type = pXMLMarkup.GetCurrentElementName();
                }
                // Step past the Patterns element itself, so the loop below starts on its first
                // child.
                pXMLMarkup.ReadToNextElement();
                type = pXMLMarkup.GetCurrentElementName();
                // The next Process element ends this process's pattern list; elements other than
                // Pattern are passed over.
                while (type != "Process")
                {// If the read point is at the "Patterns" element
                    if (type == "Pattern")
                    {
                        PMOptions option = new PMOptions();
                        // Read each "Pattern" element
                        string regex = pXMLMarkup.ReadAttribute("Regexp");
                        bool matchCase = Boolean.Parse(pXMLMarkup.ReadAttribute("MatchCase"));
                        // For MatchCase "False" the options are Singleline | IgnoreCase; for
                        // "True" they are only Singleline.
                        RegexOptions options = RegexOptions.Singleline | (matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
                        try
                        {
                            option.Expression = new Regex(regex, options);
                        }
                        catch (Exception ex)
                        {
                            // The message is kept and printed as an error on each OnProcess call
                            // that finds a token manager. The pattern is not added, so it is
                            // neither run nor saved again.
                            errors.Add(ex.Message);
                            // Advance before continue; otherwise the loop would read the same
                            // Pattern element again forever.
                            pXMLMarkup.ReadToNextElement();
                            type = pXMLMarkup.GetCurrentElementName();
                            continue;
                        }
                        string matchType = pXMLMarkup.ReadAttribute("Type");
                        // The Type attribute picks the search source; only Token and Text are
                        // tested below.
                        SearchType st = (SearchType)Enum.Parse(typeof(SearchType), matchType);
                        option.TokenName = pXMLMarkup.ReadAttribute("Name");
                        option.MatchToken = st == SearchType.Token;
                        option.Line = pXMLMarkup.ReadAttribute("Lines");
                        option.Value = pXMLMarkup.ReadAttribute("Value");
                        string ft = pXMLMarkup.ReadAttribute("MatchAll");
                        option.TokenType = (PatternMatchingTokenType)Enum.Parse(typeof(PatternMatchingTokenType), ft);
                        string mi = pXMLMarkup.ReadAttribute("MarkInvalid");
                        // Convert.ToBoolean accepts true or false in any letter case and maps a
                        // null string to false, but it throws on any other text.
                        option.MarkInvalid = Convert.ToBoolean(mi);
                        string clearInvalid = pXMLMarkup.ReadAttribute("ClearInvalid");
                        option.ClearInvalid = Convert.ToBoolean(clearInvalid);
                        if (st == SearchType.Text)
                        {
                            // A single text pattern is enough to make OnProcess read the text
                            // file.
                            this.useText = true;
                        }
                        this.pmOptions.Add(option);
                    }
                    pXMLMarkup.ReadToNextElement();
                    type = pXMLMarkup.GetCurrentElementName();
                }
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message, IllegalDataError);
            }
        }

        /// <summary>
        /// Regex compile messages from LoadProperties, kept for the life of the instance and
        /// reported by OnProcess.
        /// </summary>
        List<string> errors = new List<string>();

        /// <summary>
        /// Returns false only when neither a page nor a document supplies a token manager.
        /// Otherwise it adds one token per evaluated entry and returns true. Any exception becomes
        /// a COMException with IllegalDataError.
        /// </summary>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                IBPPageEx page = context.Page;
                IBPTokenManager tokenMgr = null;
                IBPStatusMessages msgs = null;
                // Page-level processing takes precedence; the document's tokens and messages are
                // used only when there is no page.
                if (page != null)
                {
                    tokenMgr = page.GetTokenManager();
                    msgs = page.GetStatusMessages();
                }
                else
                {
                    if (context.Document != null)
                    {
                        tokenMgr = context.Document.GetTokenManager();
                        msgs = context.Document.GetStatusMessages();
                    }
                }

                if (tokenMgr == null)
                    return false;

                foreach (string str in errors)
                {
                    this.PrintMessage(str, msgs, BPStatusMessageType.bpsmError);
                }

                // With no patterns there is nothing to add, so a warning is printed and processing
                // ends successfully.
                if (pmOptions.Count == 0 && msgs != null)
                {
                    PrintMessage(Resources.NoPatternsSpecified, msgs, BPStatusMessageType.bpsmWarning);
                    return true;
                }

                List<string> text = null;
                string allText = null;
                bool gotText = false;
                IBPPageRange lines = null;
                if (this.useText)
                {
                    // Without a text file an error is reported and no text is read, so text
                    // entries produce empty results and go through the no-match handling.
                    if (page != null && page.Text == null && msgs != null)
                    {
                        PrintMessage(Resources.NoTextFound, msgs, BPStatusMessageType.bpsmError);
                    }
                    else
                    {
                        // Text is read only for a page; in document-level processing gotText stays
                        // false.
                        if (page != null)
                        {
                            text = new List<string>();
                            // A single page range object is shared by all entries: each
                            // line-limited entry sets its Range, then asks InRange about 1-based
                            // line numbers.
                            lines = CreatePageRange();
                            using (FileStream stream = new FileStream(page.Text.Filename, FileMode.Open))
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    // Read each line and build the string for "All"
                                    string line;
                                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                    while ((line = reader.ReadLine()) != null)
                                    {
                                        text.Add(line);
                                        // AppendLine puts a line break after every line, so for
                                        // lines "A" and "B" allText is "A", newline, "B", newline,
                                        // and whole-text patterns can span lines.
                                        sb.AppendLine(line);
                                    }
                                    allText = sb.ToString();
                                    stream.Close();
                                }
                            }
                            // An empty file leaves gotText false, so text entries find no match.
                            if (text.Count > 0)
                            {
                                gotText = true;
                            }
                        }
                    }
                }


                // Called once per OnProcess call so that every entry sees the same answer; the
                // call also records this document as the last one seen.
                bool isNewDoc = IsNewDocument(context);
                // When a page range is set, GetFirstNonBlankValue has no effect and each call
                // evaluates every entry.
                bool pageRangeSpecified = !string.IsNullOrEmpty(PageRange.Range);
                for (int i = 0; i < pmOptions.Count; i++)
                {
                    PMOptions option = pmOptions[i];
                    if (isNewDoc)
                    {
                        option.AlreadyGotValue = false;
                    }

                    // Skip an entry that already produced a value earlier in this document; no
                    // token is added for it on this call.
                    if (option.GetFirstNonBlankValue && option.AlreadyGotValue && !pageRangeSpecified)
                    {
                        continue;
                    }

                    bool got_value = false;
                    // tokenValues stays null for text entries, and the no-match branch below
                    // checks for that before copying from it.
                    string[] tokenValues = null;
                    // to add multiple values of a match
                    String rs = String.Empty;
                    // Starts as an empty array so that a multivalue token is never given null.
                    object[] multiValues = new object[0];

                    if (option.MatchToken)
                    {
                        // Each resolved element is searched on its own. OneMatch uses only the
                        // first element, and an empty result array is matched as an empty string.
                        tokenValues = ResolveTokensToArray(tokenMgr, option.Value);
                        if (option.TokenType == PatternMatchingTokenType.OneMatch)
                        {
                            Match pm = option.Expression.Match(tokenValues.Length > 0 ? tokenValues[0] : string.Empty);
                            // A successful but empty match counts as no match; for example, \d* on
                            // "abc" matches the empty string at position 0.
                            if (!pm.Success || pm.Value == string.Empty)
                            {
                                rs = string.Empty;
                            }
                            else
                            {
                                got_value = true;
                                rs = GetResultString(option.Expression, pm);
                            }
                        }
                        else
                        {	// AllMatches and AllMatchMV
                            List<object> mv = null;
                            // Results from every resolved element accumulate in rs and, for
                            // AllMatchMV, in the single mv list.
                            foreach (string tokenValue in tokenValues)
                            {
                                MatchCollection pmc = option.Expression.Matches(tokenValue);
                                if (pmc.Count > 0)
                                {
                                    got_value = true;
                                    if (option.TokenType == PatternMatchingTokenType.AllMatches)
                                    {
                                        foreach (Match pm in pmc)
                                        {
                                            if (pm.Value != string.Empty)
                                            {
                                                rs += GetResultString(option.Expression, pm);
                                            }
                                        }
                                    }
                                    else
                                    {// AllMatchMV
                                        // Within one element, the first result is appended as is
                                        // and each later one is prefixed with "; ", so matches
                                        // "12" and "34" give "12; 34".
                                        bool first = true;
                                        if (mv == null)
                                            mv = new List<object>();
                                        for (int j = 0; j < pmc.Count; j++)
                                        {
                                            if (pmc[j].Value != string.Empty)
                                            {
                                                string r = GetResultString(option.Expression, pmc[j]);
                                                mv.Add(r);
                                                if (first)
                                                {
                                                    rs += r;
                                                    first = false;
                                                }
                                                else
                                                {
                                                    rs = rs + "; " + r;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // mv stays null when no element had any match, which leaves
                            // multiValues as the empty array.
                            if (mv != null) multiValues = mv.ToArray();
                        }
                    }
                    else if (got_value == false && gotText)
                    {
                        List<object> mv = new List<object>();
                        bool first = true;
                        // An empty Line means the whole text: only the first loop pass runs, and
                        // it searches allText instead of a single line.
                        bool isAll = option.Line == string.Empty;
                        if (!isAll)
                            lines.Range = option.Line;
                        for (int j = 0; j < text.Count; j++)
                        {
                            if (isAll && j > 0)
                            {   // only want to use the first line if we are going through them all.
                                break;
                            }
                            if (isAll || lines.InRange(j + 1))
                            {
                                if (option.TokenType != PatternMatchingTokenType.OneMatch)
                                {
                                    MatchCollection pmc = option.Expression.Matches(isAll ? allText : text[j]);
                                    if (pmc.Count > 0)
                                    {
                                        got_value = true;
                                        if (option.TokenType == PatternMatchingTokenType.AllMatches)
                                        {
                                            foreach (Match pm in pmc)
                                            {
                                                if (pm.Value != string.Empty)
                                                {
                                                    rs += GetResultString(option.Expression, pm);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // first is declared outside the line loop, so results
                                            // from several lines join into one "; "-separated rs.
                                            for (int k = 0; k < pmc.Count; k++)
                                            {
                                                if (pmc[k].Value != string.Empty)
                                                {
                                                    string r = GetResultString(option.Expression, pmc[k]);
                                                    mv.Add(r);
                                                    if (first)
                                                    {
                                                        rs += r;
                                                        first = false;
                                                    }
                                                    else
                                                    {
                                                        rs = rs + "; " + r;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // OneMatch stops at the first selected line with a non-empty
                                    // match and ignores the lines after it.
                                    Match pm = option.Expression.Match(isAll ? allText : text[j]);
                                    if (pm.Success && pm.Value != string.Empty)
                                    {
                                        got_value = true;
                                        rs = GetResultString(option.Expression, pm);
                                        break;
                                    }
                                }
                            }
                        }
                        // mv becomes multiValues only for AllMatchMV; for AllMatches the results
                        // exist only in rs.
                        if (got_value && option.TokenType == PatternMatchingTokenType.AllMatchMV)
                        {
                            multiValues = mv.ToArray();
                        }
                    }
                    // A token is created for every evaluated entry, matched or not, so a failed
                    // match still writes the token.
                    IBPToken token = CreateToken(option.TokenName);
                    if (got_value)
                    {
                        if (option.TokenType == PatternMatchingTokenType.AllMatchMV)
                        {
                            // Multivalue results go to TokenValueEx, and rs is then used only in
                            // the status message.
                            token.TokenType = (int)BPTokenType.bpTTMultivalue;
                            token.TokenValueEx = multiValues;
                        }
                        else
                        {
                            token.TokenValue = rs;
                        }
                    }
                    else
                    {
                        if (option.TokenType == PatternMatchingTokenType.AllMatchMV)
                        {
                            token.TokenType = (int)BPTokenType.bpTTMultivalue;
                            // For a token source without ClearInvalid, the unmatched input passes
                            // through: every resolved element becomes a value, or a single empty
                            // string is stored when nothing resolved. In all other cases the token
                            // gets the empty array.
                            if (option.MatchToken && !option.ClearInvalid)
                            {
                                if (tokenValues != null && tokenValues.Length > 0)
                                {
                                    multiValues = new object[tokenValues.Length];
                                    for (int m = 0; m < tokenValues.Length; m++)
                                    {
                                        multiValues[m] = tokenValues[m];
                                    }
                                }
                                else
                                {
                                    multiValues = new object[1];
                                    multiValues[0] = string.Empty;
                                }
                            }
                            token.TokenValueEx = multiValues;
                        }
                        else
                        {
                            // Single values pass through the same way: the first resolved element
                            // is kept, so a value that fails the pattern stays as it was unless
                            // ClearInvalid is set.
                            if (option.MatchToken && !option.ClearInvalid)
                            {
                                token.TokenValue = (tokenValues.Length > 0) ? tokenValues[0] : string.Empty;
                            }
                            else
                            {
                                token.TokenValue = string.Empty;
                            }
                        }
                        // Invalid marking applies only when nothing matched, whether or not
                        // ClearInvalid is set.
                        if (option.MarkInvalid)
                        {
                            token.VerificationStatus = BPTokenVerificationStatus.bpTVSInvalid;
                        }
                    }

                    // For entries that are not multivalue, only a non-empty rs counts, so a blank
                    // result leaves the entry active for later pages of the document.
                    if (option.GetFirstNonBlankValue && !pageRangeSpecified)
                    {
                        if (option.TokenType == PatternMatchingTokenType.AllMatchMV && multiValues != null)
                        {
                            option.AlreadyGotValue = true;
                        }
                        else if (!string.IsNullOrEmpty(rs))
                        {
                            option.AlreadyGotValue = true;
                        }
                    }

                    if (page != null)
                    {
                        //needed to edit tokens in scan mode.
                        token.TokenType |= (int)BPTokenType.bpTTEditable;
                    }

                    tokenMgr.AddToken(token);
                    // The message shows rs, which is empty for an unmatched entry even when a
                    // pass-through value was stored.
                    string tokenMessage = string.Format(Resources.PatternMatchingTestFormat, token.Name, rs);

                    if (msgs != null)
                    {
                        PrintMessage(tokenMessage, msgs, BPStatusMessageType.bpsmInformation);
                    }
                }
            }
            catch (Exception ex)
            {
				throw new COMException (ex.Message, IllegalDataError);
            }
            return true;
        }

        /// <summary>
        /// Writes the page range and the pattern list in the layout that LoadProperties reads.
        /// Patterns dropped at load because their regex failed are not in pmOptions, so they are
        /// not written.
        /// </summary>
        public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {
                // <PageRange Range="0"/>
                pXMLMarkup.WriteStartElement("PageRange", null);
                pXMLMarkup.WriteAttribute("Range", base.PageRange.Range);
                pXMLMarkup.WriteEndElement();

                // <Patterns>
                pXMLMarkup.WriteStartElement("Patterns", null);

                for (int i = 0; i < pmOptions.Count; i++)
                {
                    PMOptions option = pmOptions[i];
                    pXMLMarkup.WriteStartElement("Pattern", null);
                    pXMLMarkup.WriteAttribute("Name", option.TokenName);
                    pXMLMarkup.WriteAttribute("Type", (option.MatchToken ? SearchType.Token : SearchType.Text).ToString());
                    pXMLMarkup.WriteAttribute("Lines", option.Line);
                    pXMLMarkup.WriteAttribute("Value", option.Value);
                    // Regex.ToString returns the pattern text given to the constructor, so Regexp
                    // round-trips unchanged.
                    pXMLMarkup.WriteAttribute("Regexp", option.Expression.ToString());
                    // MatchCase is True exactly when IgnoreCase is absent, the inverse of how
                    // LoadProperties set the option.
                    pXMLMarkup.WriteAttribute("MatchCase", ((option.Expression.Options & RegexOptions.IgnoreCase) != RegexOptions.IgnoreCase).ToString());
                    // Type stores the search source. MatchAll, which LoadProperties reads, and
                    // ReturnType both store TokenType.
                    pXMLMarkup.WriteAttribute("MatchAll", option.TokenType.ToString());
                    pXMLMarkup.WriteAttribute("ReturnType", option.TokenType.ToString());
                    pXMLMarkup.WriteAttribute("MarkInvalid", option.MarkInvalid.ToString());
                    pXMLMarkup.WriteAttribute("ClearInvalid", option.ClearInvalid.ToString());
                    pXMLMarkup.WriteEndElement();
                }
                // </Patterns>
                pXMLMarkup.WriteEndElement();
            }
            catch (Exception ex)
            {
				throw new COMException (ex.Message, IllegalDataError);
            }
        }

        /// <summary>
        /// With no capture groups the whole match is returned. Otherwise the non-empty groups from
        /// 1 upward are concatenated, leaving out group 0. For example, "Inv(\d+)-(\d+)" on
        /// "Inv12-34" gives "1234", and an optional group that did not take part adds nothing.
        /// </summary>
        private string GetResultString(Regex regex, Match match)
        {
            string rs = string.Empty;
            // GetGroupNumbers always includes group 0, so a length of 1 means the pattern has no
            // groups.
            if (regex.GetGroupNumbers().Length == 1)
            {//no groups.
                rs = match.ToString();
            }
            else
            {
                System.Text.RegularExpressions.GroupCollection groups = match.Groups;
                for (int i = 1; i < groups.Count; i++)
                {
                    System.Text.RegularExpressions.Group g = groups[i];
                    if (g.Length >= 1)
                        rs += g.Value;
                }
            }
            return rs;
        }

        /// <summary>
        /// Import mode treats every call as a new document. Otherwise the key built from TDCount
        /// and the document ID is compared with the last key: "0_5" then "0_5" returns true then
        /// false, and a following "0_6" returns true again. Any exception while reading the context
        /// also counts as a new document, which makes OnProcess reset AlreadyGotValue.
        /// </summary>
        private bool IsNewDocument(IBPContext context)
        {
            if (Mode == BPProcessMode.bpProcessForImport)
            {
                return true;
            }
            try
            {
                string id_str = String.Format("{0}_{1}", context.get_SessionVariables("TDCount"), context.DocumentID);
                if (String.IsNullOrEmpty(lastDocumentID) || lastDocumentID != id_str)
                {
                    lastDocumentID = id_str;
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}
