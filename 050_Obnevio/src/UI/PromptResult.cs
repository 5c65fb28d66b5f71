using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// Represents the result of displaying a <see cref="Prompt"/>. This result encapsulates the value returned by the prompt,
    /// and whether the prompt was shown.
    /// </summary>
    public class PromptResult
    {
        private Prompt prompt;
        private DialogResult result;
        private bool wasShown;

        /// <summary>
        /// Initializes a new instance of the PromptResult.
        /// </summary>
        /// <param name="prompt">The prompt that produced the result.</param>
        /// <param name="result">The result that was returned.</param>
        /// <param name="wasShown">Whether the prompt was shown.</param>
        public PromptResult(Prompt prompt, DialogResult result, bool wasShown)
        {
            this.prompt = prompt;
            this.result = result;
            this.wasShown = wasShown;
        }

        /// <summary>
        /// Gets the prompt associated with this result.
        /// </summary>
        public Prompt Prompt
        {
            get { return prompt; }
        }


        /// <summary>
        /// Gets the result returned from the prompt.
        /// </summary>
        public DialogResult Result
        {
            get { return result; }
        }

        /// <summary>
        /// Gets the value returned from the prompt.
        /// </summary>
        public object Value
        {
            // Reads the prompt live, so it reflects changes made to the prompt after this result
            // was created.
            get { return prompt.Value; }
        }

        /// <summary>
        /// Gets whether the prompt was shown
        /// </summary>
        public bool WasShown
        {
            get { return wasShown; }
        }

        /// <summary>
        /// Gets whether the prompt will be shown again
        /// </summary>
        public bool ShowAgain
        {
            // Reads the prompt live, and is false while silent mode is on whatever the user chose.
            get { return prompt.IsShown; }
        }

        /// <summary>
        /// Gets a strong typed value.
        /// </summary>
        /// <typeparam name="T">Type to cast to.</typeparam>
        /// <returns>The value for the result.</returns>
        public T GetValue<T>()
        {
            // Throws InvalidCastException if T does not match the stored type; for
            // MessageBoxPrompt that type is DialogResult.
            return (T)Value;
        }
    }
}
