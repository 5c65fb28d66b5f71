using System;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>
    /// Defines the basic interface for any <see cref="IDocumentClassOption"/> control.
    /// </summary>
    /// <remarks>The Document Class Options UI will use this interface to present the document class option controls.</remarks>
    public interface IDocumentClassOptionControl : IDisposable
    {
        /// <summary>
        /// Occurs when the control's <see cref="IsValid"/> property changes.
        /// </summary>
        event EventHandler IsValidChanged;

        /// <summary>
        /// Occurs when an error is raised. Error messages are typically reported to the user.
        /// </summary>
        event EventHandler<EventArgs<Exception>> ErrorOccurred;
        
        /// <summary>
        /// Gets a value indicating whether the control has valid settings.
        /// </summary>
        /// <value><c>true</c> if the control is valid; otherwise, <c>false</c>.</value>
        bool IsValid { get; }

        /// <summary>
        /// Gets a value indicating whether the control's user interface has been modified by the user.
        /// </summary>
        bool IsModified { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the control's user interface is read-only.
        /// </summary>
        /// <value><c>true</c> if read-only; otherwise, <c>false</c>.</value>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Gets the help topic ID.
        /// </summary>
        /// <value>The help topic ID.</value>
        string HelpTopicID { get; }

        /// <summary>
        /// Initializes the user interface with the settings of a <see cref="QF8DocumentClass"/>.
        /// </summary>
        /// <param name="docClass">The document class to preview.</param>
        /// <param name="serviceProvider">The service provider of designers.</param>
        void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider);

        /// <summary>
        /// Applies the user interface's settings to a <see cref="QF8DocumentClass"/>.
        /// </summary>
        /// <param name="docClass">The document class to configure.</param>
        void ApplyChanges(QF8DocumentClass docClass);
  }
}
