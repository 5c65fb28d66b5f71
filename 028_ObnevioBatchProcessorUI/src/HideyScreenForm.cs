using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A borderless cover that shows a picture of a control over it while the control rebuilds its content, so the
    /// user sees no half-built state; it closes at once or fades out, and gives the focus back to the control that
    /// had it.
    /// </summary>
    public class HideyScreenForm : Form
    {
        private const int FadeSteps = 5;
        private readonly Timer fadeTimer = new Timer();
        private Control hiddenControl;

        public HideyScreenForm()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TransitionTime = 250;
            this.fadeTimer.Tick += this.FadeTimer_Tick;
        }

        /// <summary>The control that had the focus when the cover was shown; it gets it back on close.</summary>
        public Control FocusedControl { get; set; }

        /// <summary>How long the fade out takes, in milliseconds.</summary>
        public int TransitionTime { get; set; }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>Gets the innermost focused control of a container, or null.</summary>
        public static Control FindFocus(Control container)
        {
            Control focused = null;
            while (container != null)
            {
                if (container.Focused)
                    return container;
                ContainerControl containerControl = container as ContainerControl;
                focused = containerControl != null ? containerControl.ActiveControl : null;
                if (focused == null)
                {
                    foreach (Control child in container.Controls)
                    {
                        if (child.ContainsFocus)
                        {
                            focused = child;
                            break;
                        }
                    }
                }
                container = focused;
            }
            return null;
        }

        /// <summary>Covers the control: takes its screen bounds and a picture of it.</summary>
        public void ControlToHide(Control control)
        {
            this.hiddenControl = control;
            Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
            this.Bounds = bounds;
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                Bitmap picture = new Bitmap(bounds.Width, bounds.Height);
                control.DrawToBitmap(picture, new Rectangle(Point.Empty, bounds.Size));
                this.BackgroundImage = picture;
            }
        }

        /// <summary>Fades the cover out over <see cref="TransitionTime"/>, then closes it.</summary>
        public void StartFade()
        {
            this.fadeTimer.Interval = Math.Max(1, this.TransitionTime / FadeSteps);
            this.fadeTimer.Start();
        }

        /// <summary>Stops a fade and shows the cover fully again.</summary>
        public void StopFade()
        {
            this.fadeTimer.Stop();
            this.Opacity = 1.0;
        }

        private void FadeTimer_Tick(object sender, EventArgs e)
        {
            this.Opacity -= 1.0 / FadeSteps;
            if (this.Opacity <= 0.01)
            {
                this.fadeTimer.Stop();
                this.Close();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            this.fadeTimer.Dispose();
            if (this.BackgroundImage != null)
                this.BackgroundImage.Dispose();
            if (this.FocusedControl != null && !this.FocusedControl.IsDisposed && this.FocusedControl.CanFocus)
                this.FocusedControl.Focus();
        }
    }
}
