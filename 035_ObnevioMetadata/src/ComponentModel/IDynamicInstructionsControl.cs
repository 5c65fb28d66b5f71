using System;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Defines an interface for controls that allow their instructions to be changed.
    /// </summary>
    public interface IDynamicInstructionsControl
    {
        /// <summary>
        /// Occurs when ShowInstructions is changed.
        /// </summary>
        event EventHandler ShowInstructionsChanged;

        /// <summary>
        /// Gets a Boolean value that dictates whether or not to show instruction text.
        /// </summary>
        bool ShowInstructions
        {
            // Callers should read this again after ShowInstructionsChanged, since the value can
            // change at runtime.
            get;
        }
    }
}
