/*
 * Shows a progress dialog in which a light runs along twelve dot boxes between a session image and
 * a server image. Load paints the dots in the idle color and starts a 100 ms timer. Each tick
 * moves currentDot forward, wrapping after the last box, and repaints the row so the current box
 * and the two before it are lit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
    public partial class PublishSessionProgressDialog : Form
    {
        private int currentDot = 0;
        private System.Windows.Forms.Timer dotTimer;

        /// <summary>
        /// Set once currentDot passes dotTrail, which is 4, and stays set. Until then IsInDotTrail
        /// does not wrap the trail to the end of the row.
        /// </summary>
        private bool initialTrailFinished = false;

        private Color dotColor = Color.White;
        private Color activatedDotColor = Color.FromArgb(218, 97, 38);
        private int delay = 100;
        private List<PictureBox> dotArray = new List<PictureBox>();
        /// <summary>
        /// Trail members lie strictly between index - dotTrail and index. With 3, two boxes follow
        /// the current one, so three boxes are lit in all.
        /// </summary>
        private int dotTrail = 3;

        public PublishSessionProgressDialog(string sessionName)
        {
            InitializeComponent();

            dotArray.Add(uxDot1);
            dotArray.Add(uxDot2);
            dotArray.Add(uxDot3);
            dotArray.Add(uxDot4);
            dotArray.Add(uxDot5);
            dotArray.Add(uxDot6);
            dotArray.Add(uxDot7);
            dotArray.Add(uxDot8);
            dotArray.Add(uxDot9);
            dotArray.Add(uxDot10);
            dotArray.Add(uxDot11);
            dotArray.Add(uxDot12);

            // The icon is loaded at 32x32 and turned into a bitmap. The using block frees the
            // icon, while the picture box keeps the bitmap.
            using (Icon i = new Icon(Resources.QFSessionIcon, 32, 32))
            {
                this.StartImage = i.ToBitmap();
            }
            this.uxServer.SizeMode = PictureBoxSizeMode.Zoom;
            this.EndImage = Resources.QF_Server_90x90;
        }

        /// <summary>
        /// Gets or sets the start image.  Disposes of the old image properly.
        /// </summary>
        /// <value>The start image.</value>
        public Image StartImage
        {
            get { return uxSession.Image; }
            // The old image is disposed before it is replaced. The dialog owns the image it holds
            // and frees it on the next assignment or in Dispose.
            set
            {
                if (uxSession.Image != null)
                {
                    uxSession.Image.Dispose();
                    uxSession.Image = null;
                }
                uxSession.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the end image.  Disposes of the old image properly.
        /// </summary>
        /// <value>The end image.</value>
        public Image EndImage
        {
            get { return uxServer.Image; }
            set
            {
                if (uxServer.Image != null)
                {
                    uxServer.Image.Dispose();
                    uxServer.Image = null;
                }
                uxServer.Image = value;
            }
        }

        /// <summary>
        /// Gets or sets the activated dot color.
        /// </summary>
        /// <value>The activated dot color.</value>
        public Color ActivatedDotColor
        {
            get { return activatedDotColor; }
            set { activatedDotColor = value; }
        }

        /// <summary>
        /// Gets or sets the color of the dot.
        /// </summary>
        /// <value>The color of the dot.</value>
        public Color DotColor
        {
            get { return dotColor; }
            set { dotColor = value; }
        }

        private void PublishSessionProgressDialog_Load(object sender, EventArgs e)
        {
            SetDotColor();
            dotTimer = new System.Windows.Forms.Timer();
            dotTimer.Interval = delay;
            dotTimer.Enabled = true;
            dotTimer.Tick += new EventHandler(dotTimer_Tick);
            // Calling the handler directly lights box 0 at once instead of after the first 100 ms
            // interval.
            currentDot = -1;
            dotTimer_Tick(this, EventArgs.Empty);
        }

        private void dotTimer_Tick(object sender, EventArgs e)
        {
            if (currentDot == -1)
            {
                dotArray[0].BackColor = activatedDotColor;
                currentDot = 0;
            }
            else
            {
                // After the last box the light wraps to 0. SetDotTrail(0) then lights boxes 10 and
                // 11.
                if (currentDot == dotArray.Count - 1)
                {
                    currentDot = 0;
                    SetDotTrail(0);
                    dotArray[0].BackColor = activatedDotColor;
                }
                else
                {
                    currentDot++;
                    SetDotTrail(currentDot);
                    dotArray[currentDot].BackColor = activatedDotColor;
                }
            }
            if (currentDot > dotTrail)
            {
                initialTrailFinished = true;
            }

            Application.DoEvents();
        }

        private void SetDotTrail(int index)
        {
            for (int i = 0; i < dotArray.Count; i++)
            {
                if (IsInDotTrail(i, index))
                {
                    dotArray[i].BackColor = activatedDotColor;
                }
                else
                {
                    dotArray[i].BackColor = DotColor;
                }
            }
        }

        private bool IsInDotTrail(int i, int index)
        {
            // A negative start is wrapped into range. For example, index 1 gives -2 + 12 = 10.
            int start = index - dotTrail;
            if (start < 0)
            {
                start += dotArray.Count;
            }
            if (i == index)
            {
                return false;
            }
            // A wrapped trail covers the end of the row and the boxes before index. For index 1
            // and start 10, these are boxes 11 and 0.
            if (start > index && initialTrailFinished)
            {
                return (i > start || i < index);
            }
            // On the first sweep only boxes before index count. At index 1 box 11 stays dark,
            // because the light has not reached it yet.
            if (start > index && !initialTrailFinished)
            {
                return (i < index);
            }
            // For example, index 5 gives start 2, so boxes 3 and 4 are lit.
            return (i > start && i < index);
        }

        /// <summary>
        /// Called once from Load, before the timer starts.
        /// </summary>
        private void SetDotColor()
        {
            foreach (PictureBox pictureBox in dotArray)
            {
                pictureBox.BackColor = dotColor;
            }
        }
    }
}
