using System.Reflection;

namespace Obnevio.BatchProcessor.ComponentModel.Design;

/// <summary>
/// Provides messages about viewer behaviors to the <see cref="IPropertyViewer"/>.
/// </summary>
public interface IPropertyViewerItemDesigner
{
    /// <summary>
    /// Specifies that the property viewer should default to wizard view.
    /// </summary>
    bool DefaultToWizard { get; }

    /// <summary>
    /// Allows the property viewer to show the toggle buttons for wizard and properties view
    /// </summary>
    bool AllowWizard { get; }

    /// <summary>
    /// Notifies that a property has changed such that the object can validate
    /// and/or update the UI as needed.
    /// </summary>
    void OnPropertyChanged( string propertyName, object? oldValue, object? newValue );

    /// <summary>
    /// Gets/Sets the selcted property on the property viewer
    /// </summary>
    string? SelectedProperty { get; set; }

    /// <summary>
    /// Gets/Sets the selcted category on the property viewer
    /// </summary>
    int SelectedCategory { get; set; }

    /// <summary>
    /// Flag that indicates if the property is read-only because of an exception
    /// </summary>
	/// <param name="property"></param>
    bool IsPropertyReadOnly( PropertyInfo property );
}
