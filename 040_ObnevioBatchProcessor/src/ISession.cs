using System;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Defines properties and methods that all Session objects must implement.
/// </summary>
public interface ISession : ISessionItem, ISessionXmlSerialize, IBPPublisher
{
    /// <summary>
    /// Gets/Sets the name of this Batch Processor session
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets/Sets the description of this Batch Processor session
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// Gets/Sets the <see cref="EngineManager"/> associated with this session
    /// </summary>
    EngineManager EngineManager { get; }

    /// <summary>
    /// Gets/Sets the path to save processed documents
    /// </summary>
    string Path { get; set; }

    /// <summary>
    /// Gets/Sets if documents are sent to the repository immediately after the document completes all its processes
    /// </summary>
    bool SendImmediately { get; set; }

    /// <summary>
    /// Gets the unique Id for this session
    /// </summary>
    Guid SessionId { get; }

    /// <summary>
    /// Manager of the session's document classes; exposed read-only, so it cannot be swapped
    /// through this interface.
    /// </summary>
    ClassManager ClassManager { get; }

    /// <summary>
    /// Document revision of the session, exposed under the name DocumentManager; read-only like
    /// ClassManager.
    /// </summary>
    DocumentRevision DocumentManager { get; set; }

    /// <summary>
    /// Gets the root of the session's process profiles (personal and public)
    /// </summary>
    ProcessProfilesRoot ProcessProfilesRoot { get; }


    /// <summary>
    /// Gets the undo systems of the session: one global, one per item.
    /// </summary>
    IBPUndo UndoManager { get; }

    /// <summary>
    /// Gets the pre-processing applied to pages before they are identified.
    /// </summary>
    PreProcessing PreProcessing { get; }

    /// <summary>
    /// Gets whether the session has changed since it was loaded or saved.
    /// </summary>
    bool IsModified { get; set; }

    bool IsAdministrationSecured { get; }

    bool IsSessionSecured { get; }

    /// <summary>
    /// Records that an item of the session changed, so the session needs saving.
    /// </summary>
    void MarkModified(ISessionItem item);

    /// <summary>
    /// Marks the session modified by a change of its engine's settings.
    /// </summary>
    void MarkModified(EngineProxy engine);
}
