/*
 * Reuses the page range editor to choose lines instead of pages, with line captions, negative
 * values turned on, and a height that follows its width.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.UI
{
    public class LineRangeControl : PageRangeEditControl
    {
        public LineRangeControl()
        {
            AllPagesText = Resources.Substitution_EditControl_AllLines;
            PagesText = Resources.Substitution_EditControl_Lines;
            PagesDescription = Resources.Substitution_EditControl_LinesDescription;
            WidthChanged += LineRangeControl_WidthChanged;
            PageRangeObject.set_Properties("SUPPORTSNEGATIVES", true);
        }

        /// <summary>
        /// Each width change recomputes the height through GetHeight with the new width.
        /// </summary>
        private void LineRangeControl_WidthChanged(object sender, Obnevio.ChangedEventArgs<int> e)
        {
            this.Height = this.GetHeight(base.Width);
        }
    }
}
