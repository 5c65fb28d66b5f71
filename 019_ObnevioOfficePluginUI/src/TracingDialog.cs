/*
 * Lets the user switch tracing on and view the trace log path, with captions localized in
 * LoadLocalizedStrings. TraceEnabled reports the checkbox, while TraceLogPath reports the path
 * stored in EventLogger.LoggingOptions, not the text box. On OK with tracing on, the path is
 * resolved to a full path, and the dialog stays open whenever that changes the text or the path is
 * invalid, so the user confirms the resolved path with a second OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.UI
{
    public class TracingDialog : FormWithLocalizer
    {
        #region Fields

        /// <summary>
        /// Every LogLevel value as returned by Enum.GetValues, ordered by underlying value.
        /// </summary>
        readonly LogLevel[] levels = (LogLevel[])Enum.GetValues(typeof(LogLevel));

        private class TraceLevelItem
        {
            public LogLevel TraceLevel { get; set; }
            /// <summary>
            /// Renders the level by its enum display name from AttributeHelper rather than by the
            /// member name.
            /// </summary>
            public override string ToString()
            {
                return AttributeHelper.GetEnumDisplayName(TraceLevel);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox uxTracePathValue;
        private Label uxTracePathTitle;
        private System.Windows.Forms.CheckBox uxTracing;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private Metadata.UI.RtlPanel panel1;
        private Metadata.UI.RtlPanel panel2;

        #endregion

        #region Properties
        public bool TraceEnabled
        {
            get => uxTracing.Checked;
        }
        public string TraceLogPath
        {
            get => EventLogger.LoggingOptions.TraceLogPath;
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// The path box is enabled only while tracing is on; it is also read-only, so its text
        /// changes only through uxOK_Click.
        /// </summary>
        private void uxTracing_CheckedChanged(object sender, System.EventArgs e)
        {
            this.uxTracePathValue.Enabled = this.uxTracing.Checked;
        }

        /// <summary>
        /// uxOK's DialogResult of OK would close the dialog; setting None keeps it open. Example:
        /// logs\trace.txt resolves to a rooted path under the current directory, so the box is
        /// rewritten and the dialog stays; a second OK finds no difference (compared ignoring case)
        /// and closes. An empty box falls back to TraceLogPath. GetFullPath errors are shown and
        /// also keep the dialog open.
        /// </summary>
        private void uxOK_Click(object sender, EventArgs e)
        {
            if (this.uxTracing.Checked)
            {
                var path = string.IsNullOrEmpty(uxTracePathValue.Text) ? this.TraceLogPath : uxTracePathValue.Text;
                try
                {
                    var fullPath = System.IO.Path.GetFullPath(path);
                    if (string.Compare(path, fullPath, true) != 0)
                    {
                        uxTracePathValue.Text = fullPath;
                        this.DialogResult = System.Windows.Forms.DialogResult.None;
                    }
                }
                catch (Exception err)
                {
                    MessageBoxUtil.ShowError(err.Message, Resources.ERROR_CAPTAIN);
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                }
            }
        }

        #endregion

        #region Methods

        private void uxHelp_Click(object sender, EventArgs e)
        {
            HelpUrl.ShowHelp(111);
        }

        #endregion

        #region Localization Methods

        protected override void LoadLocalizedStrings()
        {
            this.uxOK.Text = Resources.RES12008;
            this.uxCancel.Text = Resources.RES12009;
            this.uxHelp.Text = Resources.RES12074;

            this.uxTracePathTitle.Text = Resources.TracePath;
            this.uxTracing.Text = Resources.EnableTracing;

            this.Text = Resources.Tracing_Captain;
            base.LoadLocalizedStrings();
        }

        #endregion

        #region Generated code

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TracingDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new Metadata.UI.RtlPanel();
            this.uxTracePathValue = new System.Windows.Forms.TextBox();
            this.uxTracePathTitle = new System.Windows.Forms.Label();
            this.uxTracing = new System.Windows.Forms.CheckBox();
            this.panel2 = new Metadata.UI.RtlPanel();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.uxTracePathValue);
            this.panel1.Controls.Add(this.uxTracePathTitle);
            this.panel1.Controls.Add(this.uxTracing);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // uxTracePathValue
            // 
            resources.ApplyResources(this.uxTracePathValue, "uxTracePathValue");
            this.uxTracePathValue.Name = "uxTracePathValue";
            this.uxTracePathValue.ReadOnly = true;
            // 
            // uxTracePathTitle
            // 
            resources.ApplyResources(this.uxTracePathTitle, "uxTracePathTitle");
            this.uxTracePathTitle.Name = "uxTracePathTitle";
            // 
            // uxTracing
            // 
            resources.ApplyResources(this.uxTracing, "uxTracing");
            this.uxTracing.Name = "uxTracing";
            this.uxTracing.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.uxHelp);
            this.panel2.Controls.Add(this.uxCancel);
            this.panel2.Controls.Add(this.uxOK);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // TracingDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TracingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
