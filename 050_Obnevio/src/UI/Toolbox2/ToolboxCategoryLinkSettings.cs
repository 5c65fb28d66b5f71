/*
 * Provides the drawing settings for category links. They use a bold copy of the supplied font for
 * every state and a diagonal gradient background. The selected states reuse that style and add a
 * focus rectangle, and the hot states reuse the matching non-hot style.
 */
using System.Drawing;
using System.Windows.Forms;
using Res = Obnevio.Resource;

namespace Obnevio.UI.Toolbox2
{
    public class ToolboxCategoryLinkSettings : ToolboxMemberSettings
    {
        /// <summary>
        /// Owned by this object: replaced copies are disposed in the setter, and the current copy
        /// is disposed in Dispose.
        /// </summary>
        private Font boldedFont;

        public ToolboxCategoryLinkSettings(Font font)
            : base(font)
        {
            this.BoldedFont = font;
            this.Padding = new Padding(4, 1, 1, 1);
            this.ConfirmDelete = true;
            this.ConfirmDeleteMessage = Res.Toolbox_DefaultDeleteCategoryPrompt;
        }

        protected Font BoldedFont
        {
            get { return boldedFont; }
            // The given font is never stored itself. A new bold copy is created, and the previous
            // copy is disposed first. Setting null clears the field.
            set
            {
                if (boldedFont != value)
                {
                    if (boldedFont != null)
                        boldedFont.Dispose();

                    if (value == null)
                        boldedFont = null;
                    else
                        boldedFont = new Font(value, FontStyle.Bold);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (boldedFont != null)
            {
                boldedFont.Dispose();
                boldedFont = null;
            }
        }

        protected override IToolboxDrawingInfo OnCreateDrawingInfo()
        {
            // Font resolves through GetNormalFont, which returns the bold copy whatever font is
            // passed.
            return new ToolboxDrawingInfo()
            {
                BackgroundColor = SystemColors.Control,
                GradientColor = SystemColors.ControlDark,
                GradientMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal,
                BorderColor = Color.Empty,
                UseGradient = true,
                TextColor = SystemColors.ControlText,
                DrawBorder = false,
                Font = GetNormalFont(Font)
            };
        }

        protected override IToolboxDrawingInfo OnCreateSelectedDrawingInfo()
        {
            // The same gradient style as the normal state, plus a focus rectangle.
            var drawingInfo = OnCreateDrawingInfo();
            drawingInfo.DrawFocusRectangle = true;
            return drawingInfo;
        }

        protected override IToolboxDrawingInfo OnCreateHotDrawingInfo()
        {
            return OnCreateDrawingInfo();
        }

        protected override IToolboxDrawingInfo OnCreateSelectedAndHotDrawingInfo()
        {
            return OnCreateSelectedDrawingInfo();
        }

        /// <summary>
        /// Normal and selected both ignore the argument and return the bold copy, so selection
        /// never changes the font.
        /// </summary>
        protected override Font GetNormalFont(Font font)
        {
            return BoldedFont;
        }

        protected override Font GetSelectedFont(Font font)
        {
            return BoldedFont;
        }
    }
}
