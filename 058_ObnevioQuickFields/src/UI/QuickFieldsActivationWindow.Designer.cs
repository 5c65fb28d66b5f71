using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI;

public partial class QuickFieldsActivation : System.Windows.Forms.Form
{
    private System.Windows.Forms.Button uxActivate;

    private System.Windows.Forms.Label label1;

    private System.Windows.Forms.RadioButton uxLicenseFileChoice;

    private System.Windows.Forms.TextBox uxLicenseFile;

    private System.Windows.Forms.Button uxLicenseBrowse;

    private System.Windows.Forms.RadioButton uxKeyChoice;

    private System.Windows.Forms.TextBox uxKey1;

    private System.Windows.Forms.ProgressBar uxActivationProgress;

    private System.Windows.Forms.TextBox uxKey2;

    private System.Windows.Forms.Label label2;

    private System.Windows.Forms.TextBox uxKey3;

    private System.Windows.Forms.Label label3;

    private System.Windows.Forms.TextBox uxKey4;

    private System.Windows.Forms.TextBox uxKey5;

    private System.Windows.Forms.Label label4;

    private System.Windows.Forms.Label label5;

    private System.Windows.Forms.Label label6;

    private System.Windows.Forms.Button uxCancel;

    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(QuickFieldsActivation));
        this.uxActivate = new System.Windows.Forms.Button();
        this.label1 = new System.Windows.Forms.Label();
        this.uxLicenseFileChoice = new System.Windows.Forms.RadioButton();
        this.uxLicenseFile = new System.Windows.Forms.TextBox();
        this.uxLicenseBrowse = new System.Windows.Forms.Button();
        this.uxKeyChoice = new System.Windows.Forms.RadioButton();
        this.uxKey1 = new System.Windows.Forms.TextBox();
        this.uxActivationProgress = new System.Windows.Forms.ProgressBar();
        this.uxKey2 = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.uxKey3 = new System.Windows.Forms.TextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.uxKey4 = new System.Windows.Forms.TextBox();
        this.uxKey5 = new System.Windows.Forms.TextBox();
        this.label4 = new System.Windows.Forms.Label();
        this.label5 = new System.Windows.Forms.Label();
        this.label6 = new System.Windows.Forms.Label();
        this.uxCancel = new System.Windows.Forms.Button();
        base.SuspendLayout();
        componentResourceManager.ApplyResources(this.uxActivate, "uxActivate");
        this.uxActivate.Name = "uxActivate";
        this.uxActivate.UseVisualStyleBackColor = true;
        this.uxActivate.Click += new System.EventHandler(HandleActivateClicked);
        componentResourceManager.ApplyResources(this.label1, "label1");
        this.label1.Name = "label1";
        componentResourceManager.ApplyResources(this.uxLicenseFileChoice, "uxLicenseFileChoice");
        this.uxLicenseFileChoice.Checked = true;
        this.uxLicenseFileChoice.Name = "uxLicenseFileChoice";
        this.uxLicenseFileChoice.TabStop = true;
        this.uxLicenseFileChoice.UseVisualStyleBackColor = true;
        this.uxLicenseFileChoice.CheckedChanged += new System.EventHandler(HandleLicenseFileCheckChanged);
        componentResourceManager.ApplyResources(this.uxLicenseFile, "uxLicenseFile");
        this.uxLicenseFile.Name = "uxLicenseFile";
        this.uxLicenseFile.TextChanged += new System.EventHandler(HandleLicenseFileTextChanged);
        componentResourceManager.ApplyResources(this.uxLicenseBrowse, "uxLicenseBrowse");
        this.uxLicenseBrowse.Name = "uxLicenseBrowse";
        this.uxLicenseBrowse.UseVisualStyleBackColor = true;
        this.uxLicenseBrowse.Click += new System.EventHandler(HandleBrowseForLicenseClicked);
        componentResourceManager.ApplyResources(this.uxKeyChoice, "uxKeyChoice");
        this.uxKeyChoice.Name = "uxKeyChoice";
        this.uxKeyChoice.TabStop = true;
        this.uxKeyChoice.UseVisualStyleBackColor = true;
        this.uxKeyChoice.CheckedChanged += new System.EventHandler(HandleKeyChoiceCheckChanged);
        componentResourceManager.ApplyResources(this.uxKey1, "uxKey1");
        this.uxKey1.Name = "uxKey1";
        this.uxKey1.TextChanged += new System.EventHandler(HandleKeyTextChanged);
        componentResourceManager.ApplyResources(this.uxActivationProgress, "uxActivationProgress");
        this.uxActivationProgress.Name = "uxActivationProgress";
        this.uxActivationProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        componentResourceManager.ApplyResources(this.uxKey2, "uxKey2");
        this.uxKey2.Name = "uxKey2";
        this.uxKey2.TextChanged += new System.EventHandler(HandleKeyTextChanged);
        componentResourceManager.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        componentResourceManager.ApplyResources(this.uxKey3, "uxKey3");
        this.uxKey3.Name = "uxKey3";
        this.uxKey3.TextChanged += new System.EventHandler(HandleKeyTextChanged);
        componentResourceManager.ApplyResources(this.label3, "label3");
        this.label3.Name = "label3";
        componentResourceManager.ApplyResources(this.uxKey4, "uxKey4");
        this.uxKey4.Name = "uxKey4";
        this.uxKey4.TextChanged += new System.EventHandler(HandleKeyTextChanged);
        componentResourceManager.ApplyResources(this.uxKey5, "uxKey5");
        this.uxKey5.Name = "uxKey5";
        this.uxKey5.TextChanged += new System.EventHandler(HandleKeyTextChanged);
        componentResourceManager.ApplyResources(this.label4, "label4");
        this.label4.Name = "label4";
        componentResourceManager.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        componentResourceManager.ApplyResources(this.label6, "label6");
        this.label6.Name = "label6";
        componentResourceManager.ApplyResources(this.uxCancel, "uxCancel");
        this.uxCancel.Name = "uxCancel";
        this.uxCancel.UseVisualStyleBackColor = true;
        this.uxCancel.Click += new System.EventHandler(uxCancel_Click);
        componentResourceManager.ApplyResources(this, "$this");
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(this.uxCancel);
        base.Controls.Add(this.label6);
        base.Controls.Add(this.label5);
        base.Controls.Add(this.label4);
        base.Controls.Add(this.uxKey5);
        base.Controls.Add(this.uxKey4);
        base.Controls.Add(this.label3);
        base.Controls.Add(this.uxKey3);
        base.Controls.Add(this.label2);
        base.Controls.Add(this.uxKey2);
        base.Controls.Add(this.uxActivationProgress);
        base.Controls.Add(this.uxKey1);
        base.Controls.Add(this.uxKeyChoice);
        base.Controls.Add(this.uxLicenseBrowse);
        base.Controls.Add(this.uxLicenseFile);
        base.Controls.Add(this.uxLicenseFileChoice);
        base.Controls.Add(this.label1);
        base.Controls.Add(this.uxActivate);
        base.DoubleBuffered = true;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "QuickFieldsActivation";
        base.ShowIcon = false;
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
