using System.Collections.Generic;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Responsible for providing messages about with filtering and saving functionality.
/// </summary>
public interface IOutputMessageView : IBackendItemWithKey, IBackendItem
{
    /// <summary>
    /// Loads a saved output stream
    /// </summary>
    /// <param name="filename"></param>
    void Load( string filename );

    /// <summary>
    /// Saves the current view too a file
    /// </summary>
    /// <param name="filename"></param>
    void Save( string filename );

    /// <summary>
    /// Adds a message to the output
    /// </summary>
    /// <param name="message"></param>
    void AddMessage( OutputMessage message );

    /// <summary>
    /// Adds a set of messages to the output
    /// </summary>
    /// <param name="messages"></param>
    void AddMessages( IEnumerable<OutputMessage> messages );

    /// <summary>
    /// Clears the messages being shown
    /// </summary>
    void Clear();
}

/// <summary>
/// Responsible for providing text output with save functionality.
/// </summary>
public interface IOutputView: IOutputMessageView, IBackendItemWithKey, IBackendItem
{
    /// <summary>
    /// Adds a message to the view
    /// </summary>
    /// <param name="message"></param>
    void Write( string message );

    /// <summary>
    /// Adds a set of messages to the view
    /// </summary>
    /// <param name="message"></param>
    void Write( IEnumerable<string> message );

    /// <summary>
    /// Whether the view shows itself when a message needs attention
    /// </summary>
    bool AutoShowEnabled { get; set; }

    /// <summary>
    /// Lets the user save the shown text to a file; false when nothing was saved
    /// </summary>
    bool SaveToText();

    /// <summary>
    /// Whether the view shows any text
    /// </summary>
    bool ContainsText { get; }
}
