/*
 * Edits a sample image's number with the base number box, which receives 1 and Int32.MaxValue.
 * Each saved number is adjusted so it does not collide with another sample in the same
 * SampleImages parent.
 */
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Sample image number edit control.
    /// </summary>
    public partial class SampleImageEditControl : Obnevio.UI.EditPanel.EditNumberBoxControl
    {
        public SampleImageEditControl()
            : base(1, Int32.MaxValue)
        {
        }

        /// <summary>
        /// Overrides this function to ensure that each sample image in a single scanner
        /// configuration has a unique number.
        /// </summary>
        protected override int OnSave(int value)
        {
            int val = value;

            SampleImage sample = this.Context.Instance as SampleImage;
            if (sample != null)
            {
                // Without a SampleImage context or a SampleImages parent, the entered value is
                // returned unchanged.
                SampleImages samples = ((ISessionItem)sample).Parent as SampleImages;
                if (samples != null)
                {
                    List<int> numbers = new List<int>();
                    for (int i = 0; i < samples.Count; i++)
                    {
                        SampleImage s = samples[i];
                        if (s != sample)
                        {
                            numbers.Add(s.SampleImageNumber);
                        }
                    }

                    // The search moves up when the entry is above the stored number, otherwise
                    // down. Example: others hold 3 and 4; stored 2 with entry 3 gives 5, and
                    // stored 6 with entry 4 gives 2.
                    int inc = ((int)this.Value < value) ? 1 : -1;
                    while (numbers.Contains(val) && val > 0)
                    {
                        val += inc;
                    }
                    // Counting down past 1 reaches 0, so the stored number is kept.
                    if (val == 0)
                    {
                        val = (int)this.Value;
                    }
                }
            }

            return val;
        }
    }
}
