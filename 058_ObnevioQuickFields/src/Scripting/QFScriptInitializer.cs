/*
 * Supplies the QF-specific parts of the script studio setup. QFScriptProject is the only project
 * type, and the commands, document manager and UI processor are QF implementations. It also adds
 * an entry to the text editor's context menu. QFScriptEditor creates it through CreateInitializer.
 */
using Obnevio.Project;
using Obnevio.UI;
using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields.Scripting
{
    public class QFScriptInitializer : ScriptStudioInitializer
    {
        #region Public Members

        public override void ArrangeDefaultLayout(AbstractUIForm form)
        {
            base.ArrangeDefaultLayout(form);
        }

        protected override Type[] ProjectTypes { get { return new Type[] { typeof(QFScriptProject) }; } }

        /// <summary>
        /// The form's RightToLeft setting is passed to the commands.
        /// </summary>
        protected override IScriptCommands CreateCommandsInternal(AbstractUIForm form)
        {
            // pass the inherited editing preferences
            return new QFScriptCommands(form.RightToLeft);
        }

        protected override IScriptDocumentManager CreateDocumentManagerInternal()
        {
            return new QFScriptDocumentManager();
        }

        protected override IScriptUIProcessor CreateUIProcessor(IScriptProcessor processor)
        {
            return new QFScriptUIProcessor(processor);
        }

        protected override LfMenu CreateTextEditorContextMenu(AbstractUIForm form)
        {
            LfMenu menu = base.CreateTextEditorContextMenu(form);

            // The command goes in at index 4, followed by an empty LfMenuItem at index 5, so the
            // base menu must already hold at least four items.
            menu.Items.Insert(4, "Edit.GenerateEntryPoint");
            menu.Items.Insert(5, new LfMenuItem());

            return menu;
        }

        #endregion
    }
}
