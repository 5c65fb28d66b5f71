/*
 * Edits a list of strings on top of MultivaluedControlBase<string>, which gets a text-box editor
 * from CreateValueControl and is told that an item with null or empty text holds the default. Each
 * text box raises ValueModified on every text change and offers Enter and Shift+Enter to
 * KeyPressed listeners before normal dialog-key handling.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.UI
{
	/// <summary>
	/// User control for editing single- and multi- valued strings.
	/// </summary>
	public class MultivaluedTextboxControl : MultivaluedControlBase<string>
	{
		/// <summary>
		/// Creates a new instance of <seealso cref="MultivaluedTextboxControl" />.
		/// </summary>
		public MultivaluedTextboxControl()
		{
			InitializeComponent();
		}

		#region MultivaluedTextboxItem private class
		/// <summary>
		/// Editing control for one item; Value maps straight to the box's Text, and the owning item
		/// is kept only through the explicit IValueControl Parent property.
		/// </summary>
		private class MultivaluedTextboxItem : SelneDorBox, IValueControl<string>
		{
			#region Public
			public string Value
			{
				get
				{
					return base.Text;
				}
				set
				{
					base.Text = value;
				}
			}
			#endregion
			#region IValueControl Members
			private MultivaluedItemBase<string> parent;
			MultivaluedItemBase<string> IValueControl<string>.Parent
			{
				get
				{
					return parent;
				}
				set
				{
					parent = value;
				}
			}

			public event EventHandler<ChangedEventArgs<string>> ValueCommitted;
			protected virtual void OnValueCommitted(ChangedEventArgs<string> e)
			{
				if (ValueCommitted != null) ValueCommitted(this, e);
			}

			public event EventHandler ValueModified;
			protected virtual void OnValueModified()
			{
				if (ValueModified != null) ValueModified(this, EventArgs.Empty);
			}

			public event KeyEventHandler KeyPressed;
			protected virtual void OnKeyPressed(KeyEventArgs e)
			{
				if (KeyPressed != null) KeyPressed(this, e);
			}
			#endregion
			#region Protected
			/// <summary>
			/// Only Enter and Shift+Enter go to KeyPressed listeners; if a listener sets Handled,
			/// the key is consumed and true is returned, otherwise, and for every other key, the
			/// base dialog-key handling runs.
			/// </summary>
			protected override bool ProcessDialogKey(Keys keyData)
			{
				if (keyData == Keys.Enter)
				{
					KeyEventArgs e = new KeyEventArgs(keyData);
					OnKeyPressed(e);
					if (e.Handled) return true;
				}
				else if (keyData == (Keys.Shift | Keys.Enter))
				{
					KeyEventArgs e = new KeyEventArgs(keyData);
					OnKeyPressed(e);
					if (e.Handled) return true;
				}
				return base.ProcessDialogKey(keyData);
			}
			#endregion
			#region Event Handling
			public MultivaluedTextboxItem()
			{
				// Text changes made through the Value setter also raise ValueModified, not just
				// typing.
				this.TextChanged += new EventHandler(TextBox_TextChanged);
			}
			private void TextBox_TextChanged(object sender, EventArgs e)
			{
				OnValueModified();
			}
			#endregion
		}
		#endregion
		#region Abstract and Virtual Members
		protected override Control CreateValueControl()
		{
			return new MultivaluedTextboxItem();
		}
		/// <summary>
		/// Only null or empty text counts as default, so an item holding a single space is not
		/// treated as default.
		/// </summary>
		protected override bool IsItemValueDefault(MultivaluedItemBase<string> item)
		{
			return String.IsNullOrEmpty(item.Value);
		}
		#endregion
		#region Disposal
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
		#endregion
		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedTextboxControl));
			this.SuspendLayout();
			// 
			// MultivaluedTextboxControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MultivaluedTokenControl";
			this.Values = new string[0];
			this.ResumeLayout(false);
		}
		#endregion
		#region Fields
		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
