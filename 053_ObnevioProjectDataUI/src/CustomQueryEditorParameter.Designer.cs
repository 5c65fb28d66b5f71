namespace Obnevio.Project.Data.UI
{
    partial class CustomQueryEditorParameter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Obnevio.UI.ControlWithTokens uxContainer;
        private Obnevio.UI.TokenTextBox uxValue;
        private Obnevio.UI.SelneDorBox uxName;
        private Obnevio.UI.LfComboBox uxDataType;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uxContainer = new Obnevio.UI.ControlWithTokens();
            this.uxValue = new Obnevio.UI.TokenTextBox();
            this.uxName = new Obnevio.UI.SelneDorBox();
            this.uxDataType = new Obnevio.UI.LfComboBox();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxContainer
            // 
            this.uxContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxContainer.ArrangeByTabOrder = true;
            this.uxContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxContainer.Controls.Add(this.uxValue);
            this.uxContainer.Font = new System.Drawing.Font("Tahoma", 8F);
            this.uxContainer.InputControl = this.uxValue;
            this.uxContainer.IsValidationWarning = false;
            this.uxContainer.Location = new System.Drawing.Point(281, 2);
            this.uxContainer.Name = "uxContainer";
            this.uxContainer.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(17));
            this.uxContainer.ShowTokenDialogItem = true;
            this.uxContainer.Size = new System.Drawing.Size(147, 20);
            this.uxContainer.TabIndex = 1;
            this.uxContainer.ValidationError = "";
            this.uxContainer.ValidationErrors = null;
            this.uxContainer.ShowTokenDialog += new System.ComponentModel.HandledEventHandler(this.Container_ShowTokenDialog);
            // 
            // uxValue
            // 
            this.uxValue.AllowDrop = true;
            this.uxValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxValue.CaptionText = null;
            this.uxValue.Location = new System.Drawing.Point(3, 0);
            this.uxValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.uxValue.MaxLength = 7000;
            this.uxValue.Name = "uxValue";
            this.uxValue.ShowTokenEditorText = null;
            this.uxValue.Size = new System.Drawing.Size(118, 20);
            this.uxValue.SupportsTokenEditor = true;
            this.uxValue.TabIndex = 0;
            this.uxValue.UseInternalContextMenu = true;
            this.uxValue.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
            // 
            // uxName
            // 
            this.uxName.Location = new System.Drawing.Point(3, 3);
            this.uxName.MaxLength = 7000;
            this.uxName.Name = "uxName";
            this.uxName.Size = new System.Drawing.Size(133, 20);
            this.uxName.TabIndex = 0;
            this.uxName.UseInternalContextMenu = true;
            // 
            // uxDataType
            // 
            this.uxDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDataType.Location = new System.Drawing.Point(142, 2);
            this.uxDataType.Name = "uxDataType";
            this.uxDataType.Size = new System.Drawing.Size(133, 21);
            this.uxDataType.TabIndex = 1;
            // 
            // CustomQueryEditorParameter
            // 
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.uxDataType);
            this.Controls.Add(this.uxContainer);
            this.Name = "CustomQueryEditorParameter";
            this.Size = new System.Drawing.Size(428, 24);
            this.uxContainer.ResumeLayout(false);
            this.uxContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
