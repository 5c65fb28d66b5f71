using System.Collections.Generic;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Defines properties and a method that all property viewers used by the
/// Batch Processor application must implement
/// </summary>
public interface IPropertyViewer : IBackendItemWithKey, IBackendItem
{
    /// <summary>
    /// The current item being viewed in the panel
    /// </summary>
    object? Item { get; set; }

    /// <summary>
    /// Gets/Sets possible link commands
    /// </summary>
    List<Command> LinkCommands { get; set; }

    /// <summary>
    /// Save changes back to the item
    /// </summary>
    void Save();

    /// <summary>
    /// Load new changes into the item
    /// </summary>
    /// <param name="fullReload">If true reloads ALL controls with updated data, otherwise just validates the data is correct.</param>
    void Load( bool fullReload );

    /// <summary>
    /// Shows the named property's value anew from the item
    /// </summary>
    void Load( string propertyName );

    /// <summary>
    /// Shows the value as the named property's value
    /// </summary>
    void Load( string propertyName, object value );

    /// <summary>
    /// Shows the item selected
    /// </summary>
    void SelectItem( ISessionItem selectedItem );

    /// <summary>
    /// Whether the shown properties may not be changed
    /// </summary>
    bool ReadOnly { get; set; }

    /// <summary>
    /// Does the viewer support wizards?
    /// </summary>
    bool IsWizard { get; }

    /// <summary>
    /// Starts the viewer in a wizard mode
    /// </summary>
    void ShowWizard();

    /// <summary>
    /// Ends the wizard mode
    /// </summary>
    void FinishWizard();

    /// <summary>
    /// Gets/Sets the text for the viewer
    /// </summary>
    string Text { get; set; }

    /// <summary>
    /// Gets/Sets the instructions for linkcommands
    /// </summary>
    string LinkCommandInstructions { get; set; }

    /// <summary>
    /// Selects the property to show on the current property viewer
    /// </summary>
    /// <param name="property"></param>
    void SelectProperty( string property );

    /// <summary>
    /// Re-reads the shown values of a property (all properties when null) from the item.
    /// </summary>
    void RefreshValues( string property );
}
