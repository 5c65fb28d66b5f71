/*
 * Runs a list of regular-expression patterns and writes each result into a named output token.
 * Each pattern runs against either resolved token values or the lines of the current page's text
 * file. LoadProperties turns every Pattern element into a PMOptions entry with a compiled Regex,
 * and SaveProperties writes the same attributes back. OnProcess walks those entries in order and
 * uses GetResultString to turn each match into text. It calls IsNewDocument, which compares a
 * document key with lastDocumentID, to decide when to reset the per-pattern AlreadyGotValue flags.
 * A pattern whose expression fails to compile is left out of the list, and its message is kept in
 * errors and reported on every run.
 */
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
    [System.Runtime.InteropServices.GuidAttribute("C2F7FBCA-0464-4EB4-BA8F-798B854CE949")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ProgId("PatternMatching10.BPProcessEx.1"), System.Runtime.InteropServices.ComVisibleAttribute(true),
    LicenseProvider(typeof(QFLicenseProvider))]
    public partial class PatternMatchingProcess : BPProcess, IBPProcessEx
    {
        /// <summary>
        /// One configured pattern. Expression through ClearInvalid come from a Pattern element,
        /// while AlreadyGotValue is run state that persists between OnProcess calls until
        /// IsNewDocument reports a new document.
        /// </summary>
        private class PMOptions
        {
            /// <summary>
            /// Built with Singleline, plus IgnoreCase when MatchCase is false, so SaveProperties
            /// can recover MatchCase from the regex's Options.
            /// </summary>
            public Regex Expression;
            /// <summary>
            /// Token-reference text handed to ResolveTokensToArray; only read when MatchToken is
            /// true.
            /// </summary>
            public string Value;
            /// <summary>
            /// Range of 1-based text lines assigned to pageRange.Range; an empty string means the
            /// pattern runs once against the whole page text instead.
            /// </summary>
            public string Line;
            public string TokenName;
            /// <summary>
            /// True for SearchType.Token and false for SearchType.Text; SaveProperties maps it back
            /// to the same enum name.
            /// </summary>
            public bool MatchToken;
            public PatternMatchingTokenType TokenType;
            public bool GetFirstNonBlankValue;
            public bool AlreadyGotValue;
            /// <summary>
            /// Applies only when nothing is found: the output token's verification status is set to
            /// unverified.
            /// </summary>
            public bool MarkInvalid;
            /// <summary>
            /// In Token mode with no match, true writes empty values instead of carrying over the
            /// token's original values.
            /// </summary>
            public bool ClearInvalid;
        }

        // names as the design-time proxy writes them in MatchAll
        private enum PatternMatchingTokenType
        {
            /// <summary>
            /// Only the first non-empty match is used; for a token search, only the first resolved
            /// value is tested.
            /// </summary>
            OneMatch = 0,
            /// <summary>
            /// The result of every non-empty match is concatenated into one string with no
            /// separator.
            /// </summary>
            AllMatches = 1,
            /// <summary>
            /// Every non-empty match becomes one element of a multi-value token, and the string
            /// form joins them with "; " for the status message.
            /// </summary>
            AllMatchMV = 2
        }

        /// <summary>
        /// Filled by LoadProperties in document order; OnProcess handles the patterns and emits
        /// their tokens in that same order.
        /// </summary>
        private List<PMOptions> pmOptions;

        /// <summary>
        /// Holds regex construction messages from LoadProperties; OnProcess prints every one of
        /// them at the start of each run.
        /// </summary>
        private List<string> errors;

        /// <summary>
        /// Set as soon as any pattern is a Text search, so OnProcess reads the page's text file
        /// only when some pattern needs it.
        /// </summary>
        private bool useText;

        /// <summary>
        /// Holds the key of the last document seen by IsNewDocument; it is null until the first
        /// comparison succeeds.
        /// </summary>
        private string lastDocumentID;

        public PatternMatchingProcess()
        {
            pmOptions = new List<PMOptions>();
            errors = new List<string>();

            // LicenseManager.Validate throws a LicenseException when no valid license is granted,
            // so construction fails instead of yielding an instance.
            System.ComponentModel.LicenseManager.Validate(typeof(PatternMatchingProcess), this);
        }

        /// <summary>
        /// Loads properties from the XML stream.
        /// </summary>
        /// <param name="pXMLMarkup">The XML reader.</param>
        public override void LoadProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {
                // The first loop skips elements until "Patterns", picking up the process Name from
                // "Process" and the page range from "PageRange" along the way.
                string sCurrentElementName = pXMLMarkup.GetCurrentElementName();

                while (sCurrentElementName != "Patterns")
                {
                    if (sCurrentElementName == "Process")
                    {
                        this.Name = pXMLMarkup.ReadAttribute("Name");
                    }
                    else if (sCurrentElementName == "PageRange")
                    {
                        string range = pXMLMarkup.ReadAttribute("Range");
                        base.PageRange.Range = range;
                    }
                    pXMLMarkup.ReadToNextElement();

                    sCurrentElementName = pXMLMarkup.GetCurrentElementName();
                }

                // Read the "Patterns" element.
                pXMLMarkup.ReadToNextElement();

                sCurrentElementName = pXMLMarkup.GetCurrentElementName();

                // Reads Pattern elements until the next element named "Process", which ends the
                // pattern list; other element names are passed over.
                while (sCurrentElementName != "Process")
                {

                    if (sCurrentElementName == "Pattern")
                    {
                        PMOptions options = new PMOptions();

                        string sRegexp = pXMLMarkup.ReadAttribute("Regexp");
                        // bool.Parse accepts only "True" or "False" in any letter case; anything
                        // else throws, and the outer catch aborts the whole load.
                        bool matchCase = bool.Parse(pXMLMarkup.ReadAttribute("MatchCase"));
                        // Singleline lets '.' match line breaks, which matters when a pattern runs
                        // against the whole page text.
                        RegexOptions regexOptions = RegexOptions.Singleline | (matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
                        try
                        {
                            options.Expression = new Regex(sRegexp, regexOptions);
                        }
                        catch (Exception exception)
                        {
                            // A bad expression drops only this pattern: its message is kept for
                            // OnProcess, the reader moves to the next element, and this pattern's
                            // other attributes are never read.
                            errors.Add(exception.Message);
                            pXMLMarkup.ReadToNextElement();
                            sCurrentElementName = pXMLMarkup.GetCurrentElementName();
                            continue;
                        }

                        string sType = pXMLMarkup.ReadAttribute("Type");
                        // Unlike a bad expression, an unknown Type value makes Enum.Parse throw,
                        // and the whole load fails.
                        SearchType eType = (SearchType)Enum.Parse(typeof(SearchType), sType);
                        options.TokenName = pXMLMarkup.ReadAttribute("Name");
                        options.MatchToken = eType == SearchType.Token;

                        options.Line = pXMLMarkup.ReadAttribute("Lines");
                        options.Value = pXMLMarkup.ReadAttribute("Value");

                        string matchAll = pXMLMarkup.ReadAttribute("MatchAll");
                        // Enum.Parse accepts either the member name or its number, so both
                        // "AllMatchMV" and "2" give AllMatchMV.
                        options.TokenType = (PatternMatchingTokenType)Enum.Parse(typeof(PatternMatchingTokenType), matchAll);

                        string markInvalid = pXMLMarkup.ReadAttribute("MarkInvalid");
                        options.MarkInvalid = Convert.ToBoolean(markInvalid);

                        string clearInvalid = pXMLMarkup.ReadAttribute("ClearInvalid");
                        options.ClearInvalid = Convert.ToBoolean(clearInvalid);

                        // This is the only place useText is set, so a single Text pattern makes
                        // every later run load the page text.
                        if (eType == SearchType.Text)
                        {
                            useText = true;
                        }

                        pmOptions.Add(options);
                    }
                    pXMLMarkup.ReadToNextElement();
                    sCurrentElementName = pXMLMarkup.GetCurrentElementName();
                }
            }
            catch (Exception ex)
            {
                // Every load failure reaches the COM caller as a COMException that carries this
                // fixed HRESULT and the original message.
                throw new System.Runtime.InteropServices.COMException(ex.Message, -2147221503);
            }
        }

        /// <summary>
        /// Executes the pattern matching extended process.
        /// </summary>
        /// <param name="context">Provides access at run time to the entire system.</param>
        /// <returns>True to indicate it executed successfully.</returns>
        protected override bool OnProcess(IBPContext context)
        {
            try
            {
                // Page-level runs use the page's token manager and status messages; without a
                // page, the code falls back to the document's.
                IBPPageEx page = context.Page;
                IBPTokenManager tm = null;
                IBPStatusMessages statusMessages = null;

                if (page != null)
                {
                    // Initialize Page
                    tm = page.GetTokenManager();
                    statusMessages = page.GetStatusMessages();
                }
                else if (context.Document != null)
                {
                    IBPDocumentEx document = (IBPDocumentEx)context.Document;
                    tm = document.GetTokenManager();
                    statusMessages = document.GetStatusMessages();
                }

                // When neither a page nor a document supplies a token manager, the run reports
                // failure without touching any token.
                if (tm == null)
                {
                    return false;
                }

                // Expressions that failed to compile at load time are reported as errors on every
                // run, and the remaining patterns still execute.
                foreach (string message in errors)
                {
                    PrintMessage(message, statusMessages, BPStatusMessageType.bpStatusTypeError);
                }

                // With no patterns and a message sink, the run warns and stops; without a sink,
                // the loop below simply runs zero times.
                if (pmOptions.Count == 0 && statusMessages != null)
                {
                    PrintMessage(Resources.NoPatternsSpecified, statusMessages, BPStatusMessageType.bpStatusTypeWarning);

                    return true;
                }

                //Should use the current page text instead of the whole document
                List<string> pageLines = null;
                string documentText = null;
                bool haveText = false;
                IBPPageRange pageRange = null;

                // Text is loaded only for page-level runs; at document level haveText stays false,
                // so every Text pattern ends in the not-found branch.
                if (useText && page != null)
                {
                    // When no text file is attached, the error is reported, token patterns still
                    // run, and Text patterns find nothing.
                    if (page.Text == null)
                    {
                        if (statusMessages != null)
                        {
                            PrintMessage(Resources.NoTextFound, statusMessages, BPStatusMessageType.bpStatusTypeError);
                        }
                    }
                    else
                    {
                        pageLines = new List<string>();

                        // One range object is shared by every line-restricted pattern, and each
                        // pattern overwrites its Range before scanning.
                        pageRange = CreatePageRange();

                        //loading document starts
                        FileStream fileInStream = new FileStream(page.Text.Filename, FileMode.Open);
                        using (StreamReader streamReader = new StreamReader(fileInStream))
                        {
                            string inputString;
                            StringBuilder currentText = new StringBuilder();
                            // ReadLine drops line terminators and AppendLine adds
                            // Environment.NewLine back, so documentText gets uniform line breaks.
                            // For example, "a\r\nb" gives lines "a" and "b" and the text "a",
                            // NewLine, "b", NewLine.
                            while ((inputString = streamReader.ReadLine()) != null)
                            {
                                pageLines.Add(inputString);
                                currentText.AppendLine(inputString);
                            }
                            documentText = currentText.ToString();
                            fileInStream.Close();
                        }
                        // An empty file leaves haveText false, so every Text pattern is treated as
                        // not found.
                        if (pageLines.Count > 0)
                        {
                            haveText = true;
                        }
                    }
                }

                // Computed once, before the loop, because IsNewDocument records the key; a second
                // call for the next pattern would return false.
                bool newPage = IsNewDocument(context);
                // A non-empty process page range forces every pattern to run, even one that
                // already has a value.
                bool setValueToAll = !string.IsNullOrEmpty(PageRange.Range);

                for (int i = 0; i < pmOptions.Count; i++)
                {
                    PMOptions pmOption = pmOptions[i];

                    if (newPage)
                    {
                        // Each new document starts with no remembered value, so first-non-blank
                        // patterns search again.
                        pmOption.AlreadyGotValue = false;
                    }

                    // A pattern is skipped only when it keeps the first non-blank value, already
                    // has one for this document, and no process page range is set.
                    if (!pmOption.GetFirstNonBlankValue || !pmOption.AlreadyGotValue || setValueToAll)
                    {
                        bool found = false;
                        string[] tokenValue = null;
                        string value = string.Empty;
                        // Starts as an empty array so that an AllMatchMV token that finds nothing
                        // still receives an empty value list.
                        object[] multiValue = new object[0];

                        if (pmOption.MatchToken)
                        {
                            // Execute against tokens...
                            tokenValue = ResolveTokensToArray(tm, pmOption.Value); // resolves to each value separated by the multivalue delimiter within a token

                            if (pmOption.TokenType == PatternMatchingTokenType.OneMatch)
                            {

                                // With no resolved values, the pattern is matched against an empty
                                // string, which cannot give a non-empty match, so the pattern is
                                // not found.
                                Match match = pmOption.Expression.Match(tokenValue.Length > 0 ? tokenValue[0] : string.Empty);

                                // An empty match, such as "\d*" against "abc", counts as no match.
                                if (match.Success && match.Value != string.Empty)
                                {
                                    found = true;
                                    value = GetResultString(pmOption.Expression, match);
                                }
                            }
                            else
                            {
                                List<object> matches = null;

                                foreach (string s in tokenValue) //could be multiple inner regex groups on multi matches on regex
                                {
                                    MatchCollection matchCollection = pmOption.Expression.Matches(s); //multiple MV 
                                    if (matchCollection.Count > 0)
                                    {
                                        // found becomes true as soon as any value yields a match,
                                        // even if every match is empty and value stays "".
                                        found = true;

                                        if (pmOption.TokenType == PatternMatchingTokenType.AllMatches)
                                        {
                                            foreach (Match match in matchCollection)
                                            {
                                                if (match.Value != string.Empty)
                                                {
                                                    value += GetResultString(pmOption.Expression, match);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // firstLitteral is reset for each token value, so
                                            // results from different values are joined without ";
                                            // ". For example, values "a1" and "b2" with \d give
                                            // value "12" but multiValue {"1","2"}.
                                            bool firstLitteral = true;
                                            // matches is created lazily, so multiValue stays empty
                                            // when no value produced a match.
                                            if (matches == null)
                                            {
                                                matches = new List<object>();
                                            }

                                            for (int j = 0; j < matchCollection.Count; j++)
                                            {
                                                if (matchCollection[j].Value != string.Empty)
                                                {
                                                    string resultString = GetResultString(pmOption.Expression, matchCollection[j]);
                                                    matches.Add(resultString);
                                                    if (firstLitteral)
                                                    {
                                                        value += resultString;
                                                        firstLitteral = false;
                                                    }
                                                    else
                                                    {
                                                        value = value + "; " + resultString;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (matches != null)
                                {
                                    multiValue = matches.ToArray();
                                }
                            }
                        }
                        else
                        {
                            // Execute against all lines...
                            if (haveText)
                            {
                                List<object> matches = new List<object>();
                                bool firstLitteral = true;

                                // An empty Lines attribute means one pass over the whole text;
                                // otherwise, only the lines inside the range are searched, one by
                                // one.
                                bool entireTextSearch = pmOption.Line == string.Empty;
                                if (!entireTextSearch)
                                {
                                    pageRange.Range = pmOption.Line;
                                }

                                for (int j = 0; j < pageLines.Count; j++)
                                {
                                    // The whole-text search runs only at j == 0, and haveText
                                    // guarantees at least one line, so that pass always happens.
                                    if (entireTextSearch && j > 0)
                                    {
                                        break;
                                    }

                                    if (entireTextSearch || pageRange.InRange(j + 1))
                                    {
                                        if (pmOption.TokenType != PatternMatchingTokenType.OneMatch)
                                        {
                                            // In line mode each in-range line is searched
                                            // separately, so a match cannot span two lines.
                                            MatchCollection matchCollection = pmOption.Expression.Matches(entireTextSearch ? documentText : pageLines[j]);
                                            if (matchCollection.Count > 0)
                                            {

                                                found = true;
                                                if (pmOption.TokenType == PatternMatchingTokenType.AllMatches)
                                                {
                                                    foreach (Match match in matchCollection)
                                                    {
                                                        if (match.Value != string.Empty)
                                                        {
                                                            value += GetResultString(pmOption.Expression, match);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    for (int k = 0; k < matchCollection.Count; k++)
                                                    {
                                                        if (matchCollection[k].Value != string.Empty)
                                                        {
                                                            string resultString = GetResultString(pmOption.Expression, matchCollection[k]);
                                                            matches.Add(resultString);
                                                            // Here firstLitteral is declared once per pattern,
                                                            // so results from all lines are joined with "; ".
                                                            // For example, lines "x1" and "y2" with \d give "1;
                                                            // 2".
                                                            if (firstLitteral)
                                                            {
                                                                value += resultString;
                                                                firstLitteral = false;
                                                            }
                                                            else
                                                            {
                                                                value = value + "; " + resultString;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Match match = pmOption.Expression.Match(entireTextSearch ? documentText : pageLines[j]);

                                            if (match.Success && match.Value != string.Empty)
                                            {
                                                found = true;
                                                value = GetResultString(pmOption.Expression, match);
                                                // The first in-range line with a non-empty match
                                                // wins, and later lines are not searched.
                                                break;
                                            }
                                        } //end iterate over all matches, where each match could involve multiple groups nested inside
                                    } //end in range
                                } //end iterate over all lines

                                if (found && pmOption.TokenType == PatternMatchingTokenType.AllMatchMV)
                                {
                                    multiValue = matches.ToArray();
                                }
                            } //end have text
                        }

                        // An output token is created and added for every pattern that runs,
                        // whether or not it matched.
                        IBPToken token = this.CreateToken(pmOption.TokenName);
                        if (found)
                        {
                            if (pmOption.TokenType == PatternMatchingTokenType.AllMatchMV)
                            {
                                // Multi-value output flags the token as both normal and
                                // multi-value and stores the array in TokenValueEx instead of
                                // TokenValue.
                                token.TokenType = (int)(BPTokenType.bpTokenTypeNormal | BPTokenType.bpTokenTypeMultiValue); //make multivalued normal
                                token.TokenValueEx = multiValue;
                            }
                            else
                            {
                                token.TokenValue = value;
                            }
                        }
                        else
                        {
                            if (pmOption.TokenType == PatternMatchingTokenType.AllMatchMV)
                            {
                                token.TokenType = (int)(BPTokenType.bpTokenTypeNormal | BPTokenType.bpTokenTypeMultiValue); //make multivalued normal

                                // When matching a token without clearing invalid values, keep the token's original values.
                                if (pmOption.MatchToken && !pmOption.ClearInvalid)
                                {
                                    // Each original resolved value is copied into the object
                                    // array; when none resolved, a single empty string is stored.
                                    if (tokenValue != null && tokenValue.Length != 0)
                                    {
                                        multiValue = new object[tokenValue.Length];
                                        for (int j = 0; j < tokenValue.Length; j++)
                                        {
                                            multiValue[j] = tokenValue[j];
                                        }
                                    }
                                    else
                                    {
                                        multiValue = new object[1];
                                        multiValue[0] = string.Empty;
                                    }
                                }
                                token.TokenValueEx = multiValue;
                            }
                            else
                            {
                                // For a single-value result with no match, the first original
                                // token value is kept unless ClearInvalid is set or the search was
                                // on text.
                                if (pmOption.MatchToken && !pmOption.ClearInvalid)
                                {
                                    token.TokenValue = tokenValue.Length != 0 ? tokenValue[0] : string.Empty;
                                }
                                else
                                {
                                    token.TokenValue = string.Empty;
                                }
                            }

                            // MarkInvalid applies only to a not-found result; a match leaves the
                            // verification status untouched.
                            if (pmOption.MarkInvalid)
                            {
                                token.VerificationStatus = BPTokenVerificationStatus.bpTokenStatusUnverified;
                            }
                        }

                        // No value is remembered when a process page range is set, because that
                        // range forces every pattern to run anyway.
                        if (pmOption.GetFirstNonBlankValue && !setValueToAll)
                        {
                            if ((pmOption.TokenType == PatternMatchingTokenType.AllMatchMV) && (multiValue != null))
                            {
                                pmOption.AlreadyGotValue = true;
                            }
                            else if (!string.IsNullOrEmpty(value))
                            {
                                // A single-value pattern is remembered only once it produces a
                                // non-empty string.
                                pmOption.AlreadyGotValue = true;
                            }
                        }

                        if (page != null)
                        {
                            // Page-level tokens also get the external flag, OR-ed in so that the
                            // normal and multi-value bits are kept.
                            token.TokenType |= (int)BPTokenType.bpTokenTypeExternal;
                        }

                        tm.AddToken(token);

                        if (statusMessages != null)
                        {
                            // For AllMatchMV, the reported value is the "; "-joined string rather
                            // than the stored array; on not-found, it is the empty string.
                            string message = string.Format(Resources.PatternMatchingTestFormat, token.Name, value);
                            PrintMessage(message, statusMessages, BPStatusMessageType.bpStatusTypeInformation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the run is rethrown as a COMException with the same fixed
                // HRESULT that the load and save methods use.
                throw new System.Runtime.InteropServices.COMException(ex.Message, -2147221503);
            }

            return true;
        }

        /// <summary>
        /// Saves properties to the XML stream.
        /// </summary>
        /// <param name="pXMLMarkup">The XML writer.</param>
        public override void SaveProperties(IBPXMLMarkup pXMLMarkup)
        {
            try
            {

                // The PageRange element is written first, then one Pattern element per entry
                // inside Patterns, in the order LoadProperties reads them.
                pXMLMarkup.WriteStartElement("PageRange", null);
                pXMLMarkup.WriteAttribute("Range", PageRange.Range);
                pXMLMarkup.WriteEndElement();

                pXMLMarkup.WriteStartElement("Patterns", null);

                for (int i = 0; i < pmOptions.Count; i++)
                {
                    PMOptions pmOption = pmOptions[i];

                    pXMLMarkup.WriteStartElement("Pattern", null);
                    pXMLMarkup.WriteAttribute("Name", pmOption.TokenName);
                    pXMLMarkup.WriteAttribute("Type", (pmOption.MatchToken ? SearchType.Token : SearchType.Text).ToString());
                    pXMLMarkup.WriteAttribute("Lines", pmOption.Line);
                    pXMLMarkup.WriteAttribute("Value", pmOption.Value);
                    // Regex.ToString returns the pattern text the Regex was built from, so the
                    // expression round-trips through the Regexp attribute.
                    pXMLMarkup.WriteAttribute("Regexp", pmOption.Expression.ToString());
                    // MatchCase is "True" exactly when IgnoreCase is absent, the inverse of how
                    // LoadProperties built the options.
                    pXMLMarkup.WriteAttribute("MatchCase", ((pmOption.Expression.Options & RegexOptions.IgnoreCase) != RegexOptions.IgnoreCase).ToString());
                    pXMLMarkup.WriteAttribute("MatchAll", pmOption.TokenType.ToString());
                    // ReturnType carries the same value as MatchAll; LoadProperties reads only
                    // MatchAll.
                    pXMLMarkup.WriteAttribute("ReturnType", pmOption.TokenType.ToString());
                    pXMLMarkup.WriteAttribute("MarkInvalid", pmOption.MarkInvalid.ToString());
                    pXMLMarkup.WriteAttribute("ClearInvalid", pmOption.ClearInvalid.ToString());
                    pXMLMarkup.WriteEndElement();
                }
                pXMLMarkup.WriteEndElement();
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message, -2147221503);
            }
        }

        /// <summary>
        /// Returns the whole match when the expression has no capture groups; otherwise, it
        /// concatenates groups 1 and up, skipping empty or unmatched ones. For example,
        /// "(\d+)-(\d+)" on "12-34" yields "1234", while "\d+" yields "12".
        /// </summary>
        private string GetResultString(Regex regex, Match match)
        {
            string result = string.Empty;

            // GetGroupNumbers always includes group 0, so a length of 1 means there are no capture
            // groups.
            if (regex.GetGroupNumbers().Length == 1)
            {
                result = match.ToString();

            }
            else
            {
                GroupCollection groupMatch = match.Groups;

                // Index 0, the whole match, is skipped so that only captured text is returned.
                for (int index = 1; index < groupMatch.Count; index++)
                {
                    Group group = groupMatch[index];
                    if (group.Length >= 1)
                    {
                        result += group.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when this call belongs to a different document than the previous one, and
        /// records the new key as a side effect.
        /// </summary>
        private bool IsNewDocument(IBPContext context)
        {
            // Test mode always counts as a new document, so AlreadyGotValue is reset on every test
            // run.
            if (this.Mode == BPProcessMode.bpProcessModeTest)
            {
                return true;
            }

            try
            {
                // The key joins context["TDCount"] and DocumentID, so for example 3 and 17 give
                // "3_17"; invariant formatting keeps the key the same under any culture.
                string currentDocumentID = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", context["TDCount"], context.DocumentID);

                if (string.IsNullOrEmpty(lastDocumentID) || lastDocumentID != currentDocumentID)
                {
                    lastDocumentID = currentDocumentID;
                    return true;
                }

                return false;
            }
            catch
            {
                // If building the key throws, the call counts as a new document and lastDocumentID
                // is left unchanged.
                return true;
            }
        }
    }
}
