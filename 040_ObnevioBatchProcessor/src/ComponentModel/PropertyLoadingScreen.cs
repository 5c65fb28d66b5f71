/*
 * A minimal session item whose only browsable property, Key, carries an edit-control attribute
 * naming a loading edit control. Its header style is None. It reports itself as a ClassManager
 * item with no parent and a null name, and ignores any parent assigned to it.
 */
using System.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel
{
    [Obnevio.ComponentModel.EditPanelHeader(Obnevio.ComponentModel.EditPanelHeaderStyle.None, false)]
    public class PropertyLoadingScreen : ISessionItem
    {
        private int progress;
        /// <summary>
        /// Starts as "loadingScreen" and may be replaced through Key.
        /// </summary>
        private string key = "loadingScreen";

        [Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.LoadingEditControl, Obnevio.BatchProcessor.UI", ShowInstructions = false, UseDefaultEditControl = false)]
        [Obnevio.ComponentModel.EditPanelDisplayOptions(SelectionStyle = Obnevio.ComponentModel.SelectionStyle.Selected, TitleBarHeight = 0, Border = 0)]
        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        [Browsable(false)]
        public SessionItemType ItemType
        {
            get { return SessionItemType.ClassManager; }
        }

        [Browsable(false)]
        public ISessionItem Parent
        {
            get { return null; }
            set { }
        }

        string ISessionItem.Name
        {
            get { return null; }
        }
    }
}
