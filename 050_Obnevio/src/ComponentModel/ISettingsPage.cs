namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>Interface for a settings page.</summary>
    public interface ISettingsPage
    {
        /// <summary>Attempts to apply changes from the option page</summary>
        void Apply();

        /// <summary>Attempts to cancel changes to the option page.</summary>
        void Cancel();

        /// <summary>Attempts to set changes to the default option page.</summary>
        void Default();

        /// <summary>
        /// Occurs when one of the settings on a page is changed.
        /// </summary>
        event EventHandler SettingChanged;
    }
}
