using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Control to allow the user to indicate where to save an annotations file
    /// </summary>
    public class CheckBoxWithAnnotationTokensEditControl : CheckBoxWithTokensEditControl
    {
        /// <summary>
        /// extra tokens for annotations
        /// </summary>
        protected override List<string> ExtraTokens
        {
            get
            {
                // Adds the new-annotation-file token ahead of the common tokens offered by the
                // base control.
                return new List<string>(new string[] { Resources.CustomProcessNewAnnotationFileToken });
            }
        }
    }
}
