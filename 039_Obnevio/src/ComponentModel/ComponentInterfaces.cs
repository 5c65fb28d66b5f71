using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Reflection;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Implemented by objects that wrap an enumeration value with associated data.
    /// </summary>
    public interface IEnumWithData
    {
        /// <summary>Gets or sets the enumeration value.</summary>
        object EnumValue { get; set; }
        /// <summary>Gets or sets the data associated with the value.</summary>
        object EnumData { get; set; }
    }

    /// <summary>
    /// Implemented by objects that display different images when expanded or collapsed.
    /// </summary>
    public interface IExpandCollapseImage
    {
        /// <summary>Gets the key of the image shown when expanded.</summary>
        string ExpandedImageKey { get; }
        /// <summary>Gets the image shown when expanded.</summary>
        Image ExpandedImage { get; }
        /// <summary>Gets the key of the image shown when collapsed.</summary>
        string CollapsedImageKey { get; }
        /// <summary>Gets the image shown when collapsed.</summary>
        Image CollapsedImage { get; }
    }

    /// <summary>
    /// Implemented by objects that provide instructions to the user.
    /// </summary>
    public interface IHasInstructions
    {
        /// <summary>Gets the instructions text.</summary>
        string Instructions { get; }
    }

    /// <summary>
    /// Implemented by objects that are associated with a numeric help identifier.
    /// </summary>
    public interface IHelpID
    {
        /// <summary>Gets or sets the help identifier.</summary>
        int HelpID { get; set; }
    }

    /// <summary>
    /// Implemented by objects that are associated with a help topic.
    /// </summary>
    public interface IHelpTopicID
    {
        /// <summary>Gets the help topic identifier.</summary>
        string HelpTopicID { get; }
    }

    /// <summary>
    /// Implemented by objects that are initialized with a value and services.
    /// </summary>
    public interface IInitialize
    {
        /// <summary>Initializes the object.</summary>
        /// <param name="provider">Services available to the object.</param>
        /// <param name="value">The value to initialize with.</param>
        void Initialize(IServiceProvider provider, object value);
    }

    /// <summary>
    /// Implemented by objects that provide a display name for a given culture.
    /// </summary>
    public interface ILocalizedDisplayName
    {
        /// <summary>Gets the display name for the specified culture.</summary>
        string GetDisplayName(CultureInfo cultureInfo);
    }

    /// <summary>
    /// Implemented by objects that validate names.
    /// </summary>
    public interface INameValidation
    {
        /// <summary>Returns whether the name is valid, providing an error message otherwise.</summary>
        bool ValidateName(string name, out string validationError);
    }

    /// <summary>
    /// Implemented by objects that have a name.
    /// </summary>
    public interface INamed
    {
        /// <summary>Raised when the name changes.</summary>
        event EventHandler NameChanged;
        /// <summary>Gets the name.</summary>
        string Name { get; }
    }

    /// <summary>
    /// Implemented by objects that return the getter method of a property by name for comparisons.
    /// </summary>
    public interface IObjectPropertyComparer
    {
        /// <summary>Gets the getter method of the named property.</summary>
        MethodInfo GetGetPropertyMethod(string propertyName);
    }

    /// <summary>
    /// Implemented by pages of an options dialog.
    /// </summary>
    public interface IOptionsPage
    {
        /// <summary>Applies the changes made on the page.</summary>
        void ApplyChanges();
        /// <summary>Discards the changes made on the page.</summary>
        void CancelChanges();
        /// <summary>Called before the page is shown.</summary>
        void BeforeShow();
        /// <summary>Called after the page is hidden.</summary>
        void AfterHide();
    }

    /// <summary>
    /// Implemented by objects that allow selecting properties.
    /// </summary>
    public interface IPropertySelector
    {
        /// <summary>Selects the next property.</summary>
        void SelectNextProperty();
        /// <summary>Selects the named property.</summary>
        void SelectProperty(string propertyName);
    }

    /// <summary>
    /// Implemented by objects that support printing.
    /// </summary>
    public interface ISupportPrinting
    {
        /// <summary>Gets whether the object can be printed.</summary>
        bool CanPrint { get; }
        /// <summary>Gets or sets the page settings.</summary>
        PageSettings PageSettings { get; set; }
        /// <summary>Shows the page setup dialog.</summary>
        void ShowPageSetupDialog();
        /// <summary>Shows the print dialog.</summary>
        void ShowPrintDialog();
        /// <summary>Shows the print preview dialog.</summary>
        void ShowPrintPreviewDialog();
    }

    /// <summary>
    /// Implemented by objects whose title bar can be drawn by a title bar renderer.
    /// </summary>
    public interface ITitleBarRendererSupportable
    {
        /// <summary>Gets the border width.</summary>
        int BorderWidth { get; }
        /// <summary>Gets the border color.</summary>
        Color BorderColor { get; }
        /// <summary>Gets the background color.</summary>
        Color BackColor { get; }
        /// <summary>Gets the gradient color.</summary>
        Color GradientColor { get; }
        /// <summary>Gets the gradient mode.</summary>
        LinearGradientMode GradientMode { get; }
    }

    /// <summary>
    /// Implemented by objects that can be validated.
    /// </summary>
    public interface IValidatable
    {
        /// <summary>Raised when the validity changes.</summary>
        event EventHandler IsValidChanged;
        /// <summary>Gets whether the object is valid.</summary>
        bool IsValid { get; }
    }

    /// <summary>
    /// Implemented by objects that hold a value.
    /// </summary>
    public interface IValued
    {
        /// <summary>Raised when the value changes.</summary>
        event EventHandler<ChangedEventArgs<object>> ValueChanged;
        /// <summary>Gets or sets the value.</summary>
        object Value { get; set; }
        /// <summary>Gets the expected type of the value.</summary>
        Type ExpectedValueType { get; }
    }

    /// <summary>
    /// Implemented by objects that hold a typed value.
    /// </summary>
    /// <typeparam name="T">The type of the value.</typeparam>
    public interface IValued<T>
    {
        /// <summary>Raised when the value changes.</summary>
        event EventHandler<ChangedEventArgs<T>> ValueChanged;
        /// <summary>Gets or sets the value.</summary>
        T Value { get; set; }
    }

    /// <summary>
    /// Implemented by objects that report progress while reading or writing XML.
    /// </summary>
    public interface IXmlProgress
    {
        /// <summary>Raised when an element is written.</summary>
        event EventHandler ElementWritten;
        /// <summary>Raised when an element is read.</summary>
        event EventHandler ElementRead;
        /// <summary>Gets or sets the total number of counted nodes.</summary>
        int TotalNodeCount { get; set; }
        /// <summary>Gets the names of the elements that are counted.</summary>
        ICollection<string> CountedElements { get; }
    }
}
