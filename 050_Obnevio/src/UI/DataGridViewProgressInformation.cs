/*
 * Holds a status text and a progress percentage; ToString returns the status. Progress starts at
 * PROGRESS_BLANK until one of the SetProgress overloads stores a value.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Obnevio.UI
{
    public class DataGridViewProgressInformation
    {
        private const float PROGRESS_BLANK = -1f;
        private const int AMOUNT_TOTAL_DEFAULT = 100;

        public DataGridViewProgressInformation()
        {
            Progress = PROGRESS_BLANK;
            Status = null;
        }

        public string Status { get; set; }

        public float Progress { get; set; }

        public void SetProgress(int amount)
        {
            SetProgress(amount, AMOUNT_TOTAL_DEFAULT);
        }

        public void SetProgress(int amount, int total)
        {
            // A total of 0 stores the amount itself rather than dividing. Otherwise the amount
            // becomes a percentage: 25 of 200 gives 12.5, and SetProgress(40), which uses a total
            // of 100, gives 40.
            if (total == 0)
            {
                this.Progress = amount * 1.0f;
            }
            else
            {
                this.Progress = (amount * 1.0f / total) * 100.0f;
            }
        }

        public override string ToString()
        {
            return this.Status;
        }
    }
}
