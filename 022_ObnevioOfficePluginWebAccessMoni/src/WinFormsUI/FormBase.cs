/*
 * Base for the dialogs: sets DPI scaling, a shared font and icon and the product title, and offers
 * a helper that lays buttons out in a row and widens the form to fit. Derived forms run their own
 * InitializeComponent after this constructor, so their settings win where they overlap.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public class FormBase : Form
    {
        public FormBase()
        {
            InitializeComponent();

            Text = NoTranslateResources.Obnevio_Office_Integration;
        }

        /// <summary>
        /// Needs at least one button. With the AboutForm designer sizes, the buttons sit at 17
        /// (width 120), 147 and 267, and the last right edge, 377, plus twice 17 gives 411. The
        /// form only grows, never shrinks.
        /// </summary>
        protected void AdjustButtonsPositionAndFormSize(bool centerAll, params Button[] buttons)
        {
            // each button has a 10px space separating it from the other buttons.
            // if there is enough room for all buttons in the dialog, then it has 20 px left in dialog at the right end
            Button btnLeft = buttons[0];
            for (int i = 1; i < buttons.Length; ++i)
            {
                Button btnPrevious = buttons[i - 1];
                buttons[i].Left = btnPrevious.Left + btnPrevious.Width + FormBase.BUTTON_SPACE;
            }

            int expectedWidth = buttons[buttons.Length - 1].Right + (centerAll ? btnLeft.Left * 2 : 20);
            Width = expectedWidth > Width ? expectedWidth : Width;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected const int BUTTON_SPACE = 10;
        private IContainer components;

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBase));
            this.SuspendLayout();
            // 
            // FormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(439, 182);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBase";
            this.Text = "_ Obnevio Office Integration _";
            this.ResumeLayout(false);

        }
    }
}
