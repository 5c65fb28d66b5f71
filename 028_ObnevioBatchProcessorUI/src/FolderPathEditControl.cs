/*
 * Edits a string folder path as a text box wrapped in a token picker, with a browse link below it.
 * Text moves into Value through Save when the box loses focus, and moves back through Load
 * whenever Value changes, keeping the caret position. The token menu is rebuilt each time it
 * opens. It lists the current session's tokens and, for document properties under a document
 * class, that class's tokens plus a Fields submenu. The browse link climbs from the edited
 * instance to a document class and asks that class to browse. Read-only mode hides the token list
 * and the link, and shrinks the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.BatchProcessor.UI
{
    public class FolderPathEditControl : EditPanelControlBase
    {
        /// <summary>
        /// The designer of an item whose folder path this control edits: tokens, validation and
        /// the repository folder browser.
        /// </summary>
        public interface IDesigner
        {
            bool ShowTokenList { get; }
            bool SupportsValidate { get; }
            bool FolderPathReadOnly { get; }
            bool CanBrowseForFolder { get; }
            ConnectionInfo ConnectionInfo { get; }
            List<ControlWithTokens.TokenListMenuItem> GetTokenList();
            ISessionItem GetTokenParent(TokenParserMatch tokenInfo);
            bool Validate(string name, List<string> validationErrors);
            string BrowseForFolder(string currentPath);
        }

        private System.ComponentModel.IContainer components;
        private Obnevio.UI.SelneDorBox uxFolderPath;

        /// <summary>The text box holding the folder path.</summary>
        protected Obnevio.UI.SelneDorBox FolderPathTextBox
        {
            get { return uxFolderPath; }
        }
        private Obnevio.UI.EvsaTroLabel uxBrowseLink;
        private Obnevio.UI.ControlWithTokens uxTokenControl;

        /// <summary>
        /// Initializes a new instance of the FolderPathEditControl class.
        /// </summary>
        public FolderPathEditControl()
        {
            // Required method for Designer support - do not remove
            InitializeComponent();

            // initialize style
            uxBrowseLink.LinkColor = ColorTranslator.FromHtml("#0069BA");
            uxBrowseLink.ActiveLinkColor = ColorTranslator.FromHtml("#0069BA");
            uxBrowseLink.VisitedLinkColor = ColorTranslator.FromHtml("#0069BA");
            uxBrowseLink.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;

            // Checked only once, at construction. OnReadOnlyChanged later overwrites it with
            // !ReadOnly.
            uxTokenControl.ShowTokenList = !(BPManager.Instance.CurrentItem is Folder);
            // add event handler
            uxTokenControl.ShowingMenu += uxTokenControl_ShowingMenu;
            uxTokenControl.TokenSelected += uxTokenControl_TokenSelected;
            // Leave is also wired to UpdateValue in InitializeComponent, so Save can run twice.
            // The second run changes nothing because Save writes only when the text differs from
            // Value.
            uxFolderPath.LostFocus += UpdateValue;
        }

        void uxTokenControl_TokenSelected(object sender, Obnevio.StringArgs args)
        {
            // The chosen token name is wrapped in the resource start and end characters and
            // inserted into the folder path box.
            ControlWithTokens.InsertTokenIntoTextBox(uxFolderPath, args.StringData, Resources.TokenStartChar, Resources.TokenEndChar);
        }

        void uxTokenControl_ShowingMenu(object sender, CancelEventArgs e)
        {
            // The list is rebuilt on every opening, so it reflects the session and item current at
            // that moment. The order is session tokens, then document class tokens, then the
            // Fields submenu.
            var tokenList = new List<ControlWithTokens.TokenListMenuItem>();
            if ((BPManager.Instance.CurrentSession is ISupportTokens))
            {
                foreach (var token in (BPManager.Instance.CurrentSession as ISupportTokens).GetTokens())
                    tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
            }
            var currentItemAsDocumentProperties = BPManager.Instance.CurrentItem as BPDocumentProperties;
            if (currentItemAsDocumentProperties != null)
            {
                var documentClass = currentItemAsDocumentProperties.Parent as DocumentClass;
                if (documentClass != null)
                {
                    foreach (var token in documentClass.GetTokens())
                    {
                        tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                    }
                    var obnevioDocumentClass = documentClass as IObnevioDocumentClass;
                    // The Fields submenu is added only when the class has at least one field. Its
                    // parent entry has a null token, so it acts purely as a container.
                    if (obnevioDocumentClass != null && obnevioDocumentClass.Fields.Count > 0)
                    {
                        var fieldsSubMenu = new List<ControlWithTokens.TokenListMenuItem>();
                        var fieldsMenu = new ControlWithTokens.TokenListMenuItem(Resources.Fields, null);
                        foreach (ObnevioItemProperties field in obnevioDocumentClass.Fields)
                        {
                            // Each field's token text comes from the resource format applied to
                            // the field name. The field name is also used as the display text.
                            var tokenString = string.Format(Resources.DynamicFieldsTokenFormat, field.Name);
                            fieldsSubMenu.Add(new ControlWithTokens.TokenListMenuItem(field.Name, tokenString));
                        }
                        fieldsMenu.SubMenu = fieldsSubMenu;
                        tokenList.Add(fieldsMenu);
                    }
                }
            }
            uxTokenControl.MenuTokenList = tokenList;
        }

        void UpdateValue(object sender, EventArgs e)
        {
            Save();
        }

        private void uxBrowseLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // we don't know what item this property comes from, traverse up the item tree until we find
            // a folder document class, to see if the specifed export folder under the parent folder exists
            ISessionItem documentClassNode = this.Context.Instance as ISessionItem;
            // For a folder, the search starts from the document class of its first child. An empty
            // folder keeps the folder itself as the starting point.
            if (documentClassNode != null && documentClassNode.ItemType == SessionItemType.Folder)
            {
                Folder folderItem = documentClassNode as Folder;
                if (folderItem.Count > 0)
                    documentClassNode = folderItem[0].DocumentClass;
            }
            // Climbs parents until it reaches a DocumentClass or runs out. If nothing is found, or
            // the class is not an IObnevioDocumentClass, the click does nothing.
            while (documentClassNode != null && documentClassNode.ItemType != SessionItemType.DocumentClass)
            {
                documentClassNode = documentClassNode.Parent;
            }
            IObnevioDocumentClass obnevioFolderDocClass = documentClassNode as IObnevioDocumentClass;
            if (obnevioFolderDocClass != null)
                obnevioFolderDocClass.BrowseForFolder();
        }

        protected override void OnReadOnlyChanged()
        {
            uxFolderPath.ReadOnly = base.ReadOnly;
            uxTokenControl.ShowTokenList = !base.ReadOnly;
            uxBrowseLink.Visible = !base.ReadOnly;
            // In read-only mode the link is hidden, so the control ends at the token control's
            // bottom plus margin. Otherwise it ends below the link.
            if (this.ReadOnly)
            {
                this.Height = (uxTokenControl.Bottom + Margin.Bottom);
            }
            else
            {
                this.Height = (uxBrowseLink.Bottom + Margin.Bottom);
            }
        }

        public override void Save()
        {
            // Setting Value raises OnValueChanged, which calls Load. Load then sees equal text and
            // leaves the box untouched.
            if (uxFolderPath.Text != (string)Value)
            {
                Value = uxFolderPath.Text;
                return;
            }
        }

        public override void Load()
        {
            // The text is replaced only when it differs from Value, so an unchanged value does not
            // disturb the caret or selection.
            if (uxFolderPath.Text != (string)Value)
            {
                int previousSelectionStart = uxFolderPath.SelectionStart;
                uxFolderPath.Text = (string)Value;
                // The old caret is clamped to the new text length. For example, with the caret at
                // 12 and new text 8 characters long, it lands at 8.
                uxFolderPath.SelectionStart = Math.Min(previousSelectionStart, uxFolderPath.Text.Length);
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Refreshes the text box after every value change, including those made by Save.
            Load();
        }

        public override void EditProperty()
        {
            // Selects the whole path before focusing, so typing replaces it.
            uxFolderPath.SelectAll();
            uxFolderPath.Select();
        }

        public override void EditValue()
        {
            // Value editing has no separate step here; it just moves on to the next property.
            SelectNextProperty();
        }

        public override Type ExpectedValueType
        {
            get
            {
                // Matches the string casts of Value in Save and Load.
                return typeof(string);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container only during an explicit dispose, before
            // the base class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderPathEditControl));
            this.uxFolderPath = new Obnevio.UI.SelneDorBox();
            this.uxBrowseLink = new Obnevio.UI.EvsaTroLabel();
            this.uxTokenControl = new Obnevio.UI.ControlWithTokens();
            this.uxTokenControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFolderPath
            // 
            this.uxFolderPath.AllowDrop = true;
            resources.ApplyResources(this.uxFolderPath, "uxFolderPath");
            this.uxFolderPath.Name = "uxFolderPath";
            this.uxFolderPath.Leave += new System.EventHandler(this.UpdateValue);
            // 
            // uxBrowseLink
            // 
            resources.ApplyResources(this.uxBrowseLink, "uxBrowseLink");
            this.uxBrowseLink.Name = "uxBrowseLink";
            this.uxBrowseLink.SpaceClicksLink = false;
            this.uxBrowseLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxBrowseLink_LinkClicked);
            // 
            // uxTokenControl
            // 
            resources.ApplyResources(this.uxTokenControl, "uxTokenControl");
            this.uxTokenControl.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenControl.Controls.Add(this.uxFolderPath);
            this.uxTokenControl.InputControl = this.uxFolderPath;
            this.uxTokenControl.MenuTokenList = ((System.Collections.Generic.List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>)(resources.GetObject("uxTokenControl.MenuTokenList")));
            this.uxTokenControl.Name = "uxTokenControl";
            this.uxTokenControl.RightToLeftLayout = false;
            this.uxTokenControl.ShowTokenDialogItem = false;
            this.uxTokenControl.ShowTokenList = true;
            this.uxTokenControl.TokenList = null;
            // 
            // FolderPathEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTokenControl);
            this.Controls.Add(this.uxBrowseLink);
            this.Name = "FolderPathEditControl";
            this.uxTokenControl.ResumeLayout(false);
            this.uxTokenControl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
