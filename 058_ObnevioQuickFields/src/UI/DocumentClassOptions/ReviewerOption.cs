/*
 * Describes the reviewer option of a document class: the constructor loads its title, instructions
 * and image from resources. GetSummary builds a single wrapped summary line from the class's
 * reviewer settings, and CreateControl returns a new ReviewerOptionControl as its editor.
 */
using System;
using System.Linq;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    class ReviewerOption : DocumentClassOption
    {
        public ReviewerOption()
        {
            this.DisplayName = Resources.ReviewerTitle;
            this.Instructions = Resources.ReviewerInstructions;
            this.SetImage(Resources.Reviewer);
        }

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            wrapText = new bool[] { true };

            // With zero reviewers the no-reviewers text is used whatever RequireAll says.
            // Otherwise the count is formatted in, so three reviewers with RequireAll give the
            // required-reviewers text with 3.
            int reviewerCount = docClass.ReviewerOptions.GetReviewers().Count();
            if (reviewerCount == 0)
                return new string[] { Resources.DocClassSummary_NoReviewers };
            else if (docClass.ReviewerOptions.RequireAll)
                return new string[] { string.Format(Resources.DocClassSummary_ReviewersRequired, reviewerCount) };
            else
                return new string[] { string.Format(Resources.DocClassSummary_ReviewersPossible, reviewerCount) };
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new ReviewerOptionControl();
        }
    }
}
