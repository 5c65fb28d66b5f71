namespace Obnevio.QuickFields.Processes.Proxies
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Obnevio.BatchProcessor.UI;
	using Obnevio.UI;
	using static Obnevio.UI.ControlWithTokens;

	public partial class CustomTextStampDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private EvsaTroLabel uxChangeFont2;
		private EvsaTroLabel uxChangeFont;
		private RtlGroupBox uxTextBox;
		private RtlGroupBox uxFormattingBox;
		private NumericUpDown uxVerticalPadding;
		private Label label4;
		private NumericUpDown uxHorizontalPadding;
		private Label label3;
		private NumericUpDown uxBorderWidth;
		private Label label1;
		private BPControlWithTokens uxTokenContainer;
		private TokenTextBox uxStampText;
		private Button uxOk;
		private Button uxCancel;
		private RtlGroupBox groupBox3;
		private ComboBox uxRotation;
		private RtlGroupBox groupBox1;
		private ColorCombo uxColor;
		private RtlGroupBox groupBox2;
		private Button uxHelp;
		private Panel panel1;
		private Obnevio.BatchProcessor.UI.ImageControl uxImageViewer;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			Obnevio.Project.DordaRio.UnregisterControl(this);
			Application.Idle -= new EventHandler(this.Application_Idle);
			if (this.annotationFacade != null)
			{
				this.annotationFacade.RemoveAllAnnotations();
			}
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
				base.Dispose(disposing);
			}
			catch
			{
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomTextStampDialog));
			this.uxCancel = new System.Windows.Forms.Button();
			this.uxOk = new System.Windows.Forms.Button();
			this.uxHelp = new System.Windows.Forms.Button();
			this.uxStampText = new Obnevio.UI.TokenTextBox();
			this.uxTokenContainer = new Obnevio.BatchProcessor.UI.BPControlWithTokens();
			this.uxChangeFont2 = new Obnevio.UI.EvsaTroLabel();
			this.uxChangeFont = new Obnevio.UI.EvsaTroLabel();
			this.uxTextBox = new Obnevio.UI.RtlGroupBox();
			this.uxFormattingBox = new Obnevio.UI.RtlGroupBox();
			this.uxVerticalPadding = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.uxHorizontalPadding = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.uxBorderWidth = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox3 = new Obnevio.UI.RtlGroupBox();
			this.uxRotation = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new Obnevio.UI.RtlGroupBox();
			this.uxColor = new Obnevio.UI.ColorCombo();
			this.groupBox2 = new Obnevio.UI.RtlGroupBox();
			this.uxImageViewer = new Obnevio.BatchProcessor.UI.ImageControl();
			this.panel1 = new Panel();
			this.uxTokenContainer.SuspendLayout();
			this.uxTextBox.SuspendLayout();
			this.uxFormattingBox.SuspendLayout();
			((ISupportInitialize)(this.uxVerticalPadding)).BeginInit();
			((ISupportInitialize)(this.uxHorizontalPadding)).BeginInit();
			((ISupportInitialize)(this.uxBorderWidth)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
		// 
		// uxCancel
		// 
		resources.ApplyResources(this.uxCancel, "uxCancel");
			this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.uxCancel.Name = "uxCancel";
			this.uxCancel.UseVisualStyleBackColor = true;
		// 
		// uxOk
		// 
		resources.ApplyResources(this.uxOk, "uxOk");
			this.uxOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.uxOk.Name = "uxOk";
			this.uxOk.UseVisualStyleBackColor = true;
		// 
		// uxHelp
		// 
		resources.ApplyResources(this.uxHelp, "uxHelp");
			this.uxHelp.Name = "uxHelp";
			this.uxHelp.UseVisualStyleBackColor = true;
			this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
		// 
		// uxStampText
		// 
		this.uxStampText.AcceptsReturn = true;
			this.uxStampText.AllowDrop = true;
		resources.ApplyResources(this.uxStampText, "uxStampText");
		this.uxStampText.CaptionText = null;
			this.uxStampText.Name = "uxStampText";
			this.uxStampText.SupportsTokenEditor = true;
			this.uxStampText.UseInternalContextMenu = true;
			this.uxStampText.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
			this.uxStampText.TextChanged += new System.EventHandler(this.HandleChangeText);
		// 
		// uxTokenContainer
		// 
		resources.ApplyResources(this.uxTokenContainer, "uxTokenContainer");
			this.uxTokenContainer.AutoSizeHeight = true;
			this.uxTokenContainer.BackColor = System.Drawing.Color.Transparent;
			this.uxTokenContainer.Controls.Add(this.uxStampText);
			this.uxTokenContainer.InputControl = this.uxStampText;
			this.uxTokenContainer.Name = "uxTokenContainer";
			this.uxTokenContainer.RightToLeftLayout = false;
			this.uxTokenContainer.ShowTokenDialogItem = true;
		// 
		// uxChangeFont2
		// 
		resources.ApplyResources(this.uxChangeFont2, "uxChangeFont2");
			this.uxChangeFont2.AutoEllipsis = true;
			this.uxChangeFont2.LookStupidLikeStandardLinkLabel = true;
			this.uxChangeFont2.Name = "uxChangeFont2";
			this.uxChangeFont2.SpaceClicksLink = true;
			this.uxChangeFont2.TabStop = true;
			this.uxChangeFont2.UseSystemPainting = true;
			this.uxChangeFont2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSelectFont);
		// 
		// uxChangeFont
		// 
		resources.ApplyResources(this.uxChangeFont, "uxChangeFont");
			this.uxChangeFont.AutoEllipsis = true;
			this.uxChangeFont.LookStupidLikeStandardLinkLabel = true;
			this.uxChangeFont.Name = "uxChangeFont";
			this.uxChangeFont.SpaceClicksLink = true;
			this.uxChangeFont.TabStop = true;
			this.uxChangeFont.UseSystemPainting = true;
			this.uxChangeFont.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleSelectFont);
		// 
		// uxTextBox
		// 
		this.uxTextBox.Controls.Add(this.uxTokenContainer);
		resources.ApplyResources(this.uxTextBox, "uxTextBox");
			this.uxTextBox.Name = "uxTextBox";
			this.uxTextBox.RightToLeftLayout = false;
			this.uxTextBox.TabStop = false;
		// 
		// uxFormattingBox
		// 
		this.uxFormattingBox.Controls.Add(this.uxVerticalPadding);
			this.uxFormattingBox.Controls.Add(this.label4);
			this.uxFormattingBox.Controls.Add(this.uxHorizontalPadding);
			this.uxFormattingBox.Controls.Add(this.label3);
			this.uxFormattingBox.Controls.Add(this.uxBorderWidth);
			this.uxFormattingBox.Controls.Add(this.label1);
		resources.ApplyResources(this.uxFormattingBox, "uxFormattingBox");
			this.uxFormattingBox.Name = "uxFormattingBox";
			this.uxFormattingBox.RightToLeftLayout = false;
			this.uxFormattingBox.TabStop = false;
		// 
		// uxVerticalPadding
		// 
		resources.ApplyResources(this.uxVerticalPadding, "uxVerticalPadding");
			this.uxVerticalPadding.Maximum = new decimal(new int[] {
																																								999,
																																								0,
																																								0,
																																								0});
			this.uxVerticalPadding.Name = "uxVerticalPadding";
			this.uxVerticalPadding.ValueChanged += new System.EventHandler(this.HandleChangeFormatting);
		// 
		// label4
		// 
		resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
		// 
		// uxHorizontalPadding
		// 
		resources.ApplyResources(this.uxHorizontalPadding, "uxHorizontalPadding");
			this.uxHorizontalPadding.Maximum = new decimal(new int[] {
																																									999,
																																									0,
																																									0,
																																									0});
			this.uxHorizontalPadding.Name = "uxHorizontalPadding";
			this.uxHorizontalPadding.ValueChanged += new System.EventHandler(this.HandleChangeFormatting);
		// 
		// label3
		// 
		resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
		// 
		// uxBorderWidth
		// 
		resources.ApplyResources(this.uxBorderWidth, "uxBorderWidth");
			this.uxBorderWidth.Maximum = new decimal(new int[] {
																																							999,
																																							0,
																																							0,
																																							0});
			this.uxBorderWidth.Name = "uxBorderWidth";
			this.uxBorderWidth.ValueChanged += new System.EventHandler(this.HandleChangeFormatting);
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
		// 
		// groupBox3
		// 
		this.groupBox3.Controls.Add(this.uxRotation);
		resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.RightToLeftLayout = false;
			this.groupBox3.TabStop = false;
		// 
		// uxRotation
		// 
		this.uxRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxRotation.FormattingEnabled = true;
		resources.ApplyResources(this.uxRotation, "uxRotation");
			this.uxRotation.Name = "uxRotation";
			this.uxRotation.SelectedIndexChanged += new System.EventHandler(this.HandleChangeFormatting);
			this.uxRotation.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.uxRotation_Format);
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.uxColor);
		resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeftLayout = false;
			this.groupBox1.TabStop = false;
		// 
		// uxColor
		// 
		this.uxColor.AllowChooseAnyColor = false;
			this.uxColor.AllowChooseTransparent = false;
		resources.ApplyResources(this.uxColor, "uxColor");
			this.uxColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.uxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.uxColor.Name = "uxColor";
		this.uxColor.TransparentItemLabel = null;
			this.uxColor.SelectedIndexChanged += new System.EventHandler(this.HandleChangeColor);
		// 
		// groupBox2
		// 
		this.groupBox2.Controls.Add(this.uxChangeFont);
			this.groupBox2.Controls.Add(this.uxChangeFont2);
		resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.RightToLeftLayout = false;
			this.groupBox2.TabStop = false;
		// 
		// uxImageViewer
		// 
		resources.ApplyResources(this.uxImageViewer, "uxImageViewer");
			this.uxImageViewer.CurrentTool = Obnevio.UI.ImageControlTools.Pan;
			this.uxImageViewer.Name = "uxImageViewer";
			this.uxImageViewer.SeeThruRedactions = true;
			this.uxImageViewer.Zoom = 100;
			this.uxImageViewer.ZoomRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
		// 
		// panel1
		// 
		resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.uxImageViewer);
			this.panel1.Name = "panel1";
		// 
		// CustomTextStampDialog
		// 
		resources.ApplyResources(this, "$this");
			this.AcceptButton = this.uxOk;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.panel1);
		this.CancelButton = this.uxCancel;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.uxFormattingBox);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.uxTextBox);
			this.Controls.Add(this.uxHelp);
			this.Controls.Add(this.uxOk);
			this.Controls.Add(this.uxCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomTextStampDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Resize += new System.EventHandler(this.CustomTextStampDialog_Resize);
			this.uxTokenContainer.ResumeLayout(false);
			this.uxTokenContainer.PerformLayout();
			this.uxTextBox.ResumeLayout(false);
			this.uxFormattingBox.ResumeLayout(false);
			this.uxFormattingBox.PerformLayout();
			((ISupportInitialize)(this.uxVerticalPadding)).EndInit();
			((ISupportInitialize)(this.uxHorizontalPadding)).EndInit();
			((ISupportInitialize)(this.uxBorderWidth)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
