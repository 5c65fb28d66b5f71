using System;
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using Obnevio.UI;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    /// <summary>
    /// A control which is rendered in a tab page. This contol displays
    /// 4 buttons, which act as controls for menu operations related to 
    /// the analysis control.
    /// </summary>
	public class AnalysisTabPage : RtlUserControl
    {
        /// <summary>
        /// Represents a handler for button clicked events on the underlying
        /// buttons in the tab page.
        /// </summary>
        public event EventHandler<AnaylsisTabPageButtonClickedArgs> ButtonClicked;


        /// <summary>
        /// Base for the analysis views. Subclasses configure the four buttons through
        /// SetButtonProperties.
        /// </summary>
        public AnalysisTabPage()
        {
            InitializeComponent();

            // These tags are how FindButton and HandleButtonClicked identify buttons. Every Button
            // placed directly in Controls needs an AnalysisTabPageButton tag, since a null tag
            // cannot be cast to the enum.
            uxButton1.Tag = AnalysisTabPageButton.Button1;
            uxButton2.Tag = AnalysisTabPageButton.Button2;
            uxButton3.Tag = AnalysisTabPageButton.Button3;
            uxButton4.Tag = AnalysisTabPageButton.Button4;
        }

        /// <summary>
        /// Get the help topic to be displayed when AnalysisView tab page is active.
        /// </summary>
        public virtual string HelpTopic
        {
            // Empty by default; views that have a help topic override this.
            get
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Get a button which is currently visible on the analysis tab page control.
        /// </summary>
        /// <param name="button">An enumeration identifying 1 of 4 buttons on the control.</param>
        /// <returns>A button or null if the button is not available.</returns>
        public Button GetButton( AnalysisTabPageButton button )
        {
            return FindButton(button);
        }

        /// <summary>
        /// Set the button properties for one of the button controls in the UI.
        /// </summary>
        public void SetButtonProperties( AnalysisTabPageButton button,
                                        bool? visible,
                                        bool? enabled,
                                        string text,
                                        EventHandler clickHandler)
        {
            // A button value with no matching control is ignored without error.
            Button buttonControl = FindButton(button);
            if (buttonControl != null )
            {
                // A null argument leaves that property unchanged, so callers can set only what
                // they need.
                if ( visible != null )
                {
                    buttonControl.Visible = visible.Value;
                }
                if ( enabled != null )
                {
                    buttonControl.Enabled = enabled.Value;
                }
                if ( text != null )
                {
                    buttonControl.Text = text;
                }
                // Handlers are added, never replaced. Calling this twice with the same handler
                // runs it twice per click, and ButtonClicked is still raised as well.
                if ( clickHandler != null )
                {
                    buttonControl.Click += clickHandler;
                }
            }
        }



        /// <summary>
        /// Raises the ButtonClicked event with the ButtonClickedArgs.
        /// </summary>
        /// <param name="button">The button which was clicked to raise the event.</param>
        protected virtual void OnButtonClicked( AnalysisTabPageButton button )
        {
            // Raised only when there are subscribers.
            if ( ButtonClicked != null )
            {
                ButtonClicked( this, new AnaylsisTabPageButtonClickedArgs( button ) );
            }
        }


        #region Handlers

        #region UI Triggered Events
        /// <summary>
        /// Event handler for all button controls on the tab page.
        /// </summary>
        private void HandleButtonClicked( object sender, EventArgs e )
        {
            // Only the four tagged buttons are wired to this handler, so the sender's Tag is
            // always a button value.
            AnalysisTabPageButton clickedButton = (AnalysisTabPageButton)(sender as Control).Tag;
            OnButtonClicked( clickedButton );
        }

        #endregion UI Triggered Events

        #endregion Handlers

        #region Implementation

        /// <summary>
        /// Find the button which matches the button enumeration.
        /// </summary>
        /// <param name="button">The button whose control we are looking for.</param>
        /// <returns>A button or null.</returns>
        private Button FindButton( AnalysisTabPageButton button )
        {
            // Searches only direct children and returns the first match. Buttons nested in panels
            // of a subclass are not found.
            foreach (Control child in this.Controls)
            {
                if ( child is Button )
                {
                    Button buttonControl = (Button)child;

                    if ( (AnalysisTabPageButton)buttonControl.Tag == button )
                    {
                        return buttonControl;
                    }
                }
            }

            return null;
        }

        #endregion Implementation

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxButton2;
        private System.Windows.Forms.Button uxButton1;
        private System.Windows.Forms.Button uxButton3;
        private System.Windows.Forms.Button uxButton4;

        #region Component Designer generated code

        /// <summary>
        /// Initialize control components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalysisTabPage));
            this.uxButton2 = new System.Windows.Forms.Button();
            this.uxButton1 = new System.Windows.Forms.Button();
            this.uxButton3 = new System.Windows.Forms.Button();
            this.uxButton4 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxButton2
            // 
            resources.ApplyResources(this.uxButton2, "uxButton2");
            this.uxButton2.Name = "uxButton2";
            this.uxButton2.UseVisualStyleBackColor = true;
            this.uxButton2.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // uxButton1
            // 
            resources.ApplyResources(this.uxButton1, "uxButton1");
            this.uxButton1.Name = "uxButton1";
            this.uxButton1.UseVisualStyleBackColor = true;
            this.uxButton1.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // uxButton3
            // 
            resources.ApplyResources(this.uxButton3, "uxButton3");
            this.uxButton3.Name = "uxButton3";
            this.uxButton3.UseVisualStyleBackColor = true;
            this.uxButton3.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // uxButton4
            // 
            resources.ApplyResources(this.uxButton4, "uxButton4");
            this.uxButton4.Name = "uxButton4";
            this.uxButton4.UseVisualStyleBackColor = true;
            this.uxButton4.Click += new System.EventHandler(this.HandleButtonClicked);
            // 
            // AnalysisTabPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxButton4);
            this.Controls.Add(this.uxButton3);
            this.Controls.Add(this.uxButton2);
            this.Controls.Add(this.uxButton1);
            this.Name = "AnalysisTabPage";
            this.ResumeLayout(false);

        }

        #endregion
    }

    #region AnaylsisTabPageButtonClickedArgs
    /// <summary>
    /// Button clicked event args sent out in response to buttons 
    /// being clicked on the analysis UI.
    /// </summary>
    public class AnaylsisTabPageButtonClickedArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only this assembly creates these arguments.
        /// </summary>
        internal AnaylsisTabPageButtonClickedArgs( AnalysisTabPageButton button )
        {
            this.button = button;
        }

        /// <summary>
        /// The button which was clicked.
        /// </summary>
        public AnalysisTabPageButton Button
        {
            get
            {
                return button;
            }
        }

        private AnalysisTabPageButton button;
    }
    #endregion
}
