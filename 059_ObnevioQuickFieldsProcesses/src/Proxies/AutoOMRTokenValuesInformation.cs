using System.Collections.Generic;
using ComponentModel = Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Holds the token values assigned for checkbox recognition results.
    /// </summary>
    public class AutoOMRTokenValuesInformation
    {
        private string trueToken = string.Empty;
        private string falseToken = string.Empty;
        private List<string> tokens = new List<string>();
        private string noneToken = string.Empty;

        /// <summary>
        /// Initializes a new instance of <see cref="AutoOMRTokenValuesInformation"/>
        /// </summary>
        public AutoOMRTokenValuesInformation()
        {
            // The defaults come from localized resources. NoneToken starts with the same text as
            // FalseToken.
            trueToken = Resources.True;
            falseToken = Resources.False;
            noneToken = Resources.False;
            tokens = new List<string>();
        }

        /// <summary>
        /// Gets or sets the assigned true token.
        /// </summary>
        public string TrueToken
        {
            get { return trueToken; }
            set { trueToken = value; }
        }
        /// <summary>
        /// Gets or sets the assigned false token.
        /// </summary>
        public string FalseToken
        {
            get { return falseToken; }
            set { falseToken = value; }
        }
        /// <summary>
        /// Gets or sets the assigned tokens.
        /// </summary>
        public List<string> Tokens
        {
            get { return tokens; }
            // Any list may be assigned. Clone enumerates Tokens, so it needs a non-null list.
            set { tokens = value;}
        }
        /// <summary>
        /// Gets or sets the assigned none token.
        /// </summary>
        public string NoneToken
        {
            get { return noneToken; }
            set { noneToken = value; }
        }

        /// <summary>
        /// The token list is copied into a new list, so adding to or removing from one instance's
        /// Tokens leaves the other unchanged.
        /// </summary>
        public AutoOMRTokenValuesInformation Clone()
        {
            AutoOMRTokenValuesInformation output = new AutoOMRTokenValuesInformation();
            output.TrueToken = this.TrueToken;
            output.FalseToken = this.FalseToken;
            output.NoneToken = this.NoneToken;
            foreach (string token in this.Tokens)
            {
                output.Tokens.Add(token);
            }
            return output;
        }
    }
}
