/*
 * A tab page that shows an image above an instructions label and holds one document class option
 * in its Tag. The option's editor control, once added to Controls, can be found through
 * OptionControl. ClientRectangle gives the free area below the image for placing that editor.
 */
using System;
using System.Windows.Forms;
using Obnevio.UI;
using System.Drawing;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    public partial class DocumentClassOptionsTabPage : RtlTabPage
    {
        #region Public Constructors
        public DocumentClassOptionsTabPage():base()
        {
            InitializeComponent();
        }

        public DocumentClassOptionsTabPage(string text):base(text)
        {
            InitializeComponent();
        }
        #endregion Public Constructors

        #region Public Properties

        public String Instructions
        {
            get { return uxInstructions.Text; }
            set { uxInstructions.Text = value; }
        }

        public Image Image
        {
            get { return uxImage.Image; }
            set { uxImage.Image = value; }
        }

        public Rectangle ClientRectangle
        {
            get
            {
                // The usable area starts under the image and is inset by 6 pixels left, right and
                // bottom, and 12 pixels at the top. For an image ending at y=40 on a 300x200 page,
                // the result is Rectangle(6, 52, 288, 142).
                int top = uxImage.Bottom;
                Padding p = new Padding(6, 12, 6, 6);
                return new Rectangle(p.Left, top + p.Top, this.Width-p.Horizontal, this.Height-top-p.Vertical);
            }
        }


        /// <summary>
        /// Gets reference to the embedded IDocumentClassOption item.
        /// </summary>
        public IDocumentClassOption Option
        {
            // A null Tag gives null here. A Tag of any other type throws InvalidCastException.
            get { return (IDocumentClassOption)this.Tag; }
        }

        /// <summary>
        /// Gets reference to the child IDocumentClassOptionControl item.
        /// </summary>
        public IDocumentClassOptionControl OptionControl
        {
            get{
                // Returns the first child in Controls order that implements the interface, or null
                // if there is none. The image and label children are a PictureBox and a Label, so
                // they never match.
                foreach(Control control in Controls){
                    if(control is IDocumentClassOptionControl){
                        return (IDocumentClassOptionControl)control;
                    }
                }
                return null;}
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion
    }
}
