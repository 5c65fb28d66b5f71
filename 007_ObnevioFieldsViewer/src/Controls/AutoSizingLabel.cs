using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    /// <summary>
    /// Label whose height follows its wrapped text at the current width. It raises HeightChanged
    /// with the old and new heights.
    /// </summary>
    internal class AutoSizingLabel : Label
    {
        /// <summary>
        /// One instance shared by all labels, used only by GetHeight, which sets and then clears
        /// its properties on every call.
        /// </summary>
        private static AutoSizingLabel self = new AutoSizingLabel();

        private int previousHeight;

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        protected override void OnResize(EventArgs e)
        {
            // The event is raised before previousHeight is updated, so handlers get both the old
            // and the new height. UpdateSize below can change Height and enter this method again.
            if ((this.previousHeight != this.Height))
            {
                if (this.HeightChanged != null)
                {
                    // Raise the event
                    HeightChanged(this,
                        new ChangedEventArgs<int>(this.previousHeight, this.Height));
                }
            }

            this.previousHeight = this.Height;

            base.OnResize(e);
            UpdateSize();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateSize();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateSize();
        }

        /// <summary>
        /// Capping the width makes PreferredHeight wrap the text at the current width. The cap is
        /// removed afterwards so the width can still change.
        /// </summary>
        private void UpdateSize()
        {
            // Resize the control vertically, horizontal size is fixed
            this.MaximumSize = new Size(this.Width, int.MaxValue);
            this.Height = this.PreferredHeight; // Adjust the height to reflect the amount of text
            this.MaximumSize = Size.Empty; // Remove maximum size constraints
        }

        /// <summary>
        /// Return the height needed to display the text for a given width with the specified font
        /// </summary>
        /// <param name="width">Width of label</param>
        /// <returns>Height</returns>
        public int GetHeight(int width)
        {
            // Setting text, width and font runs UpdateSize on the shared instance, so its Height
            // is then the wrapped height. All three are cleared afterwards.
            AutoSizingLabel.self.Text = this.Text;
            AutoSizingLabel.self.Width = width;
            AutoSizingLabel.self.Font = this.Font;
            int height = AutoSizingLabel.self.Height;
            AutoSizingLabel.self.Text = null;
            AutoSizingLabel.self.Font = null;
            AutoSizingLabel.self.Width = 0;
            return height;
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSizingLabel));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
