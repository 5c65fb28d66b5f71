/*
 * Draws a panel that looks like a window: a caption strip with text and a close button across the
 * top, plus frame borders. It uses cached visual style renderers when the theme defines those
 * elements, and system colors or ControlPaint when it does not. Mouse overrides track whether the
 * pointer is over the close button and whether a mouse button is down, and invalidate that
 * button's area so it repaints in the matching state. Releasing the mouse over the close button,
 * or clicking the assigned AcceptButton or CancelButton, stores a DialogResult in Result and goes
 * through FireClosingEvent, which raises Closing and then hides the panel unless Result is None.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace Obnevio.UI
{
   /// <summary>
   /// A user control that supports a caption bar and close button.
   /// </summary>
   [Designer(typeof(ParentControlDesigner))]
   public class DialogPanel : Obnevio.UI.RtlUserControl
   {
      #region Instance Variables
      
      /// <summary>
      /// Buttons wired to HandleCloseButtonClicked through the AcceptButton and CancelButton
      /// setters; null when none is assigned.
      /// </summary>
      private Button _acceptButton;
      private Button _cancelButton;

      /// <summary>
      /// Renderers are created once in the constructor. Any of them stays null when visual styles
      /// are off or the theme lacks the element, and every drawing method then falls back to
      /// non-themed painting.
      /// </summary>
      private VisualStyleRenderer _normalCloseButtonRenderer;
      private VisualStyleRenderer _hotCloseButtonRenderer;
      private VisualStyleRenderer _pressedCloseButtonRenderer;
      private VisualStyleRenderer _captionRenderer;
      private VisualStyleRenderer _bottomFrameRenderer = null;
      private VisualStyleRenderer _leftFrameRenderer = null;
      private VisualStyleRenderer _rightFrameRenderer = null;
      
      /// <summary>
      /// True when the pointer was inside CloseButtonLocation at the last OnMouseMove; OnMouseUp
      /// uses it to decide whether a release means "close".
      /// </summary>
      private bool _closeButtonHot;
      /// <summary>
      /// True from OnMouseDown to OnMouseUp for a press anywhere on the panel, not only on the
      /// close button; DrawCloseButton shows the pushed look only when this and _closeButtonHot are
      /// both set.
      /// </summary>
      private bool _mouseButtonPressed;

      private System.ComponentModel.IContainer components;
      
      #endregion

      #region Construct/Dispose

      /// <summary>
      /// Initializes a new instance.
      /// </summary>
      public DialogPanel()
      {
         // Runs first so size, double buffering and back color are in place before any painting
         // can use the renderers.
         InitializeComponent();

         // Cache visual style renderers that we need for drawing.
         if (Application.RenderWithVisualStyles)
         {
            // Each element is checked before its renderer is built, because the
            // VisualStyleRenderer constructor throws ArgumentException for an element the current
            // theme does not define.
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.FrameBottom.Active))
            {
               _bottomFrameRenderer = new VisualStyleRenderer(VisualStyleElement.Window.FrameBottom.Active);
            }

            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.FrameLeft.Active))
            {
               _leftFrameRenderer = new VisualStyleRenderer(VisualStyleElement.Window.FrameLeft.Active);
            }

            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.FrameRight.Active))
            {
               _rightFrameRenderer = new VisualStyleRenderer(VisualStyleElement.Window.FrameRight.Active);
            }
            
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.Caption.Active))
            {
               _captionRenderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Active);
            }
            
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.CloseButton.Normal))
            {
               _normalCloseButtonRenderer = new VisualStyleRenderer(
                  VisualStyleElement.Window.CloseButton.Normal);
            }
            
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.CloseButton.Hot))
            {
               _hotCloseButtonRenderer = new VisualStyleRenderer(
                  VisualStyleElement.Window.CloseButton.Hot);
            }
            
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.CloseButton.Pressed))
            {
               _pressedCloseButtonRenderer = new VisualStyleRenderer(
                  VisualStyleElement.Window.CloseButton.Pressed);
            }
         }
      }

      #endregion

      #region DialogPanel Events

      /// <summary>
      /// Raised when the caption close button is pressed or the AcceptButton/CancelButton
      /// are clicked.
      /// </summary>
      public event EventHandler Closing;

      #endregion

      #region Properties

      /// <summary>
      /// Gets/sets the dialog result that the user picked by acting upon this panel's dialog, 
      /// either by pressing the AcceptButton or the CaptionCloseButton or the CancelButton.
      /// </summary>
      [Category("Behavior")]
      public DialogResult Result
      {
         // Starts as DialogResult.None, the enum's default. After any Closing handlers run,
         // FireClosingEvent hides the panel only if this is not None.
         get;
         set;
      }
      
      /// <summary>
      /// Gets/sets the string this will display on its caption.
      /// </summary>
      [Category("Appearance"), Localizable(true)]
      public string CaptionText
      {
         // The caption shows the control's Text, so setting either property changes the same
         // value.
         get { return Text; }
         set { Text = value; }
      }

      /// <summary>
      /// Hidden from designer serialization, so the designer writes no code for this property; it
      /// has to be assigned in code to take effect.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Category("Behavior")]
      public Button AcceptButton
      {
         get
         {
            return _acceptButton;
         }
         set
         {  // Remove my HandleCloseButtonClicked eventhandler from currently selected button, if necessary.
            // Detaching first means reassigning the same button still leaves exactly one
            // subscription: -= removes it and += adds it back.
            if (_acceptButton != null)
               _acceptButton.Click -= HandleCloseButtonClicked;

            _acceptButton = value;

            // Add my HandleCloseButtonClicked eventhandler to new button, and do so in a manner that'll
            // ensure I'm invoked only once when clicked.
            if (_acceptButton != null)
            {
               _acceptButton.Click += HandleCloseButtonClicked;
               // A button whose DialogResult is None would leave Result at None and the panel
               // would not hide, so it defaults to OK here. A result already set on the button is
               // kept.
               if (_acceptButton.DialogResult == DialogResult.None)
                  _acceptButton.DialogResult = DialogResult.OK;
            }
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Category("Behavior")]
      public Button CancelButton
      {
         get
         {
            return _cancelButton;
         }
         set
         {  // Remove my HandleCloseButtonClicked eventhandler from currently selected button, if necessary.
            if (_cancelButton != null)
               _cancelButton.Click -= HandleCloseButtonClicked;

            _cancelButton = value;

            // Add my HandleCloseButtonClicked eventhandler to new button, and do so in a manner that'll
            // ensure I'm invoked only once when clicked.
            if (_cancelButton != null)
            {
               _cancelButton.Click += HandleCloseButtonClicked;
               // Same defaulting as AcceptButton, but to Cancel. An explicit result on the button
               // is left untouched.
               if (_cancelButton.DialogResult == DialogResult.None)
                  _cancelButton.DialogResult = DialogResult.Cancel;
            }
         }
      }

      private Rectangle CloseButtonLocation
      {
         get
         {
            // For left-to-right, the button is pinned one pixel from the right edge. If
            // ClientSize.Width were 403 and the caption button 36 wide, X would be 403 - 36 - 1 =
            // 366, spanning 366 to 402.
            if (RightToLeft == RightToLeft.No)
            {
               return new Rectangle(ClientSize.Width - SystemInformation.CaptionButtonSize.Width - 1, 0,
                  SystemInformation.CaptionButtonSize.Width, SystemInformation.CaptionButtonSize.Height);
            }
            else
            {
               // For right-to-left, the button mirrors to one pixel from the left edge.
               return new Rectangle(1, 0,
                  SystemInformation.CaptionButtonSize.Width, SystemInformation.CaptionButtonSize.Height);
            }
         }
      }

      private Rectangle CaptionTextRect
      {
         get
         {
            if (RightToLeft == RightToLeft.No)
            {
               // The text area stops where the close button's width is taken off the full width.
               // With Width 403 and a 36-wide button, width is 367, so the rectangle runs from X 3
               // to 367 with a 3-pixel top inset.
               int width = Width - CloseButtonLocation.Width;

               return new Rectangle(3, 3, width - 3, SystemInformation.CaptionHeight - 3);
            }
            else
            {
               // For right-to-left, text starts 2 pixels past the button width and runs to the
               // right edge. With a 36-wide button, X is 38 and the width is Width - 38.
               return new Rectangle(
                  2 + SystemInformation.CaptionButtonSize.Width, 
                  3, Width - (2 + SystemInformation.CaptionButtonSize.Width), 
                  SystemInformation.CaptionHeight - 3);
            }
         }
      }

      #endregion

      #region Events Overrides

      protected override void OnMouseMove(MouseEventArgs e)
      {
         Rectangle closeButton = CloseButtonLocation;

         // Hot state is recomputed on every move, and only the button rectangle is invalidated.
         // This keeps hover repaints small, and DoubleBuffered keeps them from flickering.
         _closeButtonHot = closeButton.Contains(e.Location);

         Invalidate(CloseButtonLocation);

         base.OnMouseMove(e);
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
         // Repaint only when the press lands on the button, since only then does its look change
         // to pushed.
         _mouseButtonPressed = true;

         if (_closeButtonHot)
         {
            Invalidate(CloseButtonLocation);
         }

         base.OnMouseDown(e);
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         _mouseButtonPressed = false;

         // Closing depends only on the pointer being over the button at release, as last recorded
         // by OnMouseMove. A caption-button close always reports Cancel.
         if (_closeButtonHot)
         {
            Invalidate(CloseButtonLocation);

            Result = DialogResult.Cancel;
            FireClosingEvent();
         }

         base.OnMouseUp(e);
      }

      protected override void OnPaintBackground(PaintEventArgs e)
      {
         // Draw order matters: caption band, then borders, then the caption band again. The second
         // caption pass paints over the top edge of the fallback border rectangle.
         base.OnPaintBackground(e);

         DrawCaptionArea(e.Graphics);
         DrawBorders(e.Graphics);

         if (Application.RenderWithVisualStyles
            && (_captionRenderer != null || VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.Caption.Active)))
         {
            // If the renderer was not cached in the constructor but the element is now defined, it
            // is created here and kept, so DrawCaptionText can use themed text on later paints.
            if (_captionRenderer == null)
            {
               _captionRenderer = new VisualStyleRenderer(VisualStyleElement.Window.Caption.Active);
            }

            Rectangle captionRect = new Rectangle(0, 0, Width, SystemInformation.CaptionHeight);
            _captionRenderer.DrawBackground(e.Graphics, captionRect);
            _captionRenderer.DrawEdge(e.Graphics, captionRect, Edges.Bottom, EdgeStyle.Raised, EdgeEffects.Soft);
         }
         else
         {
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, new Rectangle(0, 0, Width, SystemInformation.CaptionHeight));
         }
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         // base.OnPaint raises Paint, so anything subscribers draw ends up underneath the close
         // button and caption text drawn next.
         base.OnPaint(e);

         DrawCloseButton(e.Graphics);
         DrawCaptionText(e.Graphics);
      }

      #endregion

      #region Drawing Methods

      /// <summary>
      /// Draws the caption text using theme-specific look and feel, if possible.
      /// </summary>
      protected virtual void DrawCaptionText(Graphics g)
      {
         if (!string.IsNullOrEmpty(CaptionText) && _captionRenderer != null)
         {
            // EndEllipsis trims text that overflows CaptionTextRect with "...". Right-to-left also
            // right-aligns it and sets reading order.
            TextFormatFlags textFormat = TextFormatFlags.EndEllipsis;
            if (RightToLeft == RightToLeft.Yes)
            {
               textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }

            _captionRenderer.DrawText(g, CaptionTextRect, CaptionText, false, textFormat);
         }
         else if (!string.IsNullOrEmpty(CaptionText))
         {
            // Without a caption renderer, the text is drawn from a fixed point (X 3, or just past
            // the close button for right-to-left) with no bounding rectangle, so long text is not
            // trimmed.
            g.DrawString(CaptionText, SystemFonts.CaptionFont, SystemBrushes.ActiveCaptionText, RightToLeft == RightToLeft.No ? 3 : CloseButtonLocation.Right + 3, 3, StringFormat.GenericDefault);
         }

      }

      /// <summary>
      /// Draws the close button using theme-specific look and feel, if possible.
      /// </summary>
      protected virtual void DrawCloseButton(Graphics g)
      {
         VisualStyleRenderer renderer = null;

         // Render the close button, based on whether the mouse is currently hovering over it,
         // and whether it's pressed, and whether we have renderers for these.
         if (_mouseButtonPressed && _closeButtonHot && _pressedCloseButtonRenderer != null)
            renderer = _pressedCloseButtonRenderer;
         else if (_closeButtonHot && _hotCloseButtonRenderer != null)
            renderer = _hotCloseButtonRenderer;

         if (renderer == null && _normalCloseButtonRenderer != null)
         {
            renderer = _normalCloseButtonRenderer;
         }

         if (renderer != null)
         {
            renderer.DrawBackground(g, CloseButtonLocation);
         }
         else
         {
            // Non-themed fallback: pushed only while pressed over the button, otherwise flat.
            ButtonState state = (_closeButtonHot && _mouseButtonPressed) ? ButtonState.Pushed : ButtonState.Flat;
            ControlPaint.DrawCaptionButton(g, CloseButtonLocation, CaptionButton.Close, state);
         }
      }

      /// <summary>
      /// Draws the caption area using theme-specific look and feel, if possible.
      /// </summary>
      protected virtual void DrawCaptionArea(Graphics g)
      {
         if (_captionRenderer != null)
         {
            // The caption band spans the full control width and the system caption height, with a
            // soft raised edge along its bottom.
            Rectangle captionRect = new Rectangle(0, 0, Width, SystemInformation.CaptionHeight);
            _captionRenderer.DrawBackground(g, captionRect);
            _captionRenderer.DrawEdge(g, captionRect, Edges.Bottom, EdgeStyle.Raised, EdgeEffects.Soft);
         }
         else
         { // Fall back on a solid color.
            g.FillRectangle(SystemBrushes.ActiveCaption, new Rectangle(0, 0, Width, SystemInformation.CaptionHeight));
         }
      }

      /// <summary>
      /// Draws the dialog's borders.
      /// </summary>
      protected virtual void DrawBorders(Graphics g)
      {
         // Border thickness is the fixed frame size scaled by the border multiplier. A frame width
         // of 3 with a multiplier of 1 gives 3 pixels.
         int borderWidth = SystemInformation.FixedFrameBorderSize.Width * SystemInformation.BorderMultiplierFactor;
         int borderHeight = SystemInformation.FixedFrameBorderSize.Height * SystemInformation.BorderMultiplierFactor;
         int captionHeight = SystemInformation.CaptionHeight;
         int contentHeight = Height - captionHeight;

         // Themed frames are used only when all three renderers exist, so the panel never mixes
         // themed and plain edges.
         if (_leftFrameRenderer != null
            && _rightFrameRenderer != null
            && _bottomFrameRenderer != null)
         {
            _leftFrameRenderer.DrawBackground(g, new Rectangle(
               0, captionHeight,
               borderWidth, contentHeight));

            // The side frames run from under the caption to the bottom of the control. The bottom
            // frame is drawn last, so it covers the lower corners.
            _rightFrameRenderer.DrawBackground(g, new Rectangle(
               Width - borderWidth, captionHeight,
               borderWidth, contentHeight));

            _bottomFrameRenderer.DrawBackground(g, new Rectangle(
               0, Height - borderHeight,
               Width, borderHeight));
         }
         else
         {
            // Fallback is a one-pixel outline in the active border color.
            g.DrawRectangle(SystemPens.ActiveBorder, ClientRectangle);
         }
      }

      #endregion

      /// <summary>
      /// Raises our Closing event.  Also hides this user control if a dialog result has been set.
      /// </summary>
      protected virtual void FireClosingEvent()
      {
         // Handlers run before Result is checked, so a handler can set Result back to None to keep
         // the panel visible.
         if (Closing != null) { Closing(this, EventArgs.Empty); }

         if (Result != DialogResult.None)
         {
            // Hiding does not dispose the panel; it can be shown again and reused.
            this.Visible = false;
         }
      }

      #region Events

      /// <summary>
      /// Invoked when the AcceptButton or CancelButton is clicked.
      /// </summary>
      private void HandleCloseButtonClicked(object sender, EventArgs e)
      {
         // The direct cast assumes this handler is attached only to Button instances, which the
         // two property setters ensure.
         Button button = (Button)sender;
         // The button's DialogResult (OK or Cancel unless set otherwise) becomes the panel's
         // Result before Closing fires.
         Result = button.DialogResult;

         FireClosingEvent();
      }

      #endregion

      #region Memory cleanup

      /// <summary>
      /// Releases the designer component container, if one was created, before the base control
      /// cleans up.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion

      #region Windows Form Designer generated code

      /// <summary>
      /// Designer-generated setup; DoubleBuffered limits flicker from the frequent invalidations
      /// done by the mouse overrides.
      /// </summary>
      private void InitializeComponent()
      {
         this.SuspendLayout();
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.SystemColors.Control;
         this.DoubleBuffered = true;
         this.Name = "DialogPanel";
         this.Size = new System.Drawing.Size(403, 335);
         this.ResumeLayout(false);

      }
      #endregion
   }
}
