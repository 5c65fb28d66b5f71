/*
 * Lets the user pick one session from a list. The list is filtered live by a search box and can be
 * reloaded after the server is changed. Each list row keeps its Session object in Tag, which
 * SelectedSession reads back. The search box and server link are disabled while the loading label
 * is visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
   public partial class DownloadSessionDialog : QFSOSessionPickerBase
   {
      #region Constructor

      public DownloadSessionDialog()
      {
         InitializeComponent();
      }

      #endregion

      #region Public Properties

      public Obnevio.QuickFields.Connection.Models.Rest.Session SelectedSession
      {
         get
         {
            // MultiSelect is off, so there is at most one selected row. The result is null when
            // nothing is selected or when the row's Tag is not a Session.
            return (uxSessions.SelectedItems.Count == 0) ? null : uxSessions.SelectedItems[0].Tag as Obnevio.QuickFields.Connection.Models.Rest.Session;
         }
      }

      #endregion

      #region Event Handlers

      private void HandleSearchTextChanged(object sender, EventArgs e)
      {
         // The list is rebuilt from scratch on every search change. Empty text shows every
         // session; otherwise a name matches if it contains the text, ignoring case, so "inv"
         // matches "Invoices".
         uxSessions.Items.Clear();
         foreach (Obnevio.QuickFields.Connection.Models.Rest.Session session in sessions)
         {
            var isTextValid = string.IsNullOrEmpty(uxSearchSessions.Text);
            if (isTextValid || (session.Name.IndexOf(uxSearchSessions.Text, StringComparison.OrdinalIgnoreCase) >= 0))
            {
               // The columns are name, modifier and modification date. Tag links the row back to
               // its session for SelectedSession.
               uxSessions.Items.Add(new ListViewItem(new string[] { session.Name, session.Modifier, session.ModificationDate.ToString() })).Tag = session;
            }
         }
      }

      private void HandleLoadingStatusChanged(object sender, EventArgs e)
      {
         // The loading label's visibility is the loading signal; search and changing the server
         // are blocked while it shows.
         uxSearchSessions.Enabled = !uxLoadLabel.Visible;
         uxChangeServer.Enabled = !uxLoadLabel.Visible;
      }

      private void uxChangeServer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         // The sessions are reloaded only when the server dialog is closed with OK; the dialog is
         // disposed either way.
         using (SetQuickFieldsServerDialog dialog = new SetQuickFieldsServerDialog())
         {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
               RefreshSessions();
            }
         }
      }

      #endregion
   }
}

namespace Obnevio.QuickFields.UI
{
   partial class DownloadSessionDialog
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadSessionDialog));
            this.uxSearchSessions = new Obnevio.UI.SearchTextBox();
            this.uxChangeServer = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            // 
            // uxSessions
            // 
            resources.ApplyResources(this.uxSessions, "uxSessions");
            this.uxSessions.MultiSelect = false;
            // 
            // uxLoadLabel
            // 
            resources.ApplyResources(this.uxLoadLabel, "uxLoadLabel");
            this.uxLoadLabel.VisibleChanged += new System.EventHandler(this.HandleLoadingStatusChanged);
            // 
            // uxSearchSessions
            // 
            resources.ApplyResources(this.uxSearchSessions, "uxSearchSessions");
            this.uxSearchSessions.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.uxSearchSessions.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.uxSearchSessions.BackColor = System.Drawing.SystemColors.Window;
            this.uxSearchSessions.InstructionsColor = System.Drawing.Color.DarkGray;
            this.uxSearchSessions.InstructionsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            this.uxSearchSessions.Name = "uxSearchSessions";
            this.uxSearchSessions.OnlySearchWhenCompleted = false;
            this.uxSearchSessions.RightToLeftLayout = false;
            this.uxSearchSessions.SearchTextChanged += new System.EventHandler(this.HandleSearchTextChanged);
            // 
            // uxChangeServer
            // 
            resources.ApplyResources(this.uxChangeServer, "uxChangeServer");
            this.uxChangeServer.Name = "uxChangeServer";
            this.uxChangeServer.TabStop = true;
            this.uxChangeServer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxChangeServer_LinkClicked);
            // 
            // DownloadSessionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxChangeServer);
            this.Controls.Add(this.uxSearchSessions);
            this.Name = "DownloadSessionDialog";
            this.Controls.SetChildIndex(this.uxOK, 0);
            this.Controls.SetChildIndex(this.uxCancel, 0);
            this.Controls.SetChildIndex(this.uxSessions, 0);
            this.Controls.SetChildIndex(this.uxLoadLabel, 0);
            this.Controls.SetChildIndex(this.uxSearchSessions, 0);
            this.Controls.SetChildIndex(this.uxChangeServer, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

         }

      #endregion

      private Obnevio.UI.SearchTextBox uxSearchSessions;
      private System.Windows.Forms.LinkLabel uxChangeServer;
   }
}
