using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents a prompt that displays a message box to get user input.
    /// </summary>
    public class MessageBoxPrompt : Prompt
    {
        /// <summary>
        /// Not read in this class. Suppression goes through IsSilent, which comes from the base
        /// class.
        /// </summary>
        public static bool Silent { get; set; }

        private MessageBoxIcon windowIcon;
        private MessageBoxButtons buttons;
        private MessageBoxDefaultButton defaultButton;
        /// <summary>
        /// Passed to the dialog; the button values listed are handed over together with the
        /// show-again state.
        /// </summary>
        private List<MessageBoxDefaultButton> buttonsToDisableWhenNotShownAgain = new List<MessageBoxDefaultButton>();
        
        /// <summary>
        /// Initializes a new instances of the <see cref="MessageBoxPrompt"/> class.
        /// </summary> 
        /// <param name="value">The <see cref="DialogResult"/> that will be returned if the prompt is not shown</param>
        /// <param name="isShown">Indicates whether the prompt will be displayed to the user.</param>
        /// <param name="key">The Key to associate with the Prompt</param>
        /// <param name="name">The Name to associate with the Prompt</param>
        /// <param name="buttons">The <see cref="MessageBoxButtons"/> to display.</param>
        public MessageBoxPrompt(string key, string name, DialogResult value, bool isShown, MessageBoxButtons buttons)
            : base(key, name, value, typeof(DialogResult), isShown)
        {
            this.buttons = buttons;
        }

        /// <summary>
        /// Initializes a new instances of the <see cref="MessageBoxPrompt"/> class.
        /// </summary> 
        /// <param name="value">The <see cref="DialogResult"/> that will be returned if the prompt is not shown.</param>
        /// <param name="isShown">Indicates whether the prompt will be displayed to the user.</param>
        /// <param name="key">The Key to associate with the Prompt</param>
        /// <param name="name">The Name to associate with the Prompt</param>
        /// <param name="icon">The <see cref="MessageBoxIcon"/> to display.</param>
        /// <param name="buttons">The <see cref="MessageBoxButtons"/> to display.</param>
        /// <param name="defaultButton">The default <see cref="MessageBoxDefaultButton"/> to display.</param>
        public MessageBoxPrompt(string key, string name, DialogResult value, bool isShown, MessageBoxIcon icon, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
            : base(key, name, value, typeof(DialogResult), isShown)
        {
            this.windowIcon = icon;
            this.buttons = buttons;
            this.defaultButton = defaultButton;
        }

        /// <summary>
        /// Gets the <see cref="DialogResult"/> that will be returned as if the prompt was shown.  This Value is used when the 
        /// prompt is not shown.  Use the DefaultResult property when the prompt does not have to be shown to get the default value.
        /// </summary>
        public DialogResult DefaultResult
        {
            get { return (DialogResult)Value; }
        }

        /// <summary>
        /// Gets or sets whether to display the 'Do not show this message in the future' checkbox.
        /// </summary>
        public bool HideDoNotShowAgainCheckbox { get; set; }

        public IList<MessageBoxDefaultButton> ButtonsToDisableOnNotShowAgain
        {
            get { return buttonsToDisableWhenNotShownAgain; }
        }

        /// <summary>
        /// Displays the message box to get input from the user.
        /// </summary> 
        /// <param name="parentWindow">The parent for the message box.</param>
        /// <param name="message">The message string to display, if needed.</param>
        /// <param name="caption">The caption string to display.</param> 
        /// <returns>A <see cref="PromptResult"/>.</returns>
        protected override PromptResult ShowPrompt(IWin32Window parentWindow, string message, string caption)
        {
            // A non-Control parent falls back to the active project form, which is used only to
            // decide whether a thread hop is needed.
            Control control = parentWindow is Control ? ((Control)parentWindow) : Project.BaseProject.ActiveForm;

            // The dialog must be created on the UI thread, so calls from other threads re-enter
            // this method through Invoke and return its result.
            if (control != null && control.InvokeRequired)
            {
                return (PromptResult)control.Invoke(new Func<IWin32Window, string, string, PromptResult>(ShowPrompt), parentWindow, message, caption);
            }

            // When the prompt is suppressed the stored value is returned and WasShown is false.
            if (IsShown && !IsSilent)
            {
                using (MessagePromptDialog dialog = new MessagePromptDialog(message, buttons, defaultButton, windowIcon, this.buttonsToDisableWhenNotShownAgain))
                {
                    dialog.ShowAgainVisible = !HideDoNotShowAgainCheckbox;
                    if (string.IsNullOrEmpty(caption))
                        dialog.Text = Project.BaseProject.Name;
                    else
                        dialog.Text = caption;

                    // show modally
                    DialogResult result = dialog.ShowDialogRtl(parentWindow);
                    
                    // patch up the result before returning
                    Value = result; 
                    // Don't update the prompt's showagain value if the result is a cancel
                    if (result != DialogResult.Cancel)
                        IsShown = dialog.ShowAgain;
                    return new PromptResult(this, result, true);
                }
            }
            else
            {
                return new PromptResult(this, DefaultResult, false);
            }
        }
    }
}
