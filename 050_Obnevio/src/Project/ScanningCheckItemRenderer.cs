/*
 * Draws drop-down menus with a light gray rounded border, a custom check icon, images and text
 * shifted slightly down, a rounded fill behind the selected item, and separators inset from the
 * image column. The renderer gives the base professional renderer a color table of transparent
 * colors, so the image margin and check background the base would paint show no color. The border
 * depends on the owner item's Tag: a fully rounded frame, or one whose top edge is open under the
 * owner item so the drop-down looks joined to it. Both the border and the item background use the
 * same corner radius.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Obnevio.Base.Menu;
using Obnevio.Project;

namespace Obnevio.Project
{
    /// <summary>
    /// Returns Transparent for the image margin gradient and the check background, so any area the
    /// base renderer fills with these colors stays see-through.
    /// </summary>
    public class ScanningCheckBoxColorTable : ProfessionalColorTable
    {
        public override Color ImageMarginGradientBegin
        {
            get { return Color.Transparent; }
        }
        public override Color ImageMarginGradientMiddle
        {
            get { return Color.Transparent; }
        }
        public override Color ImageMarginGradientEnd
        {
            get { return Color.Transparent; }
        }
        public override Color CheckBackground
        {
            get
            {
                return Color.Transparent;
            }
        }
    }

    public class ScanningCheckItemRenderer : ToolStripProfessionalRenderer
    {
        #region Constructor
        /// <summary>
        /// The color table must be passed here, because the base renderer reads its colors from the
        /// table given at construction.
        /// </summary>
        public ScanningCheckItemRenderer()
            : base(new ScanningCheckBoxColorTable())
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Shared by the border and item background paths; the top border gap is offset by twice
        /// this value.
        /// </summary>
        private int cornerRadius = 3;
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            // One pixel smaller than the strip, so the right and bottom strokes fall inside the
            // drawable area.
            Rectangle bounds = new Rectangle(0, 0, e.ToolStrip.Width - 1,
                e.ToolStrip.Height - 1);
            // The cast requires the renderer to be used on a drop-down; item is null when there is
            // no owner menu item, and then the full frame is drawn.
            ToolStripMenuItem item = ((ToolStripDropDown)e.ToolStrip).OwnerItem as ToolStripMenuItem;
            bool isRightToLeft = (e.ToolStrip.RightToLeft == RightToLeft.Yes);

            // Make bottom of menu not a complete rounded frame for UI optimization
            bool drawFramePartly = false;
            LfMenu lfMenu = item == null ? null : item.Tag as LfMenu;
            if (lfMenu != null)
            {
                // A Tag of LfMenu gives a partial frame for every category except Document.
                drawFramePartly = lfMenu == null ? false :
                    lfMenu.MenuCategory != Base.Menu.MenuItemCategory.Document;
            }

            // Document menu should be partly rounded.
            LfMenuItem lfMenuItem = item == null ? null : item.Tag as LfMenuItem;
            if (lfMenuItem != null)
            {
                // A Tag of LfMenuItem gives a partial frame only when its menu is a Document menu;
                // a null Menu compares unequal, so the full frame is drawn.
                drawFramePartly = lfMenuItem == null ? false :
                    lfMenuItem.Menu?.MenuCategory == Base.Menu.MenuItemCategory.Document;
            }

            // Partial frame: the path has no top edge, and the top line is drawn only beside the
            // owner item. Example: strip width 200, item width 60, radius 3 give bounds width 199;
            // the left-to-right line runs from x=54 to x=194, and the right-to-left line from x=5
            // to x=140.
            if (drawFramePartly)
            {
                using (GraphicsPath grPath = DrawRoundRectHelper.GetRoundedRectanglePathExceptTop(bounds, cornerRadius))
                using (Pen pen = new Pen(Color.LightGray, 1))
                {
                    g.DrawPath(pen, grPath);
                }

                if (!isRightToLeft)
                {
                    using (Pen pen = new Pen(Color.LightGray))
                    {
                        e.Graphics.DrawLine(pen, bounds.X + item.Width - cornerRadius * 2, bounds.Y, bounds.Right - cornerRadius * 2 + 1, bounds.Y);
                    }
                }
                else
                {
                    using (Pen pen = new Pen(Color.LightGray))
                    {
                        e.Graphics.DrawLine(pen, bounds.X + cornerRadius * 2 - 1, bounds.Y, bounds.Right - item.Width + 1, bounds.Y);
                    }
                }
            }
            else
            {
                // The full frame is drawn one more pixel inside on every side.
                bounds.Inflate(-1, -1);
                using (GraphicsPath grPath = DrawRoundRectHelper.GetRoundedRectanglePath(bounds, cornerRadius))
                using (Pen pen = new Pen(Color.LightGray, 1))
                {
                    g.DrawPath(pen, grPath);
                }
            }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle rectangle = e.ImageRectangle;
            // The check mark is always this resource icon, centered in the image rectangle and
            // drawn at its own size.
            Bitmap bitmap = Resource.CheckBoxIcon.ToBitmap();

            // Calculate the center position for the image within the rectangle
            int xCenter = rectangle.X + (rectangle.Width - bitmap.Width) / 2;
            // Example: a 20x20 rectangle at (0,0) and a 16x16 icon give x=2 and y=2+2=4.
            int yCenter = rectangle.Y + (rectangle.Height - bitmap.Height) / 2 + 2;
            e.Graphics.DrawImage(bitmap, xCenter, yCenter, bitmap.Width, bitmap.Height);
        }
        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            // Disabled items keep the base drawing, which shows the image grayed.
            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }
            Graphics g = e.Graphics;

            Rectangle imageRectangle = e.ImageRectangle;
            Image image = e.Image;
            bool isRightToLeft = (e.ToolStrip.RightToLeft == RightToLeft.Yes);
            // A null image draws nothing. The image is centered at its own size and moved 1 pixel
            // down, or 2 pixels when right-to-left.
            if (image != null)
            {
                if (!isRightToLeft)
                {
                    var x = imageRectangle.X + (imageRectangle.Width - image.Width) / 2;
                    var y = imageRectangle.Y + (imageRectangle.Height - image.Height) / 2 + 1;
                    e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                }
                else
                {
                    var x = imageRectangle.X + (imageRectangle.Width - image.Width) / 2;
                    var y = imageRectangle.Y + (imageRectangle.Height - image.Height) / 2 + 2;
                    e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                }
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            RectangleF bounds = new RectangleF(0, 0, e.Item.Width, e.Item.Height);
            // Example: a 150x22 item gives a highlight rectangle of (2,1,146,20), leaving a small
            // margin around the rounded fill.
            bounds.Inflate(-2, -1);

            using (GraphicsPath grPath = DrawRoundRectHelper.GetRoundedRectanglePath(bounds, cornerRadius))
            {
                // Items that are not both enabled and selected get no fill at all.
                if (e.Item.Enabled && e.Item.Selected)
                {
                    using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                    {
                        g.FillPath(brush, grPath);
                    }
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            var separatorColor = ColorTranslator.FromHtml("#E4E4E4");
            var g = e.Graphics;
            var bounds = new Rectangle(System.Drawing.Point.Empty, e.Item.Size);

            // The line sits at the vertical middle. It skips 30 pixels on the image column side:
            // the left side normally, the right side when right-to-left.
            if (e.ToolStrip.RightToLeft == RightToLeft.No)
            {
                var y = bounds.Top + (bounds.Height / 2);
                using (var p = new Pen(separatorColor, 1))
                {
                    // Draw the separator with 30px padding from the image column.
                    g.DrawLine(p, bounds.Left + 30, y, bounds.Right, y);
                }
            }
            else
            {
                var y = bounds.Top + (bounds.Height / 2);
                using (var p = new Pen(separatorColor, 1))
                {
                    // Draw the separator with 30px padding from the image column.
                    g.DrawLine(p, bounds.Left, y, bounds.Right - 30, y);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle bounds = e.TextRectangle;
            // The text is moved 3 pixels down; the copy keeps the original color, font and format,
            // and the base renderer still draws the text.
            bounds.Offset(0, 3);
            ToolStripItemTextRenderEventArgs args = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item,
                e.Text, bounds, e.TextColor, e.TextFont, e.TextFormat);
            base.OnRenderItemText(args);
        }
        /// <summary>
        /// Do not let the the base.OnRenderImageMargin render Image Margin.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // When you use the GradientColorTable, the base renders the ImageMargin with the 'ProfessionalColorTable'
            // gradient colors you pass in - unless you override this method. Then you render nothing.
        }
        #endregion
    }
}
