using Obnevio.Collections;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.Project.Data.UI
{
    /// <summary>
    /// The custom query editor parameter.
    /// </summary>
    public partial class CustomQueryEditorParameter : UserControl, MultivaluedControlBase<InputParameter>.IValueControl<InputParameter>
    {
        private CustomQueryEditor host;
        private MultivaluedItemBase<InputParameter> parent;
        private bool allowDelete = true;

        /// <summary>
        /// The key pressed.
        /// </summary>
        public event KeyEventHandler KeyPressed;

        /// <summary>
        /// The show token dialog.
        /// </summary>
        public event EventHandler<HandledEventArgs> ShowTokenDialog;

        /// <summary>
        /// The value committed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<InputParameter>> ValueCommitted;

        /// <summary>
        /// The value modified.
        /// </summary>
        public event EventHandler ValueModified;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomQueryEditorParameter"/> class.
        /// </summary>
        public CustomQueryEditorParameter()
        {
            InitializeComponent();

            // The "Default" entry must stay at index 0, ahead of the DbType values. SelectDataType
            // and the constructor both treat index 0 as "no explicit type".
            uxDataType.Items.Add(new Display<DbType?>(null, Resources.Default));
            // Every DbType member gets an entry that displays its enum name, so a stored type can
            // be matched back by value.
            foreach (DbType dataType in Enum.GetValues(typeof(DbType)))
            {
                Display<DbType?> display = new Display<DbType?>(dataType, dataType.ToString());
                uxDataType.Items.Add(display);
            }

            #region Tokens for values
            // New rows start with no explicit data type.
            uxDataType.SelectedIndex = 0;
            // Caching stays off until ResolveTokens sees at least one resolved token.
            uxValue.CacheTokens = false;
            uxValue.SupportsGoToDefinition = false;
            uxValue.SupportsTokenEditor = true;
            // Resolution goes through the host, so the host must be set before the value box
            // resolves tokens.
            uxValue.ResolveTokens += ResolveTokens;
            #endregion Tokens for values
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomQueryEditorParameter"/> class.
        /// </summary>
        /// <param name="host">The host</param>
        public CustomQueryEditorParameter(CustomQueryEditor host)
            : this()
        {
            this.host = host;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomQueryEditorParameter"/> class.
        /// </summary>
        /// <param name="host">
        /// The host
        /// </param>
        /// <param name="parameter">
        /// The parameter
        /// </param>
        public CustomQueryEditorParameter(CustomQueryEditor host, InputParameter parameter)
            : this(host)
        {
            // The parameter must not be null. A data type missing from the list shows as
            // "Default".
            this.uxName.Text = parameter.Name;
            this.uxValue.Text = parameter.Value;
            this.SelectDataType(parameter.DataType);
        }

        /// <summary>
        /// Gets or sets a value indicating whether allow delete.
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return allowDelete;
            }

            set
            {
                if (allowDelete != value)
                {
                    allowDelete = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        public CustomQueryEditor Host
        {
            get
            {
                return host;
            }

            set
            {
                host = value;
            }
        }

        /// <summary>
        /// Gets the parameter name box.
        /// </summary>
        public SelneDorBox NameBox { get { return this.uxName; } }

        public DbType? ParameterDataType
        {
            get 
            {
                // The as-cast gives null when nothing is selected, so both an empty selection and
                // the "Default" entry read as no data type.
                var selectedDataType = uxDataType.SelectedItem as Display<DbType?>;
                return selectedDataType == null ? null : selectedDataType.Value;
            }

            set
            {
                SelectDataType(value);
            }
        }

        /// <summary>
        /// The parameter name.
        /// </summary>
        public string ParameterName
        {
            get { return this.uxName.Text; }
            set { this.uxName.Text = value; }
        }

        /// <summary>
        /// The parameter value.
        /// </summary>
        public string ParameterValue
        {
            get { return this.uxValue.Text; }
            set { this.uxValue.Text = value; }
        }

        /// <summary>
        /// The parent.
        /// </summary>
        public MultivaluedItemBase<InputParameter> Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        public bool ShowTokenDialogItem
        {
            set { this.uxContainer.ShowTokenDialogItem = value; }
        }
        
        /// <summary>
        /// Each read builds a new InputParameter from the current control text. Changing the
        /// returned object does not update the row.
        /// </summary>
        public InputParameter Value
        {
            get
            {
                return new InputParameter()
                {
                    DataType = ParameterDataType,
                    Name = this.uxName.Text,
                    Value = this.uxValue.Text
                };
            }

            // The value must not be null. The data type is set through SelectDataType, so an
            // unknown type falls back to "Default".
            set
            {
                ParameterDataType = value.DataType;
                this.uxName.Text = value.Name;
                this.uxValue.Text = value.Value;
            }
        }

        /// <summary>
        /// Gets the value box.
        /// </summary>
        public TokenTextBox ValueBox { get { return this.uxValue; } }

        /// <summary>
        /// The set tokens.
        /// </summary>
        /// <param name="tokenList">
        /// The token list.
        /// </param>
        /// <param name="allTokens">
        /// All tokens.
        /// </param>
        public void SetTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
        {
            // Only tokenList is checked for null, so allTokens must be non-null whenever tokenList
            // is given. A null tokenList leaves the existing lists unchanged.
            if (tokenList != null)
            {
                this.uxContainer.Tokens = tokenList.AsReadOnly();
                this.uxContainer.AllTokens = allTokens.AsReadOnly();
            }
        }

        /// <summary>
        /// The on value committed.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void OnValueCommitted(ChangedEventArgs<InputParameter> e)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot cause a null call.
            var handler = ValueCommitted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The parameter_ get tokens.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Container_GetTokens(object sender, RequestEventArgs<ControlWithTokens.TokenListMenuItem[]> e)
        {
            // The menu items come from the host, so the host must not be null here.
            e.Value = this.host.GetTokenMenuItems(this).ToArray();
        }

        /// <summary>
        /// The parameter_ show token dialog.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Container_ShowTokenDialog(object sender, HandledEventArgs e)
        {
            var handler = ShowTokenDialog;
            if (handler != null)
            {
                // The original sender is passed through, not this row, so subscribers can mark the
                // same HandledEventArgs.
                handler(sender, e);
            }
        }

        /// <summary>
        /// The delete_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Delete_Click(object sender, EventArgs e)
        {
            // The row does not remove itself. The host decides what deleting means.
            this.host.ParameterDeleteClicked(this);
        }

        /// <summary>
        /// The handle any value changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandleAnyValueChanged(object sender, EventArgs e)
        {
            var handler = ValueModified;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Resolve the tokens of the parameter.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="Obnevio.UI.TokenTextBox.ResolveTokensEventArgs"/>
        /// </param>
        private void ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            this.host.ResolveTokens(this, e);
            // Once any token resolves, caching is switched on. Nothing here switches it back off
            // for this row.
            if (e.Tokens != null && e.Tokens.GetCount() > 0) 
            {
                this.uxValue.CacheTokens = true;
            }
        }

        /// <summary>
        /// Raises the <see cref="KeyPressed"/> event.
        /// </summary>
        protected virtual void OnKeyPressed(KeyEventArgs e)
        {
            var handler = this.KeyPressed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <remarks>
        /// This method is used when the control is hosted in a dialog window and "Enter" or "Shift+Enter" has been pressed.
        /// </remarks>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter and Shift+Enter are offered to KeyPressed subscribers first. If no subscriber
            // sets Handled, the key goes to the base dialog handling.
            if (keyData == Keys.Return)
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                this.OnKeyPressed(e);
                if (e.Handled)
                {
                    return true;
                }
            }
            else if (keyData == (Keys.Shift | Keys.Return))
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                this.OnKeyPressed(e);
                if (e.Handled)
                {
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Selects the DataType
        /// </summary>
        /// <param name="type"></param>
        private void SelectDataType(DbType? type)
        {
            // A null type selects the "Default" entry.
            if (!type.HasValue)
            {
                uxDataType.SelectedIndex = 0;
                return;
            }

            foreach (Display<DbType?> item in uxDataType.Items)
            {
                // This skips the "Default" entry, whose Value is null, and compares the underlying
                // DbType.
                if (item.Value != null && item.Value.Value == type.Value)
                {
                    uxDataType.SelectedItem = item;
                    return;
                }
            }

            // A type with no matching entry falls back to "Default" rather than leaving a stale
            // selection.
            uxDataType.SelectedIndex = 0;
        }
    }
}
