using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// The dialog of the time span type editor: days, hours, minutes and seconds.
    /// </summary>
    public class TimeSpanEditor : Form
    {
        private readonly NumericUpDown uxDays;
        private readonly NumericUpDown uxHours;
        private readonly NumericUpDown uxMinutes;
        private readonly NumericUpDown uxSeconds;
        private readonly Button uxOK;

        public TimeSpanEditor()
        {
            Text = "Time Span";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 110);

            FlowLayoutPanel fields = new FlowLayoutPanel();
            fields.Dock = DockStyle.Top;
            fields.Height = 60;
            // The maximums keep each part inside its unit; the minimum of every field is zero.
            uxDays = AddField(fields, "Days", 99999);
            uxHours = AddField(fields, "Hours", 23);
            uxMinutes = AddField(fields, "Minutes", 59);
            uxSeconds = AddField(fields, "Seconds", 59);

            uxOK = new Button();
            uxOK.Text = "OK";
            uxOK.DialogResult = DialogResult.OK;
            uxOK.Location = new Point(130, 75);
            Button uxCancel = new Button();
            uxCancel.Text = Obnevio.Resource.LfMessageBox_Cancel;
            uxCancel.DialogResult = DialogResult.Cancel;
            uxCancel.Location = new Point(215, 75);

            Controls.Add(fields);
            Controls.Add(uxOK);
            Controls.Add(uxCancel);
            AcceptButton = uxOK;
            CancelButton = uxCancel;
        }

        /// <summary>
        /// The span edited; parts beyond seconds are dropped.
        /// </summary>
        public TimeSpan TimeSpan
        {
            // Milliseconds are not kept: 1.5 seconds set here reads back as 1 second.
            get { return new TimeSpan((int)uxDays.Value, (int)uxHours.Value, (int)uxMinutes.Value, (int)uxSeconds.Value); }
            set
            {
                // Negative spans become zero because the fields cannot go below zero, and setting
                // Value out of range throws.
                TimeSpan span = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                // Days are capped at the field maximum rather than throwing; 150000 days shows as
                // 99999 with the hours, minutes and seconds kept.
                uxDays.Value = Math.Min(uxDays.Maximum, span.Days);
                uxHours.Value = span.Hours;
                uxMinutes.Value = span.Minutes;
                uxSeconds.Value = span.Seconds;
            }
        }

        /// <summary>
        /// Shows the span without letting it be changed.
        /// </summary>
        public bool ReadOnly
        {
            // All four fields are set together, so the days field stands for all of them.
            get { return uxDays.ReadOnly; }
            set
            {
                foreach (NumericUpDown part in new NumericUpDown[] { uxDays, uxHours, uxMinutes, uxSeconds })
                {
                    part.ReadOnly = value;
                    // ReadOnly alone blocks only typing; an Increment of zero stops the arrows
                    // from changing the value.
                    part.Increment = value ? 0 : 1;
                }
                // With OK disabled, a read-only dialog can only be cancelled.
                uxOK.Enabled = !value;
            }
        }

        private static NumericUpDown AddField(FlowLayoutPanel panel, string label, int maximum)
        {
            Label caption = new Label();
            caption.Text = label;
            caption.AutoSize = true;
            caption.Margin = new Padding(3, 6, 0, 0);
            NumericUpDown field = new NumericUpDown();
            field.Maximum = maximum;
            field.Width = 50;
            panel.Controls.Add(caption);
            panel.Controls.Add(field);
            return field;
        }
    }
}
