/*
 * Puts the page token first in the image-processing token lists: both methods copy the base list,
 * insert the Page token at index 0 and return a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor;
using System.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.ComponentModel
{
    [Designer(typeof(QFImageProcessesDesigner), typeof(BPItemDesigner))]
    [HelpTopic(Keyword = "Page Processing")]
    internal class QFImageProcesses : ImageProcesses
    {
        /// <summary>
        /// currentItemKey goes straight to the base, and the page token is added whatever its
        /// value.
        /// </summary>
        public override ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            List<Token> tokens = new List<Token>(base.GetAvailableTokens(currentItemKey));
            tokens.Insert(0, new Token(Resources.PageToken, TokenType.Page));
            return tokens.AsReadOnly();
        }

        /// <summary>
        /// Retrieves all the available tokens.
        /// </summary>
        /// <returns>A list of available tokens.</returns>
        public override ReadOnlyCollection<Token> GetTokens()
        {
            List<Token> tokens = new List<Token>(base.GetTokens());
            tokens.Insert(0, new Token(Resources.PageToken, TokenType.Page));
            return tokens.AsReadOnly();
        }
    }
}
