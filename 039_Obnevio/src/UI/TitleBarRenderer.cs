/*
 * Paints tool strips whose Tag implements ITitleBarRendererSupportable with a gradient background
 * and an optional rectangular border, and hands any other strip to the system renderer. One shared
 * renderer instance keeps GDI+ brushes and pens in dictionaries keyed by the values that shape
 * them, so repainting an unchanged strip reuses the same objects. Button, label and drop-down
 * button backgrounds go to one shared professional renderer whatever the strip's Tag. Dispose
 * releases every cached brush and pen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class TitleBarRenderer : ToolStripSystemRenderer, IDisposable
    {
        /// <summary>
        /// Created on the first read of Instance and shared after that; the null check takes no
        /// lock.
        /// </summary>
        private static TitleBarRenderer instance;

        /// <summary>
        /// Holds the brush for the most recent strip size and colour set; a new combination
        /// releases the previous brush and replaces it.
        /// </summary>
        private Dictionary<CachedBrush, Brush> cachedBrushes = new Dictionary<CachedBrush, Brush>();
        /// <summary>
        /// Unlike the brush cache, pens accumulate: one entry for each distinct colour and width
        /// seen, kept until Dispose.
        /// </summary>
        private Dictionary<CachedPen, Pen> cachedPens = new Dictionary<CachedPen, Pen>();

        private TitleBarRenderer()
        { 
        }

        public static TitleBarRenderer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TitleBarRenderer();
                }
                return instance;
            }
        }

        /// <summary>
        /// Releases the cached objects but leaves both dictionaries still holding them.
        /// </summary>
        public void Dispose()
        {
            foreach (Brush brush in cachedBrushes.Values)
            {
                brush.Dispose();
            }
            foreach (Pen pen in cachedPens.Values)
            {
                pen.Dispose();
            }
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // The strip's settings come from its Tag, not from the strip itself; a Tag of any
            // other type yields null here.
            ITitleBarRendererSupportable toolStrip = e.ToolStrip.Tag as ITitleBarRendererSupportable;
            if (toolStrip == null)
            {
                // Strips without the interface get the system background.
                base.OnRenderToolStripBackground(e);
                return;
            }
            Color backColor = toolStrip.BackColor;
            Color gradientColor = toolStrip.GradientColor;
            LinearGradientMode gradientMode = toolStrip.GradientMode;

            // Mirrors the gradient for right-to-left strips. Horizontal gradients swap their two
            // colours so the start colour sits at the right, the two diagonal modes swap with each
            // other, and vertical gradients stay as they are.
            if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                if (toolStrip.GradientMode == LinearGradientMode.Horizontal)
                {
                    backColor = toolStrip.GradientColor;
                    gradientColor = toolStrip.BackColor;
                }
                else if (toolStrip.GradientMode == LinearGradientMode.ForwardDiagonal)
                {
                    gradientMode = LinearGradientMode.BackwardDiagonal;
                }
                else if (toolStrip.GradientMode == LinearGradientMode.BackwardDiagonal)
                {
                    gradientMode = LinearGradientMode.ForwardDiagonal;
                }
            }

            // The key includes the bounds as well as the colours, because a LinearGradientBrush is
            // fixed to the rectangle it was built for; resizing a strip therefore builds a new
            // brush.
            CachedBrush brushKey = new CachedBrush(e.AffectedBounds, backColor, gradientColor, gradientMode);
            // Only one brush is held at a time: a new key disposes and drops the old brush before
            // adding its own, so two strips with different looks that are painted in turn rebuild
            // the brush on each paint.
            if (!cachedBrushes.ContainsKey(brushKey))
            {
                foreach (Brush brush in cachedBrushes.Values)
                {
                    brush.Dispose();
                }
                cachedBrushes.Clear();
                cachedBrushes.Add(brushKey, new LinearGradientBrush(e.AffectedBounds, backColor, gradientColor, gradientMode));
            }

            e.Graphics.FillRectangle(cachedBrushes[brushKey], e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip.Tag is ITitleBarRendererSupportable)
            {
                ITitleBarRendererSupportable toolStrip = (ITitleBarRendererSupportable)e.ToolStrip.Tag;
                if (toolStrip.BorderWidth > 0)
                {
                    // Offsets by half the width because a pen draws centred on its line. With
                    // BorderWidth 3 and bounds (0, 0, 100, 20), the rectangle is (1, 1, 97, 17),
                    // which pulls the stroke inward.
                    int x = e.AffectedBounds.X + toolStrip.BorderWidth / 2;
                    int y = e.AffectedBounds.Y + toolStrip.BorderWidth / 2;
                    int width = e.AffectedBounds.Width - toolStrip.BorderWidth;
                    int height = e.AffectedBounds.Height - toolStrip.BorderWidth;

                    // Pens are keyed by colour and width only, so strips that share both draw with
                    // one pen.
                    CachedPen penKey = new CachedPen(toolStrip.BorderColor, toolStrip.BorderWidth);
                    if (!cachedPens.ContainsKey(penKey))
                    {
                        cachedPens.Add(penKey, new Pen(toolStrip.BorderColor, toolStrip.BorderWidth));
                    }

                    e.Graphics.DrawRectangle(cachedPens[penKey], new Rectangle(x, y, width, height));
                }
            }
            else
            {
                base.OnRenderToolStripBorder(e);
            }
        }

        /// <summary>
        /// Built once for all renderer instances; the three overrides below use its drawing for
        /// every strip, with or without the interface.
        /// </summary>
        private static ToolStripProfessionalRenderer renderer = new ToolStripProfessionalRenderer();

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            renderer.DrawButtonBackground(e);
        }

        protected override void OnRenderLabelBackground(ToolStripItemRenderEventArgs e)
        {
            renderer.DrawLabelBackground(e);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            renderer.DrawDropDownButtonBackground(e);
        }

        /// <summary>
        /// Key for the brush cache; equality compares all four values, and the dictionary's default
        /// comparer uses this IEquatable implementation.
        /// </summary>
        public struct CachedBrush : IEquatable<CachedBrush>
        {
            private Rectangle affectedBounds;
            private Color backColor;
            private Color gradientColor;
            private LinearGradientMode gradientMode;

            public CachedBrush(Rectangle affectedBounds, Color backColor, Color gradientColor, LinearGradientMode gradientMode)
            {
                this.affectedBounds = affectedBounds;
                this.backColor = backColor;
                this.gradientColor = gradientColor;
                this.gradientMode = gradientMode;
            }

            public bool Equals(CachedBrush other)
            {
                return affectedBounds == other.affectedBounds
                    && backColor == other.backColor
                    && gradientColor == other.gradientColor
                    && gradientMode == other.gradientMode;
            }
        }

        /// <summary>
        /// Key for the pen cache; two keys are equal when both colour and width match.
        /// </summary>
        public struct CachedPen : IEquatable<CachedPen>
        {
            private Color color;
            private int width;

            public CachedPen(Color color, int width)
            {
                this.color = color;
                this.width = width;
            }

            public bool Equals(CachedPen other)
            {
                return color == other.color
                    && width == other.width;
            }
        }
    }
}
