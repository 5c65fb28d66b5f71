/*
 * Describes the document access rights option: the constructor sets its title, instructions and
 * image, GetSummary turns the class's access-rights count into one summary line, and CreateControl
 * returns a new editing control.
 */
using Obnevio.QuickFields.ComponentModel;
using System;
using System.Linq;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
    internal class DocumentAccessRightsOption : DocumentClassOption
    {
        public DocumentAccessRightsOption()
        {
            this.DisplayName = Resources.DocumentAccessRightsTitle;
            this.Instructions = Resources.DocumentAccessRightsInstructions;
            this.SetImage(Resources.DocumentAccessRights);
        }

        public override string[] GetSummary(QF8DocumentClass docClass, out bool[] wrapText)
        {
            // Holds one flag, matching the single summary string returned on either path, so that
            // line may wrap.
            wrapText = new bool[] { true };
            int count = docClass.DocumentAccessRightsOptions.GetAccessRights().Count();
            // With no access rights, a fixed message replaces the count; a count of 3 instead goes
            // into the formatted resource string.
            if (count == 0)
            {
                return new string[] { Resources.DocClassSummary_NoDocumentAccessRights };
            }

            return new string[] { string.Format(Resources.DocClassSummary_DocumentAccessRights, count) };
        }

        public override IDocumentClassOptionControl CreateControl(QF8DocumentClass docClass)
        {
            return new AccessRightsOptionControl();
        }
    }
}
