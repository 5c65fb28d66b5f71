using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
    // The run of the built TextSubstitutionProcess (TokenAggregatorProcess.cs), which holds its
    // settings but not its OnProcess: each rule replaces its pattern in a token value (stored in
    // place or under the rule's name) or in the chosen lines of the page text.
    public partial class TextSubstitutionProcess
    {
        protected override bool OnProcess(IBPContext context)
        {
            // When the settings failed to load, the step fails without touching tokens or text.
            if (loadError)
            {
                return false;
            }

            IBPTokenManager tokenManager;
            IBPStatusMessages statusMessages;
            if (context.Page == null)
            {
                // In a run without a page, a step set to use text is skipped whole, token rules
                // included. For this reason context.Page is never null below when useText is set.
                if (useText)
                {
                    return true;
                }
                tokenManager = context.Document.GetTokenManager();
                statusMessages = context.Document.GetStatusMessages();
            }
            else
            {
                tokenManager = context.Page.GetTokenManager();
                statusMessages = context.Page.GetStatusMessages();
            }

            List<string> page = null;
            bool hasText = false;
            IBPPageRange pageRange = null;
            if (useText)
            {
                if (context.Page.Text == null)
                {
                    PrintMessage(Resources.NoTextFound, statusMessages, BPStatusMessageType.bpStatusTypeWarning);
                }
                else
                {
                    // The text is read once and written back after all rules, so each rule sees
                    // the changes of the rules before it.
                    page = new List<string>(File.ReadAllLines(context.Page.Text.Filename));
                    pageRange = CreatePageRange();
                    hasText = page.Count > 0;
                }
            }

            for (int i = 0; i < regexps.Count; i++)
            {
                // Multiline makes ^ and $ match at every line. Rule i takes entry i of each
                // parallel list, so all the lists must have the same length.
                Regex regexp = new Regex(regexps[i], RegexOptions.Multiline | (matchCases[i] ? RegexOptions.None : RegexOptions.IgnoreCase));
                if (matchTokens[i])
                {
                    string value = ResolveTokens(context, searchInputs[i]);
                    string result = regexp.Replace(value, substitutions[i]);
                    // With clearInvalids set, a value the pattern left unchanged becomes empty.
                    if (clearInvalids[i] && value == result)
                    {
                        result = string.Empty;
                    }
                    string tokenName = names[i];
                    List<TokenParserMatch> tokens = subInPlaces[i] ? TokenParser.RetrieveTokens(searchInputs[i]) : null;
                    // The token is replaced in place only when the input is exactly one reference
                    // to an existing token. Otherwise a new token named after the rule is added.
                    if (tokens != null && tokens.Count == 1 && tokenManager.IsToken(tokens[0].TokenName))
                    {
                        tokenManager.GetToken(tokens[0].TokenName).TokenValue = result;
                        tokenName = tokens[0].TokenName;
                    }
                    else
                    {
                        tokenManager.AddToken(CreateToken(names[i], result));
                    }
                    PrintMessage(string.Format(Resources.PatternMatchingTestFormat, tokenName, result), statusMessages, BPStatusMessageType.bpStatusTypeInformation);
                }
                else if (hasText)
                {
                    pageRange.Range = lines[i];
                    for (int j = 0; j < page.Count; j++)
                    {
                        // InRange takes 1-based line numbers.
                        if (pageRange.InRange(j + 1))
                        {
                            page[j] = regexp.Replace(page[j], substitutions[i]);
                        }
                    }
                }
            }

            if (hasText)
            {
                // The lines are joined with Environment.NewLine, with none after the last line,
                // and written as UTF-16.
                File.WriteAllText(context.Page.Text.Filename, string.Join(Environment.NewLine, page.ToArray()), Encoding.Unicode);
            }
            return true;
        }
    }
}
