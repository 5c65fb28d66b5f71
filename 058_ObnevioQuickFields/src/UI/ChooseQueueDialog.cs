/*
 * Asks what to do with a queue of QueueCount items. The caller sets QueueCount before showing the
 * dialog, Load writes it into the label, and OK maps the checked radio button to Action. If the
 * dialog is cancelled, Action keeps its default value.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
  public partial class ChooseQueueDialog : Form
  {
    private QueueAction queueAction;
    private int queueCount;

    public ChooseQueueDialog()
    {
      InitializeComponent();
    }

    public QueueAction Action
    {
      get { return queueAction; }
    }

    public int QueueCount
    {
      get { return queueCount; }
      set { queueCount = value; }
    }

    private void ChooseQueueDialog_Load(object sender, EventArgs e)
    {
      queueCountLabel.Text = string.Format(Resources.QueueActionLabel, QueueCount);
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      if (processOption.Checked)
      {
        queueAction = QueueAction.Process;
      }
      else if (discardOption.Checked)
      {
        queueAction = QueueAction.Remove;
      }
      else if (resumeOption.Checked)
      {
        queueAction = QueueAction.Resume;
      }
    }
  }
}
