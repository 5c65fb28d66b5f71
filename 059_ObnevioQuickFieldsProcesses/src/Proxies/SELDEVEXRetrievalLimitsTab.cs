/*
 * Edits three optional limits (queue, document and page), each a check box paired with a number
 * box. Each limit property reads as the box's number when its check box is ticked and as 0 when it
 * is not, and writing a positive value ticks the box and stores the number. Every tick change and
 * number change on the designer-wired controls ends in HandleValueChanged, which raises a single
 * ValueChanged event with this control as sender.
 */
using Obnevio.ComponentModel;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public partial class SELDEVEXRetrievalLimitsTab : RtlUserControl, ICustomSelectionFocus, IHelpTopicID
    {
        public SELDEVEXRetrievalLimitsTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised for each tick toggle or number change; one property write can raise it up to
        /// twice, once when the tick flips and once when the number changes.
        /// </summary>
        public event EventHandler ValueChanged;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int QueueLimit
        {
            // Example: ticked with 250 in the box gives 250; unticked gives 0 whatever the box
            // holds, so 0 stands for the limit being switched off.
            get
            {
                if (uxUseQueueLimit.Checked)
                {
                    return (int)uxQueueLimit.Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Zero or negative unticks the box and leaves its last number in place; the box
                // accepts 1 to 32000, so larger values make the control throw
                // ArgumentOutOfRangeException.
                uxUseQueueLimit.Checked = value > 0;
                if (value > 0)
                {
                    uxQueueLimit.Value = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DocLimit
        {
            // Same pattern as QueueLimit, over the document controls.
            get
            {
                if (uxUseDocLimit.Checked)
                {
                    return (int)uxDocLimit.Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                uxUseDocLimit.Checked = value > 0;
                if (value > 0)
                {
                    uxDocLimit.Value = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PageLimit
        {
            // Same pattern as QueueLimit, over the page controls.
            get
            {
                if (uxUsePageLimit.Checked)
                {
                    return (int)uxPageLimit.Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                uxUsePageLimit.Checked = value > 0;
                if (value > 0)
                {
                    uxPageLimit.Value = value;
                }
            }
        }

        public string HelpTopicID
        {
            get { return "SELDEVEX Retrieval Limits"; }
        }

        public void SetSelectionFocus(bool fromBack)
        {
            // fromBack is ignored; focus goes to the queue check box whichever direction focus
            // arrives from.
            uxUseQueueLimit.Focus();
        }

        #region event handlers
        private void HandleUseQueueLimit_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the number box usable only while its limit is ticked, then reports the change
            // like a number edit.
            uxQueueLimit.Enabled = uxUseQueueLimit.Checked;
            HandleValueChanged(sender, e);
        }

        private void HandleUseDocLimit_CheckedChanged(object sender, EventArgs e)
        {
            uxDocLimit.Enabled = uxUseDocLimit.Checked;
            HandleValueChanged(sender, e);
        }

        private void HandleUsePageLimit_CheckedChanged(object sender, EventArgs e)
        {
            uxPageLimit.Enabled = uxUsePageLimit.Checked;
            HandleValueChanged(sender, e);
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
        #endregion

    }
}
