using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Tool window listing the errors met while processing and storing, newest last.
    /// The program creates it and hands it to <see cref="BPManager.ErrorLogView"/>.
    /// </summary>
    public class ErrorLogView : UserControl, IBackendItem
    {
        readonly ListBox list = new ListBox();

        public ErrorLogView()
        {
            list.Dock = DockStyle.Fill;
            list.IntegralHeight = false;
            Controls.Add(list);
            Title = "Error Log";
        }

        public string Title { get; set; }

        readonly ErrorEmailSettings emailSettings = new ErrorEmailSettings();

        /// <summary>
        /// Settings for sending the listed errors by email; its help keyword is the pane's help topic.
        /// </summary>
        public ErrorEmailSettings EmailSettings
        {
            get { return emailSettings; }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (!String.IsNullOrEmpty(emailSettings.HelpKeyword))
            {
                Obnevio.Project.DordaRio.ShowHelp(this, HelpNavigator.KeywordIndex, emailSettings.HelpKeyword);
                hevent.Handled = true;
            }
            base.OnHelpRequested(hevent);
        }

        public class ErrorEmailSettings
        {
            /// <summary>Gets or sets the help keyword shown for the error log.</summary>
            public string HelpKeyword { get; set; }
        }

        public string Description { get; set; }

        public Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string Key
        {
            get { return "ErrorLogView"; }
        }

        public event TitleChangedEventHandler TitleChanged { add { } remove { } }

        public event DescriptionChangedEventHandler DescriptionChanged { add { } remove { } }

        public int Count
        {
            get { return list.Items.Count; }
        }

        public void AddError(string message)
        {
            list.Items.Add(String.Format("{0:T}  {1}", DateTime.Now, message));
        }

        public void AddError(Exception error)
        {
            AddError(error.Message);
        }

        public void Clear()
        {
            list.Items.Clear();
        }
    }
}
