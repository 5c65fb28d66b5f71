/*
 * Lets code draw over a TextBox by attaching to the text box's window handle. CustomPaint
 * subscribers draw into an off-screen bitmap the size of the text box, and DoCustomPaint then
 * copies that bitmap onto a Graphics made from the text box's handle. A Resize rebuilds the bitmap
 * and both Graphics objects, while a location change only reapplies the clip. Dispose detaches the
 * handlers, frees the drawing objects and releases the handle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Allows drawing on a TextBox that implements IContainer but that doesn't have a Paint event.
    /// For example, set TextBox.Text property in designer and call DoCustomPaint in the Paint event of
    /// the parent container to see your changes.
    /// http://support.microsoft.com/default.aspx?scid=kb;EN-US;811190
    /// </summary>
    internal class CustomTextBoxComponent : NativeWindow, IDisposable
    {
        #region CustomPaint Event Handler
        public event PaintEventHandler CustomPaint;
        #endregion

        #region Public Constructor
        /// <param name="textbox">TextBox to draw on.</param>
        public CustomTextBoxComponent(TextBox textbox)
        {
            // The box is stored before UpdateBuffer runs, because UpdateBuffer reads its size and
            // handle.
            this.textbox = textbox;

            this.textbox.LocationChanged += new EventHandler(this.TextBox_LocationChanged);
            this.textbox.Resize += new EventHandler(this.TextBox_Resize);

            // If the box is 0 wide or high here, no buffer is made, and DoCustomPaint draws
            // nothing until a Resize gives it a nonzero size.
            this.UpdateBuffer();

            // Attaches this NativeWindow to the text box's window so it receives its messages;
            // ReleaseHandle in Dispose detaches it.
            this.AssignHandle(this.textbox.Handle);
        }
        #endregion

        #region Public Properties
        private bool enabled = true;
        /// <summary>
        /// Turns painting on or off: while false, DoCustomPaint skips both the callback and the
        /// copy.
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
        #endregion

        #region Public Methods
        public virtual void Dispose()
        {
            // A new delegate instance still removes the handler, because delegates compare equal
            // by target and method.
            textbox.LocationChanged -= new EventHandler(this.TextBox_LocationChanged);
            textbox.Resize -= new EventHandler(this.TextBox_Resize);
            textbox = null;

            // Once the buffer is gone, bufferGraphics is null, so later DoCustomPaint calls return
            // without drawing.
            DisposeBuffer();

            this.ReleaseHandle();
        }

        internal void DoCustomPaint()
        {
            if (Enabled && bufferGraphics != null) {
                // Clearing to transparent drops the previous pass's drawing, and undrawn pixels
                // leave the text box's own painting visible.
                bufferGraphics.Clear(Color.Transparent);
                this.OnCustomPaint(this.textbox, bufferGraphics);
                try {
                    this.textboxGraphics.DrawImageUnscaledAndClipped(this.buffer, new Rectangle(Point.Empty, this.textbox.Size));
                }
                catch (ExternalException) {
                    // A GDI+ failure on the cached window Graphics rebuilds it from the handle and
                    // paints once more; a second failure propagates.
                    if (textboxGraphics != null) {
                        textboxGraphics.Dispose();
                        textboxGraphics = null;
                    }
                    this.textboxGraphics = Graphics.FromHwnd(this.textbox.Handle);
                    this.OnCustomPaint(this.textbox, bufferGraphics);
                    this.textboxGraphics.DrawImageUnscaledAndClipped(this.buffer, new Rectangle(Point.Empty, this.textbox.Size));
                }
            }
        }
        #endregion

        #region Protected Methods
        protected virtual void OnCustomPaint(TextBox textbox, Graphics g)
        {
            // The buffer's clip is the client rectangle, so a 100x20 client area gives subscribers
            // (0,0,100,20).
            if (this.CustomPaint != null)
                this.CustomPaint(textbox, new PaintEventArgs(g, new Rectangle((int)g.ClipBounds.X, (int)g.ClipBounds.Y, (int)g.ClipBounds.Width, (int)g.ClipBounds.Height)));
        }

        protected void UpdateBuffer()
        {
            this.DisposeBuffer();
            // Guards against a zero size, because the Bitmap constructor rejects a zero width or
            // height.
            if (this.textbox.Width > 0 && this.textbox.Height > 0) {
                this.buffer = new Bitmap(this.textbox.Width, this.textbox.Height);
                this.bufferGraphics = Graphics.FromImage(this.buffer);
                // The bitmap covers the whole control, but drawing is clipped to the client area.
                this.bufferGraphics.Clip = new Region(this.textbox.ClientRectangle);
                this.textboxGraphics = Graphics.FromHwnd(this.textbox.Handle);
            }
        }

        protected void DisposeBuffer()
        {
            // Both Graphics objects are released before the bitmap that bufferGraphics draws on.
            if (this.textboxGraphics != null) {
                this.textboxGraphics.Dispose();
                this.textboxGraphics = null;
            }

            if (this.bufferGraphics != null) {
                this.bufferGraphics.Dispose();
                this.bufferGraphics = null;
            }

            if (this.buffer != null) {
                this.buffer.Dispose();
                this.buffer = null;
            }
        }
        #endregion

        #region Private Event Handlers
        void TextBox_LocationChanged(object sender, EventArgs e)
        {
            // Moving the box leaves its size unchanged, so the buffer is kept and only its clip is
            // reset.
            if (bufferGraphics != null)
                bufferGraphics.Clip = new Region(textbox.ClientRectangle);
        }

        void TextBox_Resize(object sender, EventArgs e)
        {
            this.UpdateBuffer();
        }
        #endregion

        #region Fields
        TextBox textbox;
        Bitmap buffer;
        Graphics textboxGraphics;
        Graphics bufferGraphics;
        #endregion
    }
}
