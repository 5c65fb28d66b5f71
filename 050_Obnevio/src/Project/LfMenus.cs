/*
 * Paints custom WinForms menus and drop-downs. Four ToolStripProfessionalRenderer subclasses
 * replace how borders, checks, item images, hover highlights, separators and text are drawn, and a
 * static helper builds the rounded outlines they fill or stroke. ScanningContentMenuRenderer,
 * ScanningDropdownRenderer and ScanningMenuCheckItemRenderer share one pattern: a thin rounded
 * border, a rounded hover fill, a check drawn either as an icon or as a tinted box behind the
 * image, separators inset 30 pixels on the image side, and text moved a few pixels.
 * ScanningMenuRenderer outlines an item without a bottom edge while its drop-down is open, and
 * ScanningDropdownRenderer can leave part of its top edge undrawn next to the owning item. Both
 * read the LfMenu or LfMenuItem in an item's Tag to choose shapes or margins, and right-to-left
 * strips get mirrored offsets.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;

namespace Obnevio.Project
{
    /// <summary>
    /// Passes ScanningCheckBoxColorTable to the base, so any painting left to
    /// ToolStripProfessionalRenderer uses that table's colors. The overrides below take over
    /// border, check, image, highlight, separator, text and image-margin painting.
    /// </summary>
    internal class ScanningContentMenuRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Radius in pixels for the strip border, the check box and the hover fill. A radius of 3
        /// puts each corner arc in a 6x6 square.
        /// </summary>
        int cornerRadius = 3;
        public ScanningContentMenuRenderer() : base(new ScanningCheckBoxColorTable())
        {

        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics g = e.Graphics;

            // Width - 1 and Height - 1 keep the 1-pixel pen on the strip's last column and row. A
            // full-size rectangle would put the right and bottom lines just outside the drawable
            // area.
            Rectangle rect = new Rectangle(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);

            using (GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
            using (Pen pen = new Pen(Color.LightGray, 1f))
            {
                g.DrawPath(pen, path);
            }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle bounds = e.ImageRectangle;
            // Items that open a non-empty submenu get no check painting at all. The cast requires
            // every item that reaches this method to be a ToolStripMenuItem.
            if (((ToolStripMenuItem)e.Item!).DropDown != null && ((ToolStripMenuItem)e.Item).DropDown.Items.Count > 0)
            {
                return;
            }
            // An item with no image, or with an image whose Tag is null, gets the CheckBoxIcon
            // resource centered in ImageRectangle. For example, bounds X = 2 and Width = 20 with a
            // 16-pixel icon give left = 2 + (20 - 16) / 2 = 4. Only an image carrying a Tag gets
            // the tinted box below instead.
            if (e.Item.Image?.Tag == null)
            {
                Bitmap image = Resource.CheckBoxIcon.ToBitmap();
                int left = bounds.X + ((bounds.Width - image.Width) / 2);
                int top = bounds.Y + ((bounds.Height - image.Height) / 2);
                e.Graphics.DrawImage(image, left, top, image.Width, image.Height);
                return;
            }

            Graphics g = e.Graphics;

            bool isRightToLeft = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            RectangleF bk;
            if (!isRightToLeft)
            {
                // The box is placed at a fixed point, not at ImageRectangle. Inflating by 1 grows
                // it 1 pixel on each side, so a 16x16 image gives a box at (3.5, 1.5) of size
                // 18x18.
                bk = new RectangleF(new PointF(4.5f, 2.5f), e.Image!.Size);
                bk.Inflate(1, 1);
            }
            else
            {
                // In right-to-left strips the box is placed at a fixed x of 214.5, so its position
                // does not follow the strip's width.
                bk = new RectangleF(new PointF(214.5f, 5.5f), e.Image!.Size);
                bk.Inflate(1, 1);
            }
            // Only the rounded box is filled here. e.Image itself is never drawn by this method.
            using (var path = DrawRoundRectHelper.GetRoundedRectanglePath(bk, cornerRadius))
            using (var brush = new SolidBrush(ColorTranslator.FromHtml("#C1D6F3")))
                g.FillPath(brush, path);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {

            // Disabled items go to the base renderer, which draws a grayed version of the image.
            // Enabled images are drawn here at their natural size.
            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }

            Graphics g = e.Graphics;

            Rectangle bounds = e.ImageRectangle;
            var img = e.Image!;
            if (img != null)
            {
                // Centers the image in ImageRectangle without scaling and moves it 1 pixel down.
                // Bounds (4, 2, 16, 18) with a 16x16 image give left 4 and top 2 + 1 + 1 = 4. An
                // image larger than the bounds gets a negative offset and spills past them.
                int left = bounds.X + ((bounds.Width - img.Width) / 2);
                int top = bounds.Y + ((bounds.Height - img.Height) / 2) + 1;
                e.Graphics.DrawImage(img, left, top, img.Width, img.Height);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Item-local rectangle. Shrinking it by 1 pixel per side turns a 100x22 item into (1,
            // 1, 98, 20), which leaves a 1-pixel gap around the highlight.
            Rectangle bk = new Rectangle(Point.Empty, e.Item.Size);
            bk.Inflate(-1, -1);
            using (GraphicsPath path = GetRoundedRectanglePath(bk, cornerRadius))
            {
                // Only enabled items that are hovered or pressed get a fill. Otherwise nothing is
                // painted, and whatever the strip drew shows through.
                if (e.Item.Enabled)
                {
                    if (e.Item.Selected || e.Item.Pressed)
                    {
                        using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                            g.FillPath(brush, path);


                    }
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color BorderColor = ColorTranslator.FromHtml("#E4E4E4");

            Graphics g = e.Graphics;

            Rectangle contentRectangle = new Rectangle(Point.Empty, e.Item.Size);
            if (e.ToolStrip.RightToLeft != RightToLeft.Yes)
            {
                // The line runs through the vertical middle (a 6-pixel separator gives y = 3) and
                // starts 30 pixels from the left, leaving the image column clear. The
                // right-to-left branch mirrors this by stopping 30 pixels short of the right edge.
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left + 30, middle, contentRectangle.Right, middle);
                }
            }
            else
            {
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left, middle, contentRectangle.Right - 30, middle);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle textRectangle = e.TextRectangle;
            // Moves the text 3 pixels left and 3 pixels down. A copy of the arguments carrying the
            // moved rectangle then goes to the base, which draws the text with the original color,
            // font and format flags.
            textRectangle.Offset(-3, 3);
            ToolStripItemTextRenderEventArgs textArgs = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, textRectangle, e.TextColor, e.TextFont, e.TextFormat);
            base.OnRenderItemText(textArgs);
        }

        /// <summary>
        /// Left empty so the base's shaded image-margin column is not painted.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // don't paint
        }

        /// <summary>
        /// Closed rounded outline with the same geometry as DrawRoundRectHelper's RectangleF
        /// overload. The arcs go clockwise from the top-left corner (180° to 270°) through
        /// top-right, bottom-right and bottom-left. GraphicsPath joins consecutive arcs with
        /// straight edges, and CloseFigure adds the left edge.
        /// </summary>
        private GraphicsPath GetRoundedRectanglePath(RectangleF rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }

    /// <summary>
    /// Paints top-level menu items. It draws a rounded hover fill, an outline and a white fill
    /// while the item's drop-down is open, and it sets margins by category. It keeps the base's
    /// default color table.
    /// </summary>
    internal class ScanningMenuRenderer : ToolStripProfessionalRenderer
    {

        /// <summary>
        /// Corner radius of the hover fill.
        /// </summary>
        int cornerRadius = 6;
        /// <summary>
        /// Corner radius of the outline and the white fill drawn while the drop-down is open.
        /// </summary>
        int borderCornerRadius = 3;

        public ScanningMenuRenderer()
        {
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            // Starts 2 pixels above and to the left of the item and ends at its right and bottom
            // edges (x runs from -2 to Width). The insets below are measured from this oversized
            // box.
            Rectangle modifierRectangle = new Rectangle(-2, -2, e.Item.Size.Width + 2, e.Item.Size.Height + 2);

            // A hovered item that is not pressed gets (-1, -1, Width, Height) filled with 6-pixel
            // corners. The bool overload moves the right arcs 1 pixel left.
            if (e.Item.Selected && !e.Item.Pressed)
            {
                modifierRectangle.Inflate(-1, -1);
                using (var path = DrawRoundRectHelper.GetRoundedRectanglePath(modifierRectangle, cornerRadius, true))
                using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                    g.FillPath(brush, path);
            }

            // Separate rectangle for the white fill. Its top starts 1 pixel lower than
            // modifierRectangle's.
            Rectangle dropDownRectangle = new Rectangle(-2, -1, e.Item.Size.Width + 2, e.Item.Size.Height + 2);
            ToolStripMenuItem? item = e.Item as ToolStripMenuItem;

            // Drop down item, whole modifierRectangle
            if (item is not null && item.DropDown.Visible)
            {
                // modifierRectangle is inflated again, so the result depends on whether the hover
                // branch ran: (0, 0, Width - 2, Height - 2) if it did not, (1, 1, Width - 4,
                // Height - 4) if it did. dropDownRectangle becomes (1, 1, Width - 4, Height - 2).
                modifierRectangle.Inflate(-2, -2);
                dropDownRectangle.Inflate(-3, -2);
                // drawBottom false gives an outline with no bottom edge. The outline is drawn
                // first and the white fill afterwards, so the fill covers any part of the outline
                // that lies inside it.
                using (var path = DrawRoundRectHelper.GetRoundedRectanglePath(modifierRectangle, borderCornerRadius, false))
                using (Pen pen = new Pen(Color.LightGray))
                {
                    e.Graphics.DrawPath(pen, path);
                }

                using (var path = DrawRoundRectHelper.GetRoundedRectanglePath(dropDownRectangle, borderCornerRadius, true))
                using (SolidBrush brush = new SolidBrush(Color.White))
                    g.FillPath(brush, path);
            }


            // Margins are set during painting, based on the LfMenu in the item's Tag. A null Tag
            // makes each category test false and leaves the margin unchanged. A -1 margin pulls
            // the item one pixel toward that neighbour.
            if (e.ToolStrip.RightToLeft == RightToLeft.Yes)
            {
                if (((LfMenu)e.Item.Tag)?.MenuCategory == Base.Menu.MenuItemCategory.ToolbarMenu)
                {
                    // Toolbar-category items lose a pixel on their left side in right-to-left
                    // strips.
                    e.Item.Margin = new Padding(-1, 0, 0, 0); // left, top, right, bottom
                }
                else if (((LfMenu)e.Item.Tag)?.MenuCategory == Base.Menu.MenuItemCategory.HomeTabMenu)
                {
                    e.Item.Margin = new Padding(-1, 0, -1, 0); // left, top, right, bottom
                }
            }
            else
            {
                if (((LfMenu)e.Item.Tag)?.MenuCategory == Base.Menu.MenuItemCategory.ToolbarMenu)
                {
                    // In left-to-right strips toolbar-category items lose the pixel on the right
                    // instead. Home-tab items lose one on both sides in either direction.
                    e.Item.Margin = new Padding(0, 0, -1, 0);
                }
                else if (((LfMenu)e.Item.Tag)?.MenuCategory == Base.Menu.MenuItemCategory.HomeTabMenu)
                {
                    e.Item.Margin = new Padding(-1, 0, -1, 0); // left, top, right, bottom
                }
            }
        }
    }

    /// <summary>
    /// Drop-down renderer. Its border can leave a stretch of the top edge open beside the owning
    /// item, and its check box and image offsets also change with right-to-left layout.
    /// </summary>
    public class ScanningDropdownRenderer : ToolStripProfessionalRenderer
    {
        int cornerRadius = 3;
        public ScanningDropdownRenderer() : base(new ScanningCheckBoxColorTable())
        {

        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics g = e.Graphics;

            // Uses the full strip width, unlike the Width - 1 in the other borders. Both helper
            // paths used here are built from this same rectangle.
            Rectangle rect = new Rectangle(0, 0, e.ToolStrip.Width, e.ToolStrip.Height - 1);

            // OwnerItem is null when the drop-down has no owner or its owner is not a
            // ToolStripMenuItem. The cast to ToolStripDropDown requires the strip to be a
            // drop-down.
            var ownerItem = ((ToolStripDropDown)e.ToolStrip).OwnerItem as ToolStripMenuItem;
            // isToolStripItem holds whether the strip is right-to-left. It chooses which end of
            // the top edge stays open.
            bool isToolStripItem = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            bool isMenuButton = false;
            var lfContextMenu = ownerItem?.Tag as LfMenu;
            // With an LfMenu tag, any category other than DropdownMenu selects the open-top
            // border. With an LfMenuItem tag the test is reversed: the parent Menu must be
            // DropdownMenu. If a tag passes both type tests, the LfMenuItem test runs last and
            // wins. With neither tag type, isMenuButton stays false.
            if (lfContextMenu != null)
            {
                isMenuButton = lfContextMenu != null ? lfContextMenu.MenuCategory != Base.Menu.MenuItemCategory.DropdownMenu : true;

            }
            var lfMenuItem = ownerItem?.Tag as LfMenuItem;
            if (lfMenuItem != null)
            {
                isMenuButton = lfMenuItem != null ? lfMenuItem.Menu?.MenuCategory == Base.Menu.MenuItemCategory.DropdownMenu : false;
            }

            // isMenuButton can only be true when ownerItem had a matching tag. So ownerItem is
            // non-null in this branch, and the ! operators below hold.
            if (isMenuButton)
            {
                // Outline of the right side, the bottom and the left side with rounded corners.
                // The top edge is left out and drawn partly below.
                using (GraphicsPath path = DrawRoundRectHelper.GetRoundedRectanglePathExceptTop(rect, cornerRadius))
                using (Pen pen = new Pen(Color.LightGray, 1f))
                {
                    g.DrawPath(pen, path);
                }

                if (!isToolStripItem)
                {
                    using (Pen pen = new Pen(Color.LightGray))
                    {
                        // Example: a strip 200 pixels wide, an owner 80 pixels wide and radius 3
                        // draw a top line from x = 80 - 6 = 74 to x = 200 - 6 + 1 = 195. The top
                        // stays open from the top-left arc to about the owner item's width.
                        e.Graphics.DrawLine(pen, rect.X + ownerItem!.Width - (cornerRadius * 2), rect.Y, rect.Right - (cornerRadius * 2) + 1, rect.Y);
                    }
                }
                else
                {
                    using (Pen pen = new Pen(Color.LightGray))
                    {
                        // Mirror for right-to-left strips. With the same numbers the line runs
                        // from x = 5 to x = 200 - 80 + 1 = 121, so the open stretch sits at the
                        // right end and is about as wide as the owner.
                        e.Graphics.DrawLine(pen, rect.X + cornerRadius * 2 - 1, rect.Y, rect.Right - ownerItem!.Width + 1, rect.Y);
                    }
                }
            }
            else
            {
                // With no matching owner category, the border is a closed rounded outline inset 1
                // pixel. A 200x100 strip gives (0, 0, 200, 99) shrunk to (1, 1, 198, 97).
                rect.Inflate(-1, -1);
                using (GraphicsPath path = DrawRoundRectHelper.GetRoundedRectanglePath(rect, cornerRadius))
                using (Pen pen = new Pen(Color.LightGray, 1f))
                {
                    g.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Skips items with non-empty submenus and uses the CheckBoxIcon fallback, like the content
        /// renderer, but the fallback icon sits 1 pixel lower.
        /// </summary>
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle bounds = e.ImageRectangle;
            if (((ToolStripMenuItem)e.Item!).DropDown != null && ((ToolStripMenuItem)e.Item).DropDown.Items.Count > 0)
            {
                return;
            }
            if (e.Item.Image?.Tag == null)
            {
                Bitmap image = Resource.CheckBoxIcon.ToBitmap();
                int left = bounds.X + ((bounds.Width - image.Width) / 2);
                int top = bounds.Y + ((bounds.Height - image.Height) / 2) + 1;
                e.Graphics.DrawImage(image, left, top, image.Width, image.Height);
                return;
            }

            Graphics g = e.Graphics;

            bool isRightToLeft = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            RectangleF bk;
            if (!isRightToLeft)
            {
                // Left-to-right box: origin (3.5, 3.5) and size image + 2, then 1 pixel more on
                // each side. A 16x16 image gives (2.5, 2.5, 20, 20).
                bk = new RectangleF(new PointF(3.5f, 3.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                bk.Inflate(1, 1);
            }
            else
            {
                // isMenuButton is computed from the owner's tag, but the box lands at
                // ImageRectangle.X - 1.5 and y = 4.5 whichever way it comes out.
                bool isMenuButton = false;
                var ownerItem = ((ToolStripDropDown)e.ToolStrip)?.OwnerItem;
                var lfContextMenu = ownerItem?.Tag as LfMenu;
                if (lfContextMenu != null)
                {
                    isMenuButton = lfContextMenu != null ? lfContextMenu.MenuCategory == Base.Menu.MenuItemCategory.DropdownMenu : false;

                }
                var lfMenuItem = ownerItem?.Tag as LfMenuItem;
                if (lfMenuItem != null)
                {
                    isMenuButton = lfMenuItem != null ? lfMenuItem.Menu?.MenuCategory == Base.Menu.MenuItemCategory.DropdownMenu : false;
                }

                if (isMenuButton)
                {
                    bk = new RectangleF(new PointF(e.ImageRectangle.X - 1.5f, 4.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                }
                else
                {
                    bk = new RectangleF(new PointF(e.ImageRectangle.X - 1.5f, 4.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                }

                // After inflating, a 16x16 image with ImageRectangle.X = 180 gives a box at
                // (177.5, 3.5) of size 20x20.
                bk.Inflate(1, 1);
            }

            // Fills only the box. The image is left to OnRenderItemImage.
            using (var path = DrawRoundRectHelper.GetRoundedRectanglePath(bk, cornerRadius))
            using (var brush = new SolidBrush(ColorTranslator.FromHtml("#C1D6F3")))
                g.FillPath(brush, path);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {

            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }

            Graphics g = e.Graphics;

            Rectangle bounds = e.ImageRectangle;
            var img = e.Image!;
            // Right-to-left images are drawn one pixel lower than left-to-right ones: +2 instead
            // of +1 below the centered position.
            bool isRightToLeft = e.ToolStrip.RightToLeft == RightToLeft.Yes;

            if (img != null)
            {
                if (!isRightToLeft)
                {
                    int left = bounds.X + ((bounds.Width - img.Width) / 2);
                    int top = bounds.Y + ((bounds.Height - img.Height) / 2) + 1;
                    e.Graphics.DrawImage(img, left, top, img.Width, img.Height);
                }
                else
                {
                    int left = bounds.X + ((bounds.Width - img.Width) / 2);
                    int top = bounds.Y + ((bounds.Height - img.Height) / 2) + 2;
                    e.Graphics.DrawImage(img, left, top, img.Width, img.Height);
                }
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle bk = new Rectangle(Point.Empty, e.Item.Size);
            bk.Inflate(-1, -1);
            // The two-argument helper gives a closed outline. Unlike the content renderer, only
            // Selected triggers the fill, so an item that is pressed but not selected stays
            // unfilled.
            using (GraphicsPath path = DrawRoundRectHelper.GetRoundedRectanglePath(bk, cornerRadius))
            {
                if (e.Item.Enabled)
                {
                    if (e.Item.Selected)
                    {
                        using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                            g.FillPath(brush, path);


                    }
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color BorderColor = ColorTranslator.FromHtml("#E4E4E4");

            Graphics g = e.Graphics;

            Rectangle contentRectangle = new Rectangle(Point.Empty, e.Item.Size);
            // Same 30-pixel inset on the image side as the other separators: the line starts 30
            // pixels from the left, or stops 30 pixels before the right in right-to-left strips.
            if (e.ToolStrip.RightToLeft != RightToLeft.Yes)
            {
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left + 30, middle, contentRectangle.Right, middle);
                }
            }
            else
            {
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left, middle, contentRectangle.Right - 30, middle);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle textRectangle = e.TextRectangle;
            // Text moves 2 pixels down only, with no sideways shift.
            textRectangle.Offset(0, 2);
            ToolStripItemTextRenderEventArgs textArgs = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, textRectangle, e.TextColor, e.TextFont, e.TextFormat);
            base.OnRenderItemText(textArgs);
        }

        /// <summary>
        /// Left empty so no shaded image-margin column appears.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // don't paint
        }
    }

    /// <summary>
    /// Builds the rounded outlines used by the renderers. Each call returns a new GraphicsPath that
    /// the caller must dispose, and every caller shown does so with using.
    /// </summary>
    static class DrawRoundRectHelper
    {
        /// <summary>
        /// Closed outline with four rounded corners, clockwise from the top-left arc. The diameter
        /// is 2 × radius, so the rectangle must be at least that wide and tall for the corner arcs
        /// not to overlap.
        /// </summary>
        public static GraphicsPath GetRoundedRectanglePath(RectangleF rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Starts at the top-right corner and goes clockwise, ending on the top-left arc without
        /// CloseFigure. The top edge between those corners is never added, so DrawPath leaves it
        /// undrawn. The right arcs sit 1 pixel further left than in the closed overload.
        /// </summary>
        public static GraphicsPath GetRoundedRectanglePathExceptTop(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y, diameter, diameter, 270, 90);
            path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            return path;
        }

        /// <summary>
        /// With drawBottom true, builds a closed outline with the right arcs moved 1 pixel left.
        /// With false, starts at the bottom-left corner, goes up, across the top and down to the
        /// bottom-right arc, then stops, so a stroke has no bottom edge. FillPath still treats the
        /// open figure as closed.
        /// </summary>
        public static GraphicsPath GetRoundedRectanglePath(Rectangle rect, int radius, bool drawBottom)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            if (drawBottom)
            {
                path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
                path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y, diameter, diameter, 270, 90);
                path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
                path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
            }
            else
            {
                path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
                path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
                path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y, diameter, diameter, 270, 90);
                path.AddArc(rect.X + rect.Width - diameter - 1, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            }

            return path;
        }
    }

    /// <summary>
    /// Paints checks and images like ScanningDropdownRenderer, but with a plain closed border. A
    /// constructor flag can turn off check painting.
    /// </summary>
    public class ScanningMenuCheckItemRenderer : ToolStripProfessionalRenderer
    {
        int cornerRadius = 3;
        /// <summary>
        /// Set only by the bool constructor. When true, OnRenderItemCheck returns at once, so
        /// checked items show neither the icon nor the tinted box.
        /// </summary>
        private bool disableItemCheckStyle;

        public ScanningMenuCheckItemRenderer() : base(new ScanningCheckBoxColorTable())
        {

        }

        public ScanningMenuCheckItemRenderer(bool disableItemCheckStyle) : base(new ScanningCheckBoxColorTable())
        {
            this.disableItemCheckStyle = disableItemCheckStyle;
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            Graphics g = e.Graphics;

            // Same Width - 1 and Height - 1 inset as the content renderer, so the 1-pixel pen
            // stays on the strip's last column and row.
            RectangleF rect = new RectangleF(0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);

            using (GraphicsPath path = GetRoundedRectanglePath(rect, cornerRadius))
            using (Pen pen = new Pen(Color.LightGray, 1f))
            {
                g.DrawPath(pen, path);
            }
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            // Returns before any other test, so the submenu and image checks below never run while
            // the flag is set.
            if (disableItemCheckStyle) return;

            Rectangle bounds = e.ImageRectangle;

            if (((ToolStripMenuItem)e.Item!).DropDown != null && ((ToolStripMenuItem)e.Item).DropDown.Items.Count > 0)
            {
                return;
            }
            if (e.Item.Image?.Tag == null)
            {
                Bitmap image = Resource.CheckBoxIcon.ToBitmap();
                int left = bounds.X + ((bounds.Width - image.Width) / 2);
                int top = bounds.Y + ((bounds.Height - image.Height) / 2) + 1;
                e.Graphics.DrawImage(image, left, top, image.Width, image.Height);
                return;
            }

            Graphics g = e.Graphics;

            bool isRightToLeft = e.ToolStrip.RightToLeft == RightToLeft.Yes;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            RectangleF bk;
            if (!isRightToLeft)
            {
                // A 16x16 image gives a box at (2.5, 2.5) of size 20x20 after inflating.
                bk = new RectangleF(new PointF(3.5f, 3.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                bk.Inflate(1, 1);
            }
            else
            {
                // Right-to-left placement matches ScanningDropdownRenderer: the box starts at
                // ImageRectangle.X - 1.5 and y = 4.5, then grows by 1 pixel per side.
                bool isMenuButton = false;
                var ownerItem = ((ToolStripDropDown)e.ToolStrip)?.OwnerItem;
                var lfContextMenu = ownerItem?.Tag as LfMenu;
                if (lfContextMenu != null)
                {
                    isMenuButton = lfContextMenu != null ? lfContextMenu.MenuCategory == Base.Menu.MenuItemCategory.DropdownMenu : false;

                }
                var lfMenuItem = ownerItem?.Tag as LfMenuItem;
                if (lfMenuItem != null)
                {
                    isMenuButton = lfMenuItem != null ? lfMenuItem.Menu?.MenuCategory == Base.Menu.MenuItemCategory.DropdownMenu : false;
                }

                if (isMenuButton)
                {
                    bk = new RectangleF(new PointF(e.ImageRectangle.X - 1.5f, 4.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                }
                else
                {
                    bk = new RectangleF(new PointF(e.ImageRectangle.X - 1.5f, 4.5f), new SizeF(e.Image!.Size.Width + 2, e.Image!.Size.Height + 2));
                }

                bk.Inflate(1, 1);
            }

            // Fills only the box. e.Image is drawn afterwards by OnRenderItemImage.
            using (GraphicsPath path = DrawRoundRectHelper.GetRoundedRectanglePath(bk, cornerRadius))
            using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#C1D6F3")))
                g.FillPath(brush, path);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            if (!e.Item.Enabled)
            {
                base.OnRenderItemImage(e);
                return;
            }

            Graphics g = e.Graphics;

            Rectangle bounds = e.ImageRectangle;
            var img = e.Image!;
            // Right-to-left images are drawn 2 pixels below center, left-to-right ones 1 pixel
            // below.
            bool isRightToLeft = e.ToolStrip.RightToLeft == RightToLeft.Yes;

            if (img != null)
            {
                if (!isRightToLeft)
                {
                    int left = bounds.X + ((bounds.Width - img.Width) / 2);
                    int top = bounds.Y + ((bounds.Height - img.Height) / 2) + 1;
                    e.Graphics.DrawImage(img, left, top, img.Width, img.Height);
                }
                else
                {
                    int left = bounds.X + ((bounds.Width - img.Width) / 2);
                    int top = bounds.Y + ((bounds.Height - img.Height) / 2) + 2;
                    e.Graphics.DrawImage(img, left, top, img.Width, img.Height);
                }
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle bk = new Rectangle(Point.Empty, e.Item.Size);
            bk.Inflate(-1, -1);
            // Uses the private closed helper. Enabled items that are hovered or pressed are
            // filled, as in the content renderer.
            using (GraphicsPath path = GetRoundedRectanglePath(bk, cornerRadius))
            {
                if (e.Item.Enabled)
                {
                    if (e.Item.Selected || e.Item.Pressed)
                    {
                        using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#D6E0F3")))
                            g.FillPath(brush, path);
                    }
                }
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Color BorderColor = ColorTranslator.FromHtml("#E4E4E4");

            Graphics g = e.Graphics;

            Rectangle contentRectangle = new Rectangle(Point.Empty, e.Item.Size);
            // Line at the vertical middle, kept 30 pixels clear of the image side.
            if (e.ToolStrip.RightToLeft != RightToLeft.Yes)
            {
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left + 30, middle, contentRectangle.Right, middle);
                }
            }
            else
            {
                int middle = contentRectangle.Top + (contentRectangle.Height / 2);
                using (Pen p = new Pen(BorderColor, 1))
                {
                    g.DrawLine(p, contentRectangle.Left, middle, contentRectangle.Right - 30, middle);
                }
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            Rectangle textRectangle = e.TextRectangle;
            // Text moves 3 pixels down with no sideways shift. The base then draws it from the
            // copied arguments.
            textRectangle.Offset(0, 3);
            ToolStripItemTextRenderEventArgs textArgs = new ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, textRectangle, e.TextColor, e.TextFont, e.TextFormat);
            base.OnRenderItemText(textArgs);
        }

        /// <summary>
        /// Left empty so the base's image-margin column is not painted.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            // don't paint
        }

        /// <summary>
        /// Same closed geometry as DrawRoundRectHelper.GetRoundedRectanglePath(RectangleF, int):
        /// clockwise arcs from the top-left corner, joined by straight edges and closed on the
        /// left.
        /// </summary>
        private GraphicsPath GetRoundedRectanglePath(RectangleF rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;
            path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270, 90);
            path.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
