/*
 * Fills a drop-down with the names of the session's token collector processes and writes the
 * selected name back as the edited string value. Image processes from every document class are
 * always listed. Post-processes are added only when the item being edited sits under
 * post-processes. A saving flag stops the control from reloading in response to its own writes.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public partial class TokenRetrieverTokenEditControl : EditPanelControlBase
    {
        /// <summary>
        /// True only while Save is assigning Value. OnValueChanged checks it to skip the reload.
        /// </summary>
        private bool saving = false;

        public TokenRetrieverTokenEditControl()
        {
            InitializeComponent();
            // Loading here needs a current session and current item to be available when the
            // control is built.
            Load();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            uxToken.Enabled = !ReadOnly;
        }

        public override System.Type ExpectedValueType
        {
            get { return typeof(string); }
        }

        public override void EditProperty()
        {}

        public override void Load()
        {
            uxToken.Items.Clear();
            // Collectors are taken from both lists only for a post-process. Names repeated across
            // document classes appear once per occurrence.
            bool isPostProcess = (BPManager.Instance.CurrentItem.Parent is PostProcesses);
            foreach (DocumentClass documentClass in BPManager.Instance.CurrentSession.ClassManager)
            {
                foreach (ISessionItem item in documentClass.ImageProcesses)
                {
                    if (item is TokenCollectorProcessProxy)
                        uxToken.Items.Add(((ProcessProxy)item).Name);
                }
                if (isPostProcess)
                {
                    foreach (ISessionItem item in documentClass.PostProcesses)
                    {
                        if (item is TokenCollectorProcessProxy)
                            uxToken.Items.Add(((ProcessProxy)item).Name);
                    }
                }
            }
            // IndexOf gives -1 for a name that no collector has, so an unknown or missing name
            // leaves nothing selected.
            string tokenName = (string) Value;
            if (tokenName == null)
                uxToken.SelectedIndex = -1;
            else
                uxToken.SelectedIndex = uxToken.Items.IndexOf(tokenName);
        }

        public override void Save()
        {
            saving = true;
            // SelectedItem is null when nothing is selected, so the stored value becomes null.
            Value = (string) uxToken.SelectedItem;
            saving = false;
        }

        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Without this check, a change made by Save would call Load, whose selection change
            // calls Save again.
            if (saving)
                return;
            Load();
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            Load();
        }

        private void uxToken_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Save();
        }
    }
}
