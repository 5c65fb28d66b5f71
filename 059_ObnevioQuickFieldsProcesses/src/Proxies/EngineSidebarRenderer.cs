using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Draws the page list of the SELDEVEX setup dialog: a plain side bar without the tool strip's
    /// border, the selected page highlighted.
    /// </summary>
    internal class EngineSidebarRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null && button.Checked)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, new Rectangle(Point.Empty, e.Item.Size));
                return;
            }
            base.OnRenderButtonBackground(e);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null && button.Checked)
            {
                e.TextColor = SystemColors.HighlightText;
            }
            base.OnRenderItemText(e);
        }
    }
}
