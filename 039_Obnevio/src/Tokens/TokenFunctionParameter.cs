using System;

namespace Obnevio
{
    /// <summary>
    /// One argument of a token function, as the parser read it: its text with escapes removed,
    /// the raw text as written, and where it stands in the parsed string.
    /// </summary>
    public class TokenFunctionParameter : ICloneable
    {
        public TokenFunctionParameter()
        {
        }

        public TokenFunctionParameter(string parameterString)
        {
            ParameterString = parameterString;
        }

        /// <summary>
        /// The argument's value, with the parser's escapes removed.
        /// </summary>
        public string ParameterString { get; set; }

        /// <summary>
        /// The argument as written in the parsed text, escapes included.
        /// </summary>
        public string DelimitedParameterString { get; set; }

        /// <summary>
        /// Index of the argument's first character in the parsed text.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Index just past the argument's last character in the parsed text.
        /// </summary>
        public int EndIndex { get; set; }

        public TokenFunctionParameter Clone()
        {
            return (TokenFunctionParameter)MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            return ParameterString;
        }
    }
}
