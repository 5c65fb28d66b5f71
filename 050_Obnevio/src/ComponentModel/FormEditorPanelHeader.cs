namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>Enum used to choose different headers for the FormEditor.</summary>
    /// <remarks>
    /// <para>Menu - Used in a V5 model.</para>
    /// <para>Tab - White box with a tab handle.</para>
    /// <para>Categories - Categorized view with tabs at the top.</para>
    /// </remarks>
    public enum EditPanelHeaderStyle
    {
        /// <summary>Default: No buttons shown.</summary>
        None = 0,

        /// <summary>Looks like a tab page: box with buttons attached at the top.</summary>
        Tab = 1,

        /// <summary>Looks like a menu: buttons in a line.</summary>
        Menu = 2,

        /// <summary>Looks like a tab page: Scrolling tabs arranged vertically.</summary>
        Categories = 3
    }

    /// <summary>Enum used to store the location type of the panel.</summary>
    public enum EditPanelLocation
    {
        /// <summary>The panel is located in a header.</summary>
        Header = 0,

        /// <summary>The panel is located at the footer of a page.</summary>
        Footer = 1,

        /// <summary>The panel is located in the properties of a page.</summary>
        Properties = 2,

        /// <summary>Second names of Header that other callers use.</summary>
        Above = Header,
        Title = Header
    }
}
