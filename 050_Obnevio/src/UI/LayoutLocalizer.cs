/*
 * Lays out parallel arrays of labels and controls as rows of a two-column form inside a rectangle,
 * or only measures that form when apply is false. A first pass takes the widest label plus its
 * horizontal margins as the start of the control column. A second pass stacks rows from
 * bounds.Top, each as tall as its taller member with margins. The widest right edge and the total
 * height come back through preferredSize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    [Obsolete("Use the Obnevio.UI.FlowPanel control or Obnevio.UI.FlowPanelWithLabels control")]
    public static class LayoutLocalizer
    {
        /// <summary>
        /// Null entries leave that side of a row empty. Example: labels 60 and 80 wide with 3-pixel
        /// side margins give labelsWidth 86, so a control with left margin 3 starts 89 pixels in.
        /// </summary>
        public static void AlignLabelsAndControls(Rectangle bounds, Label[] labels, Control[] controls, bool apply, bool rtl, out Size preferredSize)
        {
            if (labels.Length != controls.Length)
            {
                throw new InvalidOperationException("The number of labels must match the number of controls.");
            }

            int labelsWidth = 0;
            for (int i = 0; i < labels.Length; i++)
            {
                if (labels[i] != null)
                {
                    labelsWidth = Math.Max(labels[i].Width + labels[i].Margin.Horizontal, labelsWidth);
                }
            }

            int minWidth = 0;
            int y = bounds.Top;

            for (int i = 0; i < controls.Length; i++)
            {
                int rowHeight = 0;
                if (labels[i] != null)
                {
                    if (apply)
                    {
                        int labelX = rtl ? bounds.Right - labels[i].Width - labels[i].Margin.Right : bounds.X + labels[i].Margin.Left;
                        labels[i].Location = new Point(
                            labelX, 
                            y + labels[i].Margin.Top);
                    }
                    rowHeight = labels[i].Height + labels[i].Margin.Vertical;
                }

                if (controls[i] != null)
                {
                    bool anchoredOnBothSides = controls[i].Anchor.HasFlag(AnchorStyles.Left) && controls[i].Anchor.HasFlag(AnchorStyles.Right);
                    int controlX = labelsWidth + controls[i].Margin.Left;
                    // Controls anchored on both sides stretch to the right edge: bounds 300 wide
                    // and right margin 3 give 300 - 89 - 3 = 208. Other controls keep their
                    // current width.
                    int controlWidth = anchoredOnBothSides ? bounds.Width - controlX - controls[i].Margin.Right : controls[i].Width;
                    int controlHeight = controls[i].Height;

                    minWidth = Math.Max(minWidth, bounds.X + controlX + controlWidth);

                    if (controls[i] is IHeightDependsOnWidth)
                    {
                        controlHeight = ((IHeightDependsOnWidth)controls[i]).GetHeight(controlWidth);
                    }
                    rowHeight = Math.Max(rowHeight, controlHeight + controls[i].Margin.Vertical);

                    if (apply)
                    {
                        // For right-to-left the control goes to the left edge of bounds, mirroring
                        // the label placed at the right edge.
                        int controlXForGivenRtl = rtl ? bounds.X + controls[i].Margin.Right : bounds.X + controlX;
                        controls[i].Bounds = new Rectangle(
                            controlXForGivenRtl,
                            y + controls[i].Margin.Top,
                            controlWidth,
                            controlHeight);
                    }
                }

                y += rowHeight;
            }

            preferredSize = new Size(minWidth, y - bounds.Top);
        }
    }
}
