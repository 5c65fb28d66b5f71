/*
 * Lists the named colors for an edit panel's title, header, footer, panel body and table fields.
 * MetadataTheme registers each member by name in its constructor, so every one is also reachable
 * through IThemeService.GetColor.
 */
using System.Drawing;

namespace Obnevio.Metadata.ComponentModel
{
    public interface IEditPanelTheme
    {
        Color TitleBackColor
        {
            get;
        }

        Color HeaderPanelBackColor
        {
            get;
        }

        Color FooterPanelBackColor
        {
            get;
        }

        Color TitleGradientColor
        {
            get;
        }

        Color TitleTextColor
        {
            get;
        }

        Color TitleSelectedBackColor
        {
            get;
        }

        Color TitleSelectedGradientColor
        {
            get;
        }

        Color TitleSelectedTextColor
        {
            get;
        }

        Color PanelContainerBackColor
        {
            get;
        }

        Color PanelBackColor
        {
            get;
        }

        Color PanelTextColor
        {
            get;
        }

        Color PanelBorderColor
        {
            get;
        }

        /// <summary>
        /// In MetadataTheme this and TableFieldBorderColor are the only members returned as fixed
        /// values instead of being forwarded to an overridable protected property.
        /// </summary>
        Color TableFieldColor
        {
            get;
        }

        Color TableFieldBorderColor
        {
            get;
        }
    }
}
