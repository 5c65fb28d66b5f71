/*
 * Supplies the design-time look and file details for QuickFields scripts: a 16-pixel icon, plus an
 * extension and file filter name chosen from the script language currently set in the QuickFields
 * script manager.
 */
namespace Obnevio.QuickFields.Scripting
{
    using System.Drawing;

    using Obnevio.Project.Script.ComponentModel.Design;

    /// <summary>
    /// Represents the user interface design-time logic and behavior associated with the QFScript class.
    /// </summary>
    [SRBitmap("QFScript")]
    public class QFScriptDesigner : ScriptDocumentDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QFScriptDesigner"/> class.
        /// </summary>
        public QFScriptDesigner()
        {
            this.ImageKey = "Script";

            // The icon is read at 16 by 16 pixels and copied to a bitmap, so the icon itself can
            // be disposed at once.
            using (Icon icon = new Icon(Resources.QFScript, new Size(16, 16)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        /// <inheritdoc/>
        public override string Extension
        {
            get
            {
                // Read on every access, so a language change switches between .cs and .vb without
                // a new designer; the filter name below follows the same rule.
                if (QFManager.Instance.ScriptManager.Language == Obnevio.ComponentModel.ScriptLanguage.CSharp)
                {
                    return ".cs";
                }
                else
                {
                    return ".vb";
                }
            }
        }

        /// <inheritdoc/>
        public override string ExtensionFilterName
        {
            get
            {
                if (QFManager.Instance.ScriptManager.Language == Obnevio.ComponentModel.ScriptLanguage.CSharp)
                {
                    return Resources.ScriptFilterName_CSharp;
                }
                else
                {
                    return Resources.ScriptFilterName_VB;
                }
            }
        }

        /// <inheritdoc/>
        public override string ItemTypeDisplayName
        {
            get
            {
                return Resources.ScriptTemplateName;
            }
        }
    }
}
