using System;
using System.ComponentModel;
using Obnevio.Configuration;
using System.Windows.Forms;
using Obnevio.UI;
using System.Resources;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// This interface is implemented by objects than contain logical/"being" data as opposed to Data Bindable properties.
    /// </summary>
    public interface IReadOnly
    {
        /// <summary>
        /// Gets or sets whether the current item is read-only.
        /// </summary>
        bool ReadOnly { get; set; }
    }

    /// <summary>
    /// Implemented by services that report whether their consumers are read-only.
    /// </summary>
    public interface IReadOnlyService
    {
        /// <summary>
        /// Raised when the read-only state changes.
        /// </summary>
        event EventHandler ReadOnlyChanged;
        /// <summary>
        /// Gets whether the current state is read-only.
        /// </summary>
        bool ReadOnly { get; }
    }
}

namespace Obnevio.Configuration
{
    /// <summary>
    /// Implemented by configuration objects that belong to a named profile and can be written out
    /// on request.
    /// </summary>
    public interface ISaveConfiguration
    {
        /// <summary>
        /// Gets the name of the profile this configuration belongs to.
        /// </summary>
        string Profile { get; }
        /// <summary>
        /// Writes the current configuration.
        /// </summary>
        void Save();
    }
}
