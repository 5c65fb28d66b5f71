using System.Collections.Generic;
using Obnevio.UI;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Displays tips to action user perform.
    /// </summary>
    public class BPTipManager
    {
        #region Properties

        /// <summary>
        /// Title of the popup message of the tips. 
        /// </summary>
        public string PopupTitle
        {
            // Text shown as the title of every tip pop-up created by ShowTip.
            get
            {
                return popupTitle;
            }
            set
            {
                popupTitle = value;
            }
        }

        /// <summary>
        /// Indicates whether to show the tips in Output pane.
        /// </summary>
        public bool ShowInOutputPane
        {
            get
            {
                return showOutput;
            }
            set
            {
                showOutput = value;
            }
        }
        #endregion

        #region Constructions
        /// <summary>
        /// Default Constructor
        /// </summary>
        public BPTipManager()
        {
        }
        #endregion

        #region Tip-related Methods

        /// <summary>
        /// Adds a tip.
        /// </summary>
        public virtual void AddTip(ITipRule tip)
        {
            // Tips are evaluated in the order they were added.
            tips.Add(tip);
        }

        /// <summary>
        /// Adds a collection of tips.
        /// </summary>
        public virtual void AddTips(IEnumerable<ITipRule> tips)
        {
            this.tips.AddRange(tips);
        }

        /// <summary>
        /// Shows the tip message.
        /// </summary>
        public virtual void ShowTip(string message)
        {
            // Each call opens a new pop-up over the main form; earlier pop-ups stay open.
            PopupForm popup = new PopupForm(BPManager.Instance.MainForm);
            popup.Title = PopupTitle;
            popup.FadeInterval = 400;

            // add the message to process result as a warning message
            if (ShowInOutputPane && BPManager.Instance.OutputMessageViewer != null)
                BPManager.Instance.OutputMessageViewer.AddMessage(new OutputMessage(message, OutputMessageType.Warning));

            // Show the popup.
            popup.ShowPopup(message);
            // The close handler is attached after the pop-up is shown; the form list keeps a
            // reference to each pop-up until it closes.
            popup.FormClosed += new FormClosedEventHandler(HandleFormClosed);
            displayedForms.Add(popup);
        }

        /// <summary>
        /// Loads tips from the tip configuration file.
        /// </summary>
        public virtual bool Load(string configFile)
        {
            // Always returns false here; derived classes supply loading.
            return false;
        }

        /// <summary>
        /// Show tips when a processed new item or a newly-added item is added.
        /// </summary>
        /// <remarks>
        /// This method is called by either NotifyItemProcessed or NotifyItemAdded.
        /// The derivecs can override this in case they want to customize the timing and condition when to evaluate tip.
        /// Also, this is recommended to override if derived classes wants to use their own tip classes other than ITipRule.
        /// </remarks>
        public virtual void ShowTips(ISessionItem parent, ISessionItem item, int index, bool moved)
        {
            // Each tip that matches shows its own pop-up, so one item can raise several tips.
            foreach (ITipRule tip in tips)
            {
                // check if the rule needs to be bypassed for move operation
                if (!moved || tip.CheckOnMove)
                {
                    // check the rule and show tip.
                    if (tip.CheckTip(parent, item, index))
                    {
                        ShowTip(tip.GetTipMessage());
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Drops the closed pop-up from the list so it is no longer referenced.
        /// </summary>
        private void HandleFormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                displayedForms.Remove(form);
            }
        }
        #endregion

        #region Private members
        private string popupTitle = Resources.BPTipTitle;
        private bool showOutput = true;
        private List<ITipRule> tips = new List<ITipRule>();
        private List<Form> displayedForms = new List<Form>();
        #endregion

    }
}
