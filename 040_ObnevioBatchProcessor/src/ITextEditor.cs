using System.Collections.Generic;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides access to the text editor.
    /// </summary>
    public interface ITextEditor
    {
        /// <summary>
        /// Gets the word map of the text.
        /// </summary>
        List<Pair<int, int>> WordMap { get; }

        /// <summary>
        /// Gets a value indicating whether the text is unicode.
        /// </summary>
        bool IsUnicode { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the text has been modified.
        /// </summary>
        bool IsModified { get; set; }

        /// <summary>
        /// Writes the text to the specified file.
        /// </summary>
        void PrintTextToFile(string textFilePath);
    }
}
