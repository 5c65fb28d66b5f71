/*
 * Provides the drawing settings for toolbox categories. They keep a bold copy of the base font,
 * refreshed whenever that font changes. Normal and hot headers use a diagonal gradient, while
 * selected headers get a translucent cornflower-blue fill with a solid border. Both fonts resolve
 * to the bold copy.
 */
using System.Drawing;
using System.Windows.Forms;
using Res = Obnevio.Resource;

namespace Obnevio.UI.Toolbox2
{
    public class ToolboxCategorySettings : ToolboxMemberSettings
    {
        /// <summary>
        /// Owned by this object. It is disposed on replacement and in Dispose, so callers must not
        /// dispose the font they receive.
        /// </summary>
        private Font boldedFont;

        public ToolboxCategorySettings(Font font)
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
            set
            {
                // A bold copy is always created rather than storing the given font, so the
                // caller's font object is never disposed here.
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

        protected override void OnFontChanged(Font font)
        {
            // The bold copy is refreshed before the base handler runs, so that handler and
            // anything it triggers already see the new bold font.
            this.BoldedFont = font;
            base.OnFontChanged(font);
        }

        protected override IToolboxDrawingInfo OnCreateDrawingInfo()
        {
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
            return new ToolboxDrawingInfo()
            {
                BackgroundColor = Color.FromArgb(50, Color.CornflowerBlue),
                BorderColor = Color.CornflowerBlue,
                TextColor = SystemColors.ControlText,
                Font = GetSelectedFont(Font)
            };
        }

        protected override IToolboxDrawingInfo OnCreateHotDrawingInfo()
        {
            // The hot states add no styling of their own. Each one returns a fresh copy of the
            // matching non-hot style.
            return OnCreateDrawingInfo();
        }

        protected override IToolboxDrawingInfo OnCreateSelectedAndHotDrawingInfo()
        {
            return OnCreateSelectedDrawingInfo();
        }

        /// <summary>
        /// Both fonts ignore the argument and return the bold copy, which is null only after
        /// Dispose or when no font was given.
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
