/*
 * Edits a string property in a token-aware text box hosted inside a token list control that offers
 * tokens to insert. Load moves the property value into the box, through the type converter when
 * one exists. Save moves the text back and runs each time the box loses focus, recording a
 * validation message if conversion fails. Token lists and go-to-definition go through
 * CurrentDesigner, which is looked up lazily and cleared whenever the context changes. The
 * edit-menu methods forward to the inner text box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio;

namespace Obnevio.QuickFields.Processes.Proxies
{
	public class TextBoxWithTokensEditControl : EditPanelControlBase, ISupportEditMenu
	{
		#region Nested Types
		/// <summary>
		/// Supplies the tokens the box can offer and, for a parsed token, the session item it
		/// belongs to.
		/// </summary>
		public interface IDesigner
		{
			List<ControlWithTokens.TokenListMenuItem> GetTokenList();
			ISessionItem GetTokenParent(TokenParserMatch tokenInfo);
		}
		/// <summary>
		/// Last-resort designer that offers no tokens and no parent, so token features do nothing
		/// for lack of a real designer.
		/// </summary>
		private class DefaultDesigner : IDesigner
		{
			#region IDesigner Members
			public List<ControlWithTokens.TokenListMenuItem> GetTokenList()
			{
				return new List<ControlWithTokens.TokenListMenuItem>();
			}

			public ISessionItem GetTokenParent(TokenParserMatch tokenInfo)
			{
				return null;
			}
			#endregion
		}
		#endregion

		[ProtectedField(
		"CurrentDesigner")]
		private IDesigner currentDesigner;

		private System.ComponentModel.IContainer components;
		private TokenTextBox uxTextBox;
		private ControlWithTokens uxTokens;

		/// <summary>
		/// The handlers are attached after InitializeComponent because the text box is created
		/// there.
		/// </summary>
		public TextBoxWithTokensEditControl()
		{
			InitializeComponent();
			this.uxTextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(
			   this.uxTextBox_ResolveTokens);
			this.uxTextBox.GoToDefinition += new EventHandler<EventArgs<TokenParserMatch>>(this.uxTextBox_GoToDefinition);
			this.uxTextBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
		}
		public override bool RequiresTypeConverter
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets or sets if the textbox should be multi-lined or not.
		/// </summary>
		protected bool Multiline
		{
			get
			{
				return this.uxTextBox.Multiline;
			}
			set
			{
				this.uxTextBox.Multiline = value;
				// A multi-line box gets a vertical scroll bar; a single-line box gets none.
				this.uxTextBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
			}
		}

		protected System.Drawing.Font Font
		{
			get
			{
				return this.uxTextBox.Font;
			}
			set
			{
				this.uxTextBox.Font = value;
			}
		}
		protected IDesigner CurrentDesigner
		{
			get
			{
				// Null means "not yet resolved". The lookup tries the context's services first,
				// then the manager's current item designer, then DefaultDesigner. Because the
				// chain ends with DefaultDesigner, the getter never returns null, and setting the
				// property to null forces a fresh lookup on the next read.
				if (this.currentDesigner == null)
				{
					if (this.Context != null)
					{
						this.currentDesigner = this.Context.GetService(typeof(IDesigner)) as IDesigner;
					}
					if (this.currentDesigner == null)
					{
						this.currentDesigner = BPManager.Instance.CurrentItemDesigner as IDesigner;
					}
					if (this.currentDesigner == null)
					{
						this.currentDesigner = new DefaultDesigner();
					}
				}
				return this.currentDesigner;
			}
			set
			{
				this.currentDesigner = value;
			}
		}

		public override void EditValue()
		{
			// A second edit request while the box already has focus moves on to the next property;
			// otherwise focus goes to the box with all its text selected.
			if (this.uxTextBox.Focused)
			{
				this.SelectNextProperty();
			}
			else
			{
				this.uxTextBox.SelectAll();
				this.uxTextBox.Select();
			}
		}

		public override void EditProperty()
		{
			this.uxTextBox.SelectAll();
			this.uxTextBox.Select();
		}

		public override void Save()
		{
			// Without a type converter nothing is saved.
			if (this.TypeConverter != null)
			{
				try
				{
					// A converter result that is not a string becomes null through the as cast.
					string text = this.TypeConverter.ConvertFromString(this.Context, this.uxTextBox.Text) as string;
					string strText = this.Value as string;
					// Value is assigned only when the converted text differs, so an unchanged
					// field raises no value change.
					if (text != strText)
					{
						this.Value = text;
					}
					this.ValidationMessage = null;
					this.IsValid = true;
				}
				catch (Exception ex)
				{
					// If conversion throws, Value keeps its old content and the exception message
					// becomes the validation message.
					this.ValidationMessage = ex.Message;
					this.IsValid = false; // can't convert to real value
				}
			}
		}

		public override void Load()
		{
			if (this.TypeConverter != null)
			{
				// With a converter, the validation state is also cleared, since the box now shows
				// a stored value; without one, a null value shows as empty text.
				this.uxTextBox.Text = this.TypeConverter.ConvertToString(this.Context, this.Value);
				this.ValidationMessage = null;
				this.IsValid = true;
			}
			else if (this.Value != null)
			{
				this.uxTextBox.Text = this.Value.ToString();
			}
			else
			{
				this.uxTextBox.Text = string.Empty;
			}
		}

		#region Menu Events
		public bool CanUndo()
		{
			// The undo, redo, query and delete calls go through a cast to SelneDorBox, while Cut,
			// Copy, Paste and SelectAll call the text box directly.
			return ((SelneDorBox)this.uxTextBox).CanUndo();
		}

		public bool CanRedo()
		{
			return ((SelneDorBox)this.uxTextBox).CanRedo();
		}

		public bool CanCut()
		{
			return ((SelneDorBox)this.uxTextBox).CanCut();
		}

		public bool CanCopy()
		{
			return ((SelneDorBox)this.uxTextBox).CanCopy();
		}

		public bool CanPaste()
		{
			return ((SelneDorBox)this.uxTextBox).CanPaste();
		}

		public bool CanDelete()
		{
			return ((SelneDorBox)this.uxTextBox).CanDelete();
		}

		public bool CanSelectAll()
		{
			return ((SelneDorBox)this.uxTextBox).CanSelectAll();
		}

		public void Undo()
		{
			((SelneDorBox)this.uxTextBox).Undo();
		}

		public void Redo()
		{
			((SelneDorBox)this.uxTextBox).Redo();
		}

		public void Cut()
		{
			this.uxTextBox.Cut();
		}

		public void Copy()
		{
			this.uxTextBox.Copy();
		}

		public void Paste()
		{
			this.uxTextBox.Paste();
		}

		public void Delete()
		{
			((SelneDorBox)this.uxTextBox).Delete();
		}

		public void SelectAll()
		{
			this.uxTextBox.SelectAll();
		}
		#endregion

		#region Event handlers
		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			// Keeps the box in step with values changed elsewhere; a value written by Save also
			// comes back here and reloads the box with the converter's text form.
			this.Load();
		}

		protected override void OnReadOnlyChanged()
		{
			// Disabling uxTokens also disables the text box inside it, because WinForms children
			// follow their parent's Enabled state.
			this.uxTokens.Enabled = !this.ReadOnly;
		}

		protected override void OnContextChanged()
		{
			base.OnContextChanged();
			// Clearing the designer makes CurrentDesigner look it up again in the new context. The
			// token cache is then reset and tokens reparsed so they resolve against that designer.
			this.CurrentDesigner = null; // reset the designer stored
			this.uxTextBox.ResetTokenCache();
			this.uxTextBox.ReparseTokens();
		}
		#endregion
		private bool CanConvertToString()
		{
			if (this.TypeConverter == null)
			{
				return false;
			}
			return this.TypeConverter.CanConvertFrom(
			  this.Context, typeof(string));
		}

		#region Control Event Handlers
		private void TextBox_LostFocus(object sender, EventArgs e)
		{
			// Leaving the box commits its text, so an edit takes effect without a separate save
			// command.
			this.Save();
		}

		private void uxTokens_GetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
		{
			if (this.CurrentDesigner != null)
			{
				// The designer's list is copied because the request carries an array.
				e.Value = this.CurrentDesigner.GetTokenList().ToArray();
			}
		}

		private void uxTextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
		{
			if (this.CurrentDesigner != null)
			{
				e.Tokens = this.CurrentDesigner.GetTokenList();
			}
		}

		/// <summary>
		/// Handles The GTD event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void uxTextBox_GoToDefinition(object sender, EventArgs<TokenParserMatch> e)
		{
			if (this.CurrentDesigner != null)
			{
				ISessionItem parent = this.CurrentDesigner.GetTokenParent(e.Value);
				// A token with no known parent is ignored; otherwise the manager selects the item
				// that defines it.
				if (parent != null)
				{
					Obnevio.BatchProcessor.BPManager.SelectItem(parent);
				}
			}

		}

		#endregion

		private List<ControlWithTokens.TokenListMenuItem> GetTokenMenu()
		{
			List<ControlWithTokens.TokenListMenuItem> tokenMenu = new List<ControlWithTokens.TokenListMenuItem>();
			tokenMenu.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessImageFileToken, Resources.CustomProcessImageFileToken, false));
			tokenMenu.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessTextFileToken, Resources.CustomProcessTextFileToken, false));
			tokenMenu.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessAnnotationFileToken, Resources.CustomProcessAnnotationFileToken, false));
			tokenMenu.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessPageXMLToken, Resources.CustomProcessPageXMLToken, false));
			tokenMenu.Add(new ControlWithTokens.TokenListMenuItem(Resources.CustomProcessPagePathToken, Resources.CustomProcessPagePathToken, false));
			ISessionItem currentItem = BPManager.Instance.CurrentItem;
			Session currentSession = BPManager.Instance.CurrentSession as Session;
			if (currentItem != null)
			{
				List<Token> tokens = new List<Token>(currentSession.GetItemAvailableTokens(currentItem));

				// remove tokens for same designer
				foreach (Token item in tokens.ToArray())
				{
					if (item.Parent == currentItem)
					{
						tokens.Remove(item);
					}
				}
				TokenHelper.AddTokensToMenu(tokens, tokenMenu);
			}

			return tokenMenu;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxWithTokensEditControl));
			this.uxTextBox = new TokenTextBox();
			this.uxTokens = new ControlWithTokens();
			this.uxTokens.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxTextBox
			// 
			this.uxTextBox.AllowDrop = true;
			resources.ApplyResources(this.uxTextBox, "uxTextBox");
			this.uxTextBox.CaptionText = null;
			this.uxTextBox.Name = "uxTextBox";
			this.uxTextBox.UseInternalContextMenu = true;
			// 
			// uxTokens
			// 
			resources.ApplyResources(this.uxTokens, "uxTokens");
			this.uxTokens.BackColor = System.Drawing.Color.Transparent;
			this.uxTokens.Controls.Add(this.uxTextBox);
			this.uxTokens.InputControl = this.uxTextBox;
			this.uxTokens.Name = "uxTokens";
			this.uxTokens.RightToLeftLayout = false;
			this.uxTokens.ShowTokenList = true;
			this.uxTokens.ShowTokenDialogItem = true;
			this.uxTokens.GetAvailableTokens += new EventHandler<RequestEventArgs<ControlWithTokens.TokenListMenuItem[]>>(this.uxTokens_GetTokens);
			// 
			// TextBoxWithTokensEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.uxTokens);
			this.Name = "TextBoxWithTokensEditControl";
			this.uxTokens.ResumeLayout(false);
			this.uxTokens.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
