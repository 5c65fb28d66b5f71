using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control to allow the user to indicate where to save a location file
    /// </summary>
    public class CheckBoxWithLocationTokensEditControl : CheckBoxWithTokensEditControl
    {

        /// <summary>
        /// extra tokens for Location editor
        /// </summary>
        protected override List<string> ExtraTokens
        {
            get
            {
                // Adds the new-location-file token ahead of the common tokens offered by the base
                // control.
                return new List<string>(new string[] { Resources.CustomProcessNewLocationFileToken });
            }
        }
    }
}
