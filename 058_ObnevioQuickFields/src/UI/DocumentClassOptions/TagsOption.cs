using System.Linq;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    /// <summary>The document class option for the tags assigned to stored documents.</summary>
    class TagsOption : DocumentClassOption
    {
        public TagsOption()
        {
            this.DisplayName = Resources.TagsTitle;
            this.Instructions = Resources.TagsInstructions;
            this.SetImage(Resources.Tags);
        }

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            wrapText = new bool[] { true };
            var tags = docClass.DocumentProperties.Tags;
            // No tag collection and an empty one read the same.
            if (tags == null || tags.Definitions.Count == 0)
                return new string[] { Resources.DocClassSummary_NoTags };
            // The tag names appear in definition order, separated by commas.
            return new string[] { string.Format(Resources.DocClassSummary_Tags, string.Join(", ", tags.Definitions.Select(t => t.Name))) };
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new TagsOptionControl();
        }
    }
}
