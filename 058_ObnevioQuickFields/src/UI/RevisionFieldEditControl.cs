/*
 * Revision field editor that adds only a help-topic attribute to FieldEditControl2; its
 * constructor passes the field and its design straight to the base.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.UI;

[HelpTopic(Keyword = "Editing the Contents of Fields and Other Metadata")]
public class RevisionFieldEditControl : FieldEditControl2
{
    public RevisionFieldEditControl(FieldProperties field, BPFieldDesign fieldDesign)
        : base(field, fieldDesign)
    {
    }
}
