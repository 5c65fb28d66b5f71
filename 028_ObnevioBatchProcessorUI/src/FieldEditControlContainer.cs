using System;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// One value row of a field edit control: the field's edit control inside a token control (for the token menu)
    /// and, for multi-valued fields, a delete button that removes the row.
    /// </summary>
    public class FieldEditControlContainer : UserControl
    {
        private readonly ControlWithTokens tokenControl = new ControlWithTokens();
        private readonly Button deleteButton = new Button();

        public FieldEditControlContainer()
        {
            this.deleteButton.Text = "X";
            this.deleteButton.Width = 23;
            this.deleteButton.Dock = DockStyle.Right;
            this.deleteButton.Visible = false;
            this.deleteButton.Click += (sender, e) => { if (this.DeleteButtonClicked != null) this.DeleteButtonClicked(this, e); };
            this.tokenControl.Dock = DockStyle.Fill;
            this.Controls.Add(this.tokenControl);
            this.Controls.Add(this.deleteButton);
            this.Height = this.tokenControl.Height;
        }

        /// <summary>Raised when the row's delete button is clicked.</summary>
        public event EventHandler DeleteButtonClicked;

        /// <summary>The token control around the edit control.</summary>
        public ControlWithTokens TokenControl
        {
            get { return this.tokenControl; }
        }

        /// <summary>The control that edits the value; it is put inside the token control.</summary>
        public Control EditControl
        {
            get { return this.tokenControl.InputControl; }
            set { this.tokenControl.InputControl = value; }
        }

        /// <summary>The validation error of the row's value, shown by the token control; empty when the value is valid.</summary>
        public string ErrorMessage
        {
            get { return this.tokenControl.ValidationError; }
            set { this.tokenControl.ValidationError = value; }
        }

        public bool DeleteButtonVisible
        {
            get { return this.deleteButton.Visible; }
            set { this.deleteButton.Visible = value; }
        }
    }
}
