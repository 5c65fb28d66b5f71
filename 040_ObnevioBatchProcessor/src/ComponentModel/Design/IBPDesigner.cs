using System;
using System.Collections.Generic;
using Obnevio.Project;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Provides interaction support with the UI for design-type things such as 
/// inheriting standard commands via the DefaultCommands setting and specifying
/// additional properties and actions based on the item.
/// </summary>
public interface IBPDesigner: IServiceProvider
{
    /// <summary>
    /// Item the designer is bound to, as set by Initialize.
    /// </summary>
    ISessionItem Item { get; }

    /// <summary>
    /// Gets the dynamic commands for the ActionEditor list; include only dynamic/additional
    /// item specific actions that aren't already in the default session menu.
    /// </summary>
    IEnumerable<Command> ItemActionCommands { get; }

    /// <summary>
    /// Runs the item's default action. It returns nothing, so no outcome reaches the caller.
    /// </summary>
    void DoDefaultAction();

    /// <summary>
    /// Inits the designer to the current item.
    /// </summary>
    void Initialize( ISessionItem value );

    /// <summary>
    /// Updates the session's internal data storage
    /// </summary>
    void Update( string property );

    /// <summary>
    /// Validate an item property
    /// </summary>
    bool ValidateProperty( string property, object newValue, List<string> validationErrors );

    /// <summary>
    /// Allows the designer to fish out items from the session, etc.
    /// </summary>
    bool BeforeSelected();

    /// <summary>
    /// SelectItem sits between BeforeSelected and AfterSelected; LostSelection is the counterpart
    /// when the selection moves away.
    /// </summary>
    void SelectItem();

    void AfterSelected();

    void LostSelection();

    /// <summary>
    /// Query this before DeleteItem. DeleteItem's bool reports whether the delete went through.
    /// </summary>
    bool CanDeleteItem();

    bool DeleteItem();
}
