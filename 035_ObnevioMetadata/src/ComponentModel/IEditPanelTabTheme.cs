/*
 * Lists the named colors for an edit panel's tab strip and its checked and selected buttons.
 * MetadataTheme implements every member explicitly, forwarding each to an overridable protected
 * property, and also serves them by name through GetColor.
 */
using System.Drawing;

namespace Obnevio.Metadata.ComponentModel
{
    public interface IEditPanelTabTheme
    {
        Color TabStripBackColor
        {
            get;
        }

        Color TabBorderColor
        {
            get;
        }

        Color ButtonCheckedHighlight
        {
            get;
        }

        Color ButtonCheckedGradientBegin
        {
            get;
        }

        Color ButtonCheckedGradientMiddle
        {
            get;
        }

        Color ButtonCheckedGradientEnd
        {
            get;
        }

        Color ButtonCheckedHighlightBorder
        {
            get;
        }

        Color ButtonSelectedBorder
        {
            get;
        }
    }
}
