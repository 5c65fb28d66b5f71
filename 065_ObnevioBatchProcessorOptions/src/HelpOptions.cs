using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.Scanning;
using Obnevio.Project;


namespace Obnevio.BatchProcessor.Options
{
	public class HelpOptions : Obnevio.UI.OptionsPageBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox uxCheckTheTubes;
		private System.Windows.Forms.CheckBox uxOnlineHelp;

		public HelpOptions() 
		{
			InitializeComponent();

			Icon helpIcon = Obnevio.BatchProcessor.Options.Resources.HelpOptions;
			// ToBitmap returns a separate bitmap, so the sized icon can be disposed here.
			using (Icon icon2 = new Icon( helpIcon, new Size(16, 16) )) 
			{
				this.Image =  icon2.ToBitmap(); 
			}
		}

		#region public methods
		protected override void OnLoad(System.EventArgs e)
		{
			// The help topic key depends on whether this is the scanning application.
			if (((ScanningApplication)BPApplication.Instance).ApplicationType == ApplicationType.Scanning)
			{
				DordaRio.RegisterControl(this, "_S_Help");
			}
			else
			{
				DordaRio.RegisterControl(this, "_B_Help");
			}
			this.SetValuesToUI();
			base.OnLoad(e);
		}

		protected override void OnApplyChanges()
		{
			this.GetValuesFromUI();
			base.OnApplyChanges();
		}

		protected override void OnCancelChanges()
		{
			// Cancelling reloads the stored settings, which discards any edits still on screen.
			this.SetValuesToUI();
			base.OnCancelChanges();
		}
		#endregion	

		#region private methods
		private void SetValuesToUI()
		{
			switch( ScanSettings.Current.HelpMethod )
			{
				// None (not yet validated or not available) has no checked or cleared meaning, so it
				// shows as indeterminate.
				case HelpProviderMethod.None:
					this.uxOnlineHelp.ThreeState = true;
					this.uxOnlineHelp.CheckState = CheckState.Indeterminate;
					break;

				case HelpProviderMethod.Chm:
					this.uxOnlineHelp.Checked = true;
					break;

				case HelpProviderMethod.Web:
				case HelpProviderMethod.Local:
					this.uxOnlineHelp.Checked = false;
					break;
				
			}

			this.uxCheckTheTubes.Checked = ScanSettings.Current.CanCheckForInternetHelpPing;
		}

		private void GetValuesFromUI()
		{
			// ThreeState stays true only while the box shows the indeterminate state and the user
			// has not clicked it, so in that case the stored HelpMethod is kept as it is.
			if (!uxOnlineHelp.ThreeState)
			{
				// A checked box means offline help (the help file) and a cleared box online help (web).
				if (this.uxOnlineHelp.Checked)
				{
					ScanSettings.Current.HelpMethod = HelpProviderMethod.Chm;
				}
				else
				{
					ScanSettings.Current.HelpMethod = HelpProviderMethod.Web;
				}
			}
			ScanSettings.Current.CanCheckForInternetHelpPing = this.uxCheckTheTubes.Checked;
		}
		#endregion

		private void HandleCheckTheTubes_CheckedChanged( object sender, System.EventArgs e)
		{
			this.SetDirty();
		}

		private void HandleOnlineHelpCheckChanged( object sender, System.EventArgs e )
		{
			// Clicking the box ends the indeterminate state, so the next apply writes a definite
			// help method. Showing the indeterminate state (SetValuesToUI) changes Checked as well,
			// and must not end it.
			if (this.uxOnlineHelp.CheckState != CheckState.Indeterminate)
				this.uxOnlineHelp.ThreeState = false; 
			this.SetDirty();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
			// Pairs with the RegisterControl call in OnLoad.
			DordaRio.UnregisterControl(this);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpOptions));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.uxOnlineHelp = new System.Windows.Forms.CheckBox();
			this.uxCheckTheTubes = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.uxOnlineHelp);
			this.groupBox1.Controls.Add(this.uxCheckTheTubes);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// uxOnlineHelp
			// 
			resources.ApplyResources(this.uxOnlineHelp, "uxOnlineHelp");
			this.uxOnlineHelp.Name = "uxOnlineHelp";
			this.uxOnlineHelp.UseVisualStyleBackColor = true;
			this.uxOnlineHelp.CheckedChanged += new System.EventHandler(this.HandleOnlineHelpCheckChanged);
			// 
			// uxCheckTheTubes
			// 
			resources.ApplyResources(this.uxCheckTheTubes, "uxCheckTheTubes");
			this.uxCheckTheTubes.Name = "uxCheckTheTubes";
			this.uxCheckTheTubes.UseVisualStyleBackColor = true;
			this.uxCheckTheTubes.CheckedChanged += new System.EventHandler(this.HandleCheckTheTubes_CheckedChanged);
			// 
			// HelpOptions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "HelpOptions";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
