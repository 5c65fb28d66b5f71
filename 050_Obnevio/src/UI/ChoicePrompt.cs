using System;
using Obnevio.Project;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a prompt with a generic choice allowed.
    /// </summary>
    public class ChoicePrompt : Prompt
    {
        #region Public Constructor

        /// <summary>
        /// Creates a new instance of the ChoicePrompt class
        /// </summary>
        /// <param name="key">the key of the prompt</param>
        /// <param name="name">the name of the prompt</param>
        /// <param name="value">the prompt value</param>
        /// <param name="isShown">whether the prompt should be shown</param>
        public ChoicePrompt(string key, string name, object value, bool isShown)
            : base(key, name, value, value.GetType(), isShown)
        {
        }

        #endregion Public Constructor

        #region protected methods
        protected override PromptResult ShowPrompt(IWin32Window parentWindow, string message, string caption)
        {
            // When the prompt is suppressed, OK is returned without any dialog, the current Value
            // stands, and the last flag records that nothing was shown.
            if (IsShown)
            {
                using (ChoicePromptDialog choicePromptDialog = new ChoicePromptDialog(message, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxIcon.Question, TypeGetter.GetType(this.Type), this.Value))
                {
                    //Set the caption for the choice prompt
                    choicePromptDialog.Text = caption;
                    DialogResult dialogResult = choicePromptDialog.ShowDialogRtl(parentWindow);
                    

                    // Only a cancelled dialog leaves Value and IsShown untouched. Any other result
                    // stores both.
                    if ((dialogResult != DialogResult.Cancel))
                    {
                        // Store the chosen value
                        this.Value = choicePromptDialog.Value;

                        // The user selected "ok" in the prompt dialog box.
                        // Now save their "do not show again" setting
                        this.IsShown = choicePromptDialog.ShowAgain;
                    }

                    // This is returned for OK and Cancel alike; the caller reads the dialog result
                    // to tell them apart.
                    return new PromptResult(this, dialogResult, true);    
                }
               
            }
            else
            {
                // no need to show the prompt
                return new PromptResult(this, DialogResult.OK, false);
            }
        }
        #endregion protected methods
    }
}
