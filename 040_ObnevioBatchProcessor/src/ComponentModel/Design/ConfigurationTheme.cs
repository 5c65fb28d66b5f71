/*
 * Gives BPTheme a fixed color scheme built from five palette fields plus black. Each override
 * returns one of those fields, so a single field drives several surfaces at once. The background
 * color covers panels, menus, header, tab strip and process list. The container color covers inner
 * menus, checked buttons, footer and command list. The selection color covers selected titles, tab
 * borders and button highlights.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class ConfigurationTheme : BPTheme
    {
        /// <summary>
        /// These are protected instance fields rather than constants, so a subclass can assign
        /// different colors and every override that reads them follows.
        /// </summary>
        protected Color BackgroundOrange = Color.FromArgb(0xff, 0xf0, 0xcc);
        protected Color ContainerBackgroundOrange = Color.FromArgb(0xff, 0xfb, 0xee);
        /// <summary>
        /// Read by six overrides: the selected title fill and gradient, the tab border, and three
        /// button highlight or border colors.
        /// </summary>
        protected Color SelectionOrange = Color.FromArgb(0xfd, 0xe4, 0xa9);
        /// <summary>
        /// Read by the title fills, the inner menu border and the process list category band.
        /// </summary>
        protected Color CategoryOrange = Color.FromArgb(0xef, 0xe5, 0xc1);
        /// <summary>
        /// Only the command list and process list link colors use it.
        /// </summary>
        protected Color LinkText = Color.FromArgb(0x00, 0x68, 0xb8);

        protected override Color PanelContainerBackColor
        {
            get { return BackgroundOrange; }
        }

        protected override Color PanelBackColor
        {
            get
            {
                return BackgroundOrange;
            }
        }

        protected override Color MenuBackColor
        {
            get { return BackgroundOrange; }
        }

        /// <summary>
        /// Returning the same color as MenuBackColor makes the menu gradient render as a flat fill;
        /// the title, inner menu and checked button gradients follow the same pattern.
        /// </summary>
        protected override Color MenuGradientColor
        {
            get { return BackgroundOrange; }
        }

        protected override Color MenuInnerBackColor
        {
            get { return ContainerBackgroundOrange; }
        }

        protected override Color MenuInnerBorderColor
        {
            get { return CategoryOrange; }
        }

        protected override Color MenuInnerGradientColor
        {
            get { return ContainerBackgroundOrange; }
        }

        /// <summary>
        /// Every override named as a text or instructions color returns black rather than a palette
        /// field.
        /// </summary>
        protected override Color MenuTextColor
        {
            get { return Color.Black; }
        }

        protected override Color TitleBackColor
        {
            get { return CategoryOrange; }
        }

        protected override Color TitleGradientColor
        {
            get { return CategoryOrange; }
        }

        protected override Color TitleSelectedBackColor
        {
            get { return SelectionOrange; }
        }

        protected override Color TitleSelectedTextColor
        {
            get { return Color.Black; }
        }

        protected override Color TitleSelectedGradientColor
        {
            get { return SelectionOrange; }
        }

        protected override Color TitleTextColor
        {
            get { return Color.Black; }
        }

        protected override Color ButtonCheckedGradientMiddle
        {
            get { return ContainerBackgroundOrange; }
        }

        protected override Color ButtonCheckedGradientEnd
        {
            get { return ContainerBackgroundOrange; }
        }

        protected override Color HeaderPanelBackColor
        {
            get { return BackgroundOrange; }
        }

        protected override Color FooterPanelBackColor
        {
            get { return ContainerBackgroundOrange; }
        }

        protected override Color TabStripBackColor
        {
            get { return BackgroundOrange; }
        }

        protected override Color TabBorderColor
        {
            get { return SelectionOrange; }
        }

        protected override Color ButtonCheckedHighlight
        {
            get { return SelectionOrange; }
        }

        protected override Color ButtonCheckedGradientBegin
        {
            get { return ContainerBackgroundOrange; }
        }

        protected override Color ButtonCheckedHighlightBorder
        {
            get { return SelectionOrange; }
        }

        protected override Color ButtonSelectedBorder
        {
            get { return SelectionOrange; }
        }

        protected override Color CommandListLinkColor
        {
            get { return LinkText; }
        }

        protected override Color CommandListInstructionsColor
        {
            get { return Color.Black; }
        }

        protected override Color CommandListBackColor
        {
            get { return ContainerBackgroundOrange; }
        }

        /// <summary>
        /// The process list colors are public overrides, unlike the protected ones above, so code
        /// outside the theme hierarchy can read them.
        /// </summary>
        public override Color ProcessListLinkColor
        {
            get { return LinkText; }
        }

        public override Color ProcessListBackColor
        {
            get { return BackgroundOrange; }
        }

        public override Color ProcessListCategoryTextColor
        {
            get { return Color.Black; }
        }

        public override Color ProcessListCategoryBackColor
        {
            get { return CategoryOrange; }
        }

        /// <summary>
        /// Matching the category back color keeps the category band a solid fill.
        /// </summary>
        public override Color ProcessListCategoryGradientColor
        {
            get { return CategoryOrange; }
        }
    }
}
