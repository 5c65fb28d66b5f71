/*
 * Shows the repository location and authentication text of a connection profile plus up to three
 * buttons whose text, visibility, enabled state and click action come from an IDesigner service.
 * The profile is read from the edit context's instance or, failing that, from the current item's
 * document class, and is reloaded on load, refresh, value change and context change. The designer
 * is fetched lazily from Provider and cached until the context changes. While any button is shown
 * the view sits in BaseProject.ToolbarSystem's update items, and clicks are debounced and guarded
 * so an action cannot restart while it runs.
 */
using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.UI
{
    [HelpTopic(Keyword = "Connection Information")]
    public class DocumentClassProfileView : EditPanelControlBase, IAsyncUpdate
    {
        /// <summary>
        /// Identifies the buttons
        /// </summary>
        public enum ControlButton
        {
            Button1,
            Button2,
            Button3
        }

        /// <summary>
        /// This interface must be implemented by the designer that supplies the view's buttons.
        /// </summary>
        public interface IDesigner
        {
            /// <summary>
            /// Queried per button; UpdateButton enables a button only when the designer reports it
            /// both visible and enabled.
            /// </summary>
            string GetButtonText(ControlButton button);
            bool GetButtonEnabled(ControlButton button);
            bool GetButtonVisible(ControlButton button);
            void PerformClick(ControlButton button);
        }

        public DocumentClassProfileView()
        {
            InitializeComponent();
            // Tags map each button to its slot so the shared HandleButtonClicked and UpdateButton
            // know which slot to ask the designer about.
            uxButton1.Tag = ControlButton.Button1;
            uxButton2.Tag = ControlButton.Button2;
            uxButton3.Tag = ControlButton.Button3;
        }

        private DocumentClassProfileView.IDesigner currentDesigner;

        /// <summary>
        /// Gets the designer that supplies the buttons.
        /// </summary>
        protected virtual DocumentClassProfileView.IDesigner CurrentDesigner
        {
            get
            {
                // The lookup runs only while nothing is cached and a Provider exists, so a null
                // result is retried on the next access; OnContextChanged clears the cache so a new
                // context gets its own designer.
                if (currentDesigner == null && Provider != null)
                {
                    currentDesigner = (DocumentClassProfileView.IDesigner)(Provider.GetService(typeof(IDesigner)));
                }
                return currentDesigner;
            }
        }

        public override void EditProperty()
        {
            if (uxButton1.Visible)
                uxButton1.Select();
            base.EditProperty();
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            LoadValue();
        }


        public override void Load()
        {
            base.Load();
            LoadUI();
            LoadValue();
        }

        public void IdleUpdate()
        {
            // Marshals to the UI thread with a synchronous Invoke so buttons are only touched
            // there; without a designer all three are disabled.
            if (InvokeRequired)
            {
                Invoke(new VoidDelegate(IdleUpdate));
            }
            else
            {
                if (CurrentDesigner != null)
                {
                    UpdateButton(uxButton1, CurrentDesigner);
                    UpdateButton(uxButton2, CurrentDesigner);
                    UpdateButton(uxButton3, CurrentDesigner);
                }
                else
                {
                    uxButton1.Enabled = false;
                    uxButton2.Enabled = false;
                    uxButton3.Enabled = false;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadUI();
            base.OnLoad(e);
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            LoadValue();
        }

        // Clear any designers loaded
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Resetting bTesting lets UpdateButton refresh the buttons for the new context.
            currentDesigner = null;
            bTesting = false;
            LoadUI();
            LoadValue();
        }

        private void LoadValue()
        {
            ISupportConnections supportConnections = null;
            // The context instance is preferred and the current item's document class is the
            // fallback; with neither, or with no profile, both labels read NotConfigured.
            if (Context != null)
            {
                supportConnections = Context.Instance as ISupportConnections;
            }
            if (supportConnections == null)
            {
                supportConnections = BPManager.Instance.FindDocumentClass(BPManager.Instance.CurrentItem) as ISupportConnections;
            }

            ConnectionProfile profile = null;
            if (supportConnections != null)
            {
                profile = supportConnections.ConnectionProfile;
            }
            if (profile == null)
            {
                this.uxRepositoryLabel.Text = Resources.NotConfigured;
                this.uxAuthenticationLabel.Text = Resources.NotConfigured;

            }
            else
            {
                uxRepositoryLabel.Text = profile.LocationToString();
                uxAuthenticationLabel.Text = profile.AuthenticationDisplayText();
            }

        }

        private void LoadUI()
        {
            bool anyButtonVisible = false;

            // Removing the view from the update list first means repeated LoadUI calls add it at
            // most once, and it stays off the list when no button is shown.
            BaseProject.ToolbarSystem.RemoveUpdateItem(this);
            this.SuspendLayout();

            // Hide everything initially
            uxButton1.Visible = false;
            uxButton2.Visible = false;
            uxButton3.Visible = false;

            // Load the data from the designer, if available
            if (CurrentDesigner != null)
            {
                IDesigner designer = CurrentDesigner;
                // Visibility cascades: Button2 is considered only if Button1 is visible, and
                // Button3 only if Button2 is, so a designer reporting only Button2 visible shows
                // no buttons.
                if (designer != null && designer.GetButtonVisible(ControlButton.Button1))
                {
                    this.uxButton1.Visible = true;
                    UpdateButton(uxButton1, designer);
                    anyButtonVisible = true;

                    if (designer.GetButtonVisible(ControlButton.Button2))
                    {
                        this.uxButton2.Visible = true;
                        UpdateButton(uxButton2, designer);

                        if (designer.GetButtonVisible(ControlButton.Button3))
                        {
                            this.uxButton3.Visible = true;
                            UpdateButton(uxButton3, designer);
                        }
                    }
                }
            }

            if (anyButtonVisible)
            {
                // The view's height is cut to end at the buttons or, with none shown, at the
                // authentication label.
                this.Height = uxButton1.Bottom;
                BaseProject.ToolbarSystem.AddUpdateItem(this);
            }
            else
            {
                this.Height = uxAuthenticationLabel.Bottom;
            }
            this.ResumeLayout();
        }

        private void UpdateButton(Button button, IDesigner designer)
        {
            // Skipped while a click runs so an update cannot re-enable buttons that
            // HandleButtonClicked disabled.
            if (!bTesting)
            {
                ControlButton controlButton = (ControlButton)button.Tag;
                button.Enabled = designer.GetButtonVisible(controlButton) && designer.GetButtonEnabled(controlButton);
                button.Text = designer.GetButtonText(controlButton);
            }
        }

        private DateTime lastClicked = DateTime.MinValue;
        private TimeSpan timeout = TimeSpan.FromSeconds(0.5);
        private bool bTesting;
        private void HandleButtonClicked(object sender, EventArgs e)
        {
            if (CurrentDesigner != null && !bTesting)
            {
                // A click counts only when more than timeout has passed since the last accepted
                // one, normally half a second; a second click 0.3 s after the first is ignored.
                if ((DateTime.Now - lastClicked) > timeout)
                {
                    lastClicked = DateTime.Now;

                    bTesting = true;
                    uxButton1.Enabled = false;
                    uxButton2.Enabled = false;
                    uxButton3.Enabled = false;
                    try
                    {
                        // During the action the window widens to 5 seconds and lastClicked is
                        // stamped again after it returns, so clicks queued meanwhile and handled
                        // by DoEvents are rejected by bTesting and the timeout; then the window
                        // returns to 0.5 s.
                        timeout = TimeSpan.FromSeconds(5);
                        CurrentDesigner.PerformClick((ControlButton)((Control)sender).Tag);
                        lastClicked = DateTime.Now;
                        Application.DoEvents();
                        timeout = TimeSpan.FromSeconds(0.5);
                    }
                    catch (Exception exc)
                    {
                        // Designer failures are reported through BaseProject.ShowErrorMessage and
                        // not rethrown.
                        BaseProject.ShowErrorMessage(exc, true);
                    }
                    finally
                    {
                        // All three buttons are re-enabled whatever the designer reports, until
                        // UpdateButton next applies its state.
                        uxButton1.Enabled = true;
                        uxButton2.Enabled = true;
                        uxButton3.Enabled = true;
                        bTesting = false;
                    }
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentClassProfileView));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uxRepositoryLabel = new System.Windows.Forms.Label();
            this.uxAuthenticationLabel = new System.Windows.Forms.Label();
            this.uxButton1 = new System.Windows.Forms.Button();
            this.uxButton2 = new System.Windows.Forms.Button();
            this.uxButton3 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxRepositoryLabel
            // 
            resources.ApplyResources(this.uxRepositoryLabel, "uxRepositoryLabel");
            this.uxRepositoryLabel.AutoEllipsis = true;
            this.uxRepositoryLabel.Name = "uxRepositoryLabel";
            // 
            // uxAuthenticationLabel
            // 
            resources.ApplyResources(this.uxAuthenticationLabel, "uxAuthenticationLabel");
            this.uxAuthenticationLabel.AutoEllipsis = true;
            this.uxAuthenticationLabel.Name = "uxAuthenticationLabel";
            // 
            // uxButton1
            // 
            resources.ApplyResources(this.uxButton1, "uxButton1");
            this.uxButton1.Name = "uxButton1";
            this.uxButton1.UseVisualStyleBackColor = true;
            this.uxButton1.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // uxButton2
            // 
            resources.ApplyResources(this.uxButton2, "uxButton2");
            this.uxButton2.Name = "uxButton2";
            this.uxButton2.UseVisualStyleBackColor = true;
            this.uxButton2.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // uxButton3
            // 
            resources.ApplyResources(this.uxButton3, "uxButton3");
            this.uxButton3.Name = "uxButton3";
            this.uxButton3.UseVisualStyleBackColor = true;
            this.uxButton3.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // DocumentClassProfileView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxButton3);
            this.Controls.Add(this.uxButton2);
            this.Controls.Add(this.uxButton1);
            this.Controls.Add(this.uxAuthenticationLabel);
            this.Controls.Add(this.uxRepositoryLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "DocumentClassProfileView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Label label2;
        private Label label3;
        private Label uxRepositoryLabel;
        private Label uxAuthenticationLabel;
        private Button uxButton1;
        private Button uxButton2;
        private Button uxButton3;
    }
}
