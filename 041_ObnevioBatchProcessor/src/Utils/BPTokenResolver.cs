using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using SelsaTo;

namespace Obnevio.BatchProcessor.Utils
{
    [Guid("66241236-8262-4BFD-8627-6772B0DF9408")]
    [ProgId("BPObjectsClient91.BPTokenResolver.1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BPTokenResolver : IBPTokenResolver
    {
        #region IBPTokenResolver Members

        /// <summary>
        /// Tokens the manager does not recognise are copied through unchanged, so the output
        /// differs from the input only where a known token appeared. The manager is queried once
        /// per match, so a name repeated in the input is looked up each time.
        /// </summary>
        string IBPTokenResolver.ResolveTokens(IBPTokenManager tokenManager, string input)
        {
            List<TokenParserMatch> tokenList = TokenParser.RetrieveTokens(input);

            //If there are no tokens, we can return right away
            if (tokenList.Count == 0)
            {
                // The same instance is returned, so callers get no copy in this case.
                return input;
            }

            StringBuilder retValue = new StringBuilder(string.Empty);

            int lastIndex = 0;

            // Matches must come in ascending, non-overlapping order with an inclusive EndIndex;
            // lastIndex advances past each one, so an out-of-order match would give Substring a
            // negative length and throw.
            foreach (TokenParserMatch match in tokenList)
            {
                //Check to see if the token exists
                if (tokenManager.IsToken(match.TokenName))
                {
                    //Copy everything up to the start of this token into the result string
                    retValue.Append(input.Substring(lastIndex, match.StartIndex - lastIndex));
                    //Retrieve the token and copy it into the result string
                    IBPToken token = tokenManager.GetToken(match.TokenName);
                    retValue.Append(token.TokenValue);
                }
                else
                {
                    //Token doesn't exist, copy everything into the result string
                    retValue.Append(input.Substring(lastIndex, (match.EndIndex - lastIndex) + 1));
                }
                //Move our index one past the end of the token.
                lastIndex = match.EndIndex + 1;
            }

            //Copy the rest of the string into the result, if there is any
            retValue.Append(input.Substring(tokenList[tokenList.Count - 1].EndIndex + 1));
            return retValue.ToString();
        }

        #endregion
    }
}
