using Obnevio.Metadata.Token;
using System;

namespace Obnevio.Metadata
{
    /// <summary>
    /// Represents the <see cref="EventArgs"/> for the <see cref="ControlWithTokens.ValidateToken"/> event.
    /// </summary>
    public class ValidateTokenEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateTokenEventArgs"/> class.
        /// </summary>
        /// <param name="token">The token to validate</param>
        public ValidateTokenEventArgs(TokenParserMatch token)
        {
            // IsValid starts true, so a token counts as valid unless a handler sets it to false.
            this.Token = token;
        }

        /// <summary>Gets the token that was requested for validation..</summary>
        /// <value>Token token</value>
        public TokenParserMatch Token { get; }

        /// <summary>Gets or sets whether the token is valid.</summary>
        /// <value>True if the token is valid, False otherwise</value>
        public bool IsValid { get; set; } = true;
    }
}
