using System.Collections.Generic;
using static Obnevio.UI.ControlWithTokens;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Provides an interface for providing context and custom tokens for a token textbox.
    /// </summary>
    public interface ITokenTextboxService
    {
        /// <summary>
        /// The tokens to appear in the FunctionMenu.
        /// </summary>
        IEnumerable<TokenListMenuItem> AdditionalTokens { get; }

        /// <summary>
        /// Tokens to display under the CustomNames heading.
        /// </summary>
        IEnumerable<TokenListMenuItem> CustomTokenNames { get; }
    }
}
