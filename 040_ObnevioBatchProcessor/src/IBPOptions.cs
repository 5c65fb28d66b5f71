using System;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Provides access to Batch Processor global options.
    /// </summary>
    public interface IBPOptions
    {
        /// <summary>
        /// Gets a value indicating whether ConfirmDelete is enabled.
        /// </summary>
        bool ConfirmDelete { get; }

        /// <summary>
        /// Gets a value indicating whether AutoTestProcess is enabled.
        /// </summary>
        bool AutoTestProcess { get; }

        /// <summary>
        /// Gets a value indicating whether AutoTestProcessZone is enabled.
        /// </summary>
        bool AutoTestProcessZone { get; }

        /// <summary>
        /// Gets a value indicating whether ShowProcessWizardInitial is enabled.
        /// </summary>
        bool ShowProcessWizardInitial { get; }

        /// <summary>
        /// Gets a value indicating whether ShowProcessWizardAlways is enabled.
        /// </summary>
        bool ShowProcessWizardAlways { get; }

        /// <summary>
        /// Gets a value indicating whether ShowOutputPaneOnError is enabled.
        /// </summary>
        bool ShowOutputPaneOnError { get; }

        /// <summary>
        /// Gets a value indicating whether ShowRevisionPaneOnNew is enabled.
        /// </summary>
        bool ShowRevisionPaneOnNew { get; }

        /// <summary>
        /// Gets a value indicating whether SelectPropertiesOnSelect is enabled.
        /// </summary>
        bool SelectPropertiesOnSelect { get; }

        /// <summary>
        /// The named option, or defaultValue when it is not set.
        /// </summary>
        T GetOption<T>(string name, T defaultValue);

        /// <summary>
        /// Sets the named option.
        /// </summary>
        void SetOption(string name, object value);
    }


    /// <summary>
    /// Provides access to Batch Processor global options.
    /// </summary>
    public interface IBPOptionsEx : IBPOptions
    {
        /// <summary>
        /// Gets the option with the given name.
        /// </summary>
        /// <param name="name">Option name.</param>
        /// <typeparam name="T">Type of the option value.</typeparam>
        /// <returns>Value of the option.</returns>
        T GetOption<T>(string name);

        /// <summary>
        /// Gets whether engine toolbar should be initialized.
        /// </summary>
        bool InitializeEngineToolbar { get; }

        /// <summary>
        /// Gets a value indicating whether ShowOutputPaneOnWarning is enabled.
        /// </summary>
        bool ShowOutputPaneOnWarning { get; }
    }
}
