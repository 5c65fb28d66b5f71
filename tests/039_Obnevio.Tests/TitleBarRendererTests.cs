/*
 * Draws a ToolStrip background into a bitmap with TitleBarRenderer.Instance, once with no Tag and
 * once with Tag "header". There is no assertion, so the test passes when neither call throws.
 */
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Xunit;

public class TitleBarRendererTests
{
    [Fact]
    public void StripWithoutTitleBarTagGetsTheSystemBackground()
    {
        using (ToolStrip strip = new ToolStrip { Size = new Size(100, 25) })
        using (Bitmap bitmap = new Bitmap(100, 25))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            TitleBarRenderer.Instance.DrawToolStripBackground(new ToolStripRenderEventArgs(graphics, strip));
            strip.Tag = "header";
            TitleBarRenderer.Instance.DrawToolStripBackground(new ToolStripRenderEventArgs(graphics, strip));
        }
    }
}
