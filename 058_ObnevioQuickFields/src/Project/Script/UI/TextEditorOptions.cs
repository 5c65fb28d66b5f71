// Options page of the script editor framework's text editor (Obnevio.Project.Script.UI.Options);
// the script options dialog shows it beside the application's own script options.
using Obnevio.UI;

namespace Obnevio.Project.Script.UI.Options
{
    public class TextEditorOptions : OptionsPageBase
    {
        public TextEditorOptions()
        {
            Text = "Text Editor";
        }
    }
}
