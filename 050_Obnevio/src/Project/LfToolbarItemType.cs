namespace Obnevio.Project
{
    /// <summary>
    /// Defines the types of items that can be used in the toolbar.
    /// </summary>
    public enum LfToolbarItemType
    {
        /// <summary>
        /// A regular toolbar button.
        /// </summary>
        Button,
        /// <summary>
        /// A toolbar button which can remain pressed.
        /// </summary>
        ToggleButton,
        /// <summary>
        /// A toolbar button with an additional drop-down button.
        /// </summary>
        SplitButton,
        /// <summary>
        /// A visible vertical or horizontal separator.
        /// </summary>
        Separator,
        /// <summary>
        /// A toolbar drop-down button.
        /// </summary>
        DropDown,
        /// <summary>
        /// A toolbar label.
        /// </summary>
        Label,
        /// <summary>
        /// A toolbar combobox.
        /// </summary>
        ComboBox,
        /// <summary>
        /// A toolbar edit box.
        /// </summary>
        EditBox,
        /// <summary>
        /// A progress bar.
        /// </summary>
        ProgressBar,
        /// <summary>
        /// A Status Label
        /// </summary>
        StatusLabel,
        /// <summary>
        /// A Search Box
        /// </summary>
        SearchBox,
    }
}
