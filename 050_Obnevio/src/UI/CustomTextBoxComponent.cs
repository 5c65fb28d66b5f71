using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Obnevio.UI
{
    /// <summary>
    /// A component that can be attached to a <see cref="SelneDorBox"/> to add custom drawing.
    /// </summary>
    public class CustomTextBoxComponent : NativeWindow, IDisposable
    {
        /// <summary>
        /// Per-instance state. The buffer and both Graphics objects are rebuilt together by
        /// UpdateBuffer and released together by DisposeBuffer. They are null while the text box
        /// has zero width or height.
        /// </summary>
        SelneDorBox textbox;
        Bitmap buffer;
        Graphics textboxGraphics;
        Graphics bufferGraphics;
        bool enabled = true;

        /// <summary>
        /// Initializes a new instance of <see cref="CustomTextBoxComponent"/> class, attaching it to a <see cref="SelneDorBox"/> component.
        /// </summary>
        /// <param name="textbox">The <see cref="SelneDorBox"/> to attach this component to.</param>
        public CustomTextBoxComponent(SelneDorBox textbox)
        {
            this.textbox = textbox;
            this.textbox.LocationChanged += TextBox_LocationChanged;
            this.textbox.Resize += TextBox_Resize;
            this.textbox.HandleCreated += HandleTextboxHandleCreated;
            // The buffer must exist before the handle is assigned. Otherwise a paint message
            // arriving after AssignHandle would find bufferGraphics null.
            UpdateBuffer();
            // Subclassing the text box window lets this component see its messages. ReleaseHandle
            // in Dispose undoes it.
            this.AssignHandle(this.textbox.Handle);
        }

        /// <summary>
        /// Occurs when the control is painted.
        /// </summary>
        public event PaintEventHandler CustomPaint;

        /// <summary>
        /// Gets or sets if the <see cref="CustomTextBoxComponent.CustomPaint" /> will run when the control is painted.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        /// <summary>
        /// Gets if its is desired to intercept the paint message.  True will cuase the component to respond to paint messages.
        /// </summary>
        public bool InterceptPaintMessage => true;

        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>
        public virtual void Dispose()
        {
            // unhook event handles
            this.textbox.LocationChanged -= TextBox_LocationChanged;
            // HandleCreated is not unhooked here, so the text box still references this component
            // through that handler.
            this.textbox.Resize -= TextBox_Resize;
            // Once this is null, HandlePaintMessage and the resize handlers must not run again,
            // because they dereference textbox.
            this.textbox = null;
            DisposeBuffer();
            this.ReleaseHandle();
        }

        /// <summary>
        /// Handle the paint  message for the attached <see cref="SelneDorBox"/>.
        /// </summary>
        public void HandlePaintMessage()
        {
            // The null check avoids drawing while no buffer exists. UpdateBuffer skips creating
            // one when the width or height is zero.
            if (Enabled && bufferGraphics != null)
            {
                // Clearing to transparent on every paint stops overlays from an earlier paint from
                // remaining in the buffer.
                bufferGraphics.Clear(Color.Transparent);
                OnCustomPaint(textbox, bufferGraphics);
                try
                {
                    // The buffer is composited over the box at its own size. Anything outside the
                    // box's bounds is clipped rather than scaled.
                    textboxGraphics.DrawImageUnscaledAndClipped(buffer,
                        new Rectangle(Point.Empty, textbox.Size));
                }
                catch (ExternalException)
                {
                    //Watch out for this exception.  One known scenario is when there is a focus issue with an open PDF file (Ticket #832).  
                    //      In this case, the  graphics object seems to lose the valid association with the textbox.  
                    //      We will regenerate a new valid Graphics object
                    if (textboxGraphics != null)
                    {
                        textboxGraphics.Dispose();
                        textboxGraphics = null;
                    }
                    // A fresh window Graphics replaces the one that failed. The overlay is then
                    // painted and drawn once more. A second failure here is not caught and
                    // propagates to the caller.
                    textboxGraphics = Graphics.FromHwnd(textbox.Handle);
                    OnCustomPaint(textbox, bufferGraphics);
                    textboxGraphics.DrawImageUnscaledAndClipped(buffer,
                        new Rectangle(Point.Empty, textbox.Size));
                }
            }
        }

        /// <summary>
        /// Handlers receive the buffer Graphics, not the window's. The clip rectangle comes from
        /// the buffer clip, which is the text box client rectangle, truncated to whole pixels.
        /// </summary>
        protected virtual void OnCustomPaint(SelneDorBox textbox, Graphics g)
        {
            if (CustomPaint != null)
            {
                Rectangle clipRectangle = new Rectangle(
                    (int)g.ClipBounds.X,
                    (int)g.ClipBounds.Y,
                    (int)g.ClipBounds.Width,
                    (int)g.ClipBounds.Height);

                CustomPaint(textbox, new PaintEventArgs(g, clipRectangle));
            }
        }

        protected void UpdateBuffer()
        {
            // Releasing first means a resize to zero leaves every field null rather than keeping a
            // bitmap of the old size.
            DisposeBuffer();
            if (textbox.Width > 0 && textbox.Height > 0)
            {
                // The bitmap matches the control's outer size. Drawing is limited to the client
                // area by the clip set on the next lines.
                buffer = new Bitmap(textbox.Width, textbox.Height);
                bufferGraphics = Graphics.FromImage(buffer);
                bufferGraphics.Clip = new Region(textbox.ClientRectangle);
                textboxGraphics = Graphics.FromHwnd(textbox.Handle);
            }
        }

        /// <summary>
        /// Each object is set to null after disposal, so calling this twice, or before anything was
        /// created, is harmless.
        /// </summary>
        protected void DisposeBuffer()
        {
            if (textboxGraphics != null)
            {
                textboxGraphics.Dispose();
                textboxGraphics = null;
            }

            if (bufferGraphics != null)
            {
                bufferGraphics.Dispose();
                bufferGraphics = null;
            }

            if (buffer != null)
            {
                buffer.Dispose();
                buffer = null;
            }
        }

        /// <summary>
        /// If a move happens while the buffer is absent (zero size), bufferGraphics is null and
        /// there is no clip to set.
        /// </summary>
        private void TextBox_LocationChanged(object sender, EventArgs e)
        {
            // this is necessary to prevent weird artifacts when resizing window
            if (bufferGraphics != null)
                bufferGraphics.Clip = new Region(textbox.ClientRectangle);
        }

        private void TextBox_Resize(object sender, EventArgs e)
        {
            // Every size change rebuilds the bitmap, because a bitmap cannot be resized in place.
            UpdateBuffer();
        }

        /// <summary>
        /// A recreated handle leaves the old window Graphics tied to the old window, so a new one
        /// is taken from the new handle. Failures are swallowed so handle creation is never
        /// interrupted.
        /// </summary>
        private void HandleTextboxHandleCreated(object sender, EventArgs e)
        {
            try
            {
                if (textboxGraphics != null)
                {
                    textboxGraphics.Dispose();
                    textboxGraphics = null;
                }
                textboxGraphics = Graphics.FromHwnd(textbox.Handle);
            }
            catch
            {
                /* no op */
            }
        }
    }
}
