using System;
using System.Windows.Forms;

namespace Obnevio.Project
{
    /// <summary>
    /// Enumerates the different switches that control the help provider context sensitive behavior.
    /// </summary>
    public enum HelpProviderMethod
    {
        /// <summary>
        /// No F1 method
        /// </summary>
        None = 0,
        /// <summary>
        /// Shows CHM
        /// </summary>
        Chm,
        /// <summary>
        /// Shows Web based help
        /// </summary>
        Web, 
        /// <summary>
        /// Forces the forms to use the local CHM files
        /// </summary>
        Local,
        /// <summary>
        /// Shows only a custom web method. If the Url property is not set, nothing will happen.
        /// </summary>
        CustomWeb,
        /// <summary>
        /// The method could not be determined; like None, the user is asked for one.
        /// </summary>
        Unknown,
        // The names other callers give the same methods.
        NotChecked = None,
        Unavailable = Chm,
        WebBrowser = Web,
        UseDirectly = Web,
        CallForHelp = Local,
        Custom = CustomWeb
    }

    /// <summary>
    /// Enumerates the different localization models, so formatting strings for different cultures or regions is simple.
    /// </summary>
    public enum HelpProviderLocalization
    {
        /// <summary>
        /// Use the <see cref="_2ISO"/> format string.
        /// </summary>
        ISO2,
        /// <summary>
        /// Use the <see cref="_3ISO"/> format string.
        /// </summary>
        ISO3,
        /// <summary>
        /// Use the <see cref="Windows"/> format string.
        /// </summary>
        Windows,
        /// <summary>
        /// Use the <see cref="CultureRegion"/> format string.
        /// </summary>
        CultureRegion,
        /// <summary>
        /// The name other callers give <see cref="CultureRegion"/>.
        /// </summary>
        CultureInfo = CultureRegion
    }

    /// <summary>
    /// For trace and diagnosic functions, the event can be tagged with its source.
    /// </summary>
    public enum HelpEventSource
    {
        /// <summary>
        /// By a button.
        /// </summary>
        Button,
        /// <summary>
        /// Using the F1 key.
        /// </summary>
        F1,
        /// <summary>
        /// By clicking a link.
        /// </summary>
        Link,
        /// <summary>
        /// By clicking a help bubble icon.
        /// </summary>
        HelpBubble,
        /// <summary>
        /// By clicking a help menu.
        /// </summary>
        Menu,
        /// <summary>
        /// Action pane buttons.
        /// </summary>
        ActionPane,
        /// <summary>
        /// Using the context menu.
        /// </summary>
        ContextMenu,
        /// <summary>
        /// Unknown source.
        /// </summary>
        Unknown,
        /// <summary>
        /// The help button of a dialog.
        /// </summary>
        HelpButton,
        /// <summary>
        /// The title bar help button of a form.
        /// </summary>
        FormHelpButton,
        /// <summary>
        /// A click on a button.
        /// </summary>
        ButtonClick,
        /// <summary>
        /// The HelpRequested event of a control.
        /// </summary>
        HelpRequested,
        /// <summary>
        /// F1 or the help client.
        /// </summary>
        F1OrHelpClient,
        /// <summary>
        /// A key other than F1.
        /// </summary>
        Keyboard,
        /// <summary>
        /// The mouse.
        /// </summary>
        Mouse,
        /// <summary>
        /// A control of the library.
        /// </summary>
        GenericControl,
        /// <summary>
        /// A control of the application.
        /// </summary>
        ControlSpecific,
        /// <summary>
        /// The help link of a control.
        /// </summary>
        ControlHelpLink,
        /// <summary>
        /// Any other source.
        /// </summary>
        Other,
        /// <summary>
        /// A second name of HelpButton that other callers use: help asked for from the user interface.
        /// </summary>
        UserInterface = HelpButton,
        /// <summary>
        /// The options of the client application.
        /// </summary>
        Client = Other + 1,
        /// <summary>
        /// A dialog, other than through its help button.
        /// </summary>
        Dialog
    }

    /// <summary>
    /// Represents the method called when local help cannot be found. It takes no arguments, so
    /// handlers must get any context, such as the requested topic, elsewhere.
    /// </summary>
    public delegate void LocalHelpNotFoundHandler();
}
