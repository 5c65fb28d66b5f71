using System.Collections.Generic;


namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control to allow the user to indicate where to save an text file
    /// </summary>
    public class CheckBoxWithTextTokensEditControl : CheckBoxWithTokensEditControl
    {
        /// <summary>
        /// extra tokens for text editor
        /// </summary>
        protected override List<string> ExtraTokens
        {
            get
            {
                // Adds the new-text-file token ahead of the common tokens offered by the base
                // control.
                return new List<string>(new string[] { Resources.CustomProcessNewTextFileToken } );
            }
        }
    }
}
