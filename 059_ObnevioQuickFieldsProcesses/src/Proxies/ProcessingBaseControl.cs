/*
 * Base WinForms control for the configuration panels of post processes shown inside a setup
 * dialog. It owns a delete button whose clicks become the DeleteClicked event, and an IsValid flag
 * that raises IsValidChanged only when the value actually changes. Derived panels override the
 * virtual hooks (Action, Activate, Validate, OnMetadataRefreshed, OnConnectionChanged), whose
 * defaults do nothing or allow everything. A list of date, name and path tokens and a lowercase
 * list of their names are built once and shared by all instances. The parent dialog is held
 * weakly. It is used to flag the dialog as modified and to wait, behind a modal message box, until
 * fields or tags have loaded.
 */
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.BatchProcessor.UI;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public class ProcessingBaseControl : UserControl
    {
        /// <summary>
        /// Static and built on first read of BaseTokens, so every instance of every derived control
        /// shares the same items.
        /// </summary>
        private static List<TokenListMenuItem> baseTokens;
        /// <summary>
        /// Lowercased, non-empty string values of the base tokens and of their submenus, filled by
        /// ExtractTokenNames; stays null until TokenNames is first read.
        /// </summary>
        private static List<string> tokenNames;
        private static Image image;
        /// <summary>
        /// Null until the second constructor or the ParentDialog getter sets it.
        /// </summary>
        private System.WeakReference parentDialog;

        private bool hideDeleteButton;
        private IContainer components;
        private FlatButton uxDelete;
        /// <summary>
        /// Starts true, so a control that never validates counts as valid, and setting true first
        /// raises no event.
        /// </summary>
        private bool isValid = true;

        public event EventHandler IsValidChanged;
        public event EventHandler DeleteClicked;

        /// <summary>
        /// Intended to be overriden by the proxy class for this control. This is the action
        /// that will be added to the workflow's project automatically when this proxy is added.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual SELDEVEXPostProcessBase Action
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // Guards the event so that assigning the current value again notifies no one.
                if (isValid != value)
                {
                    isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        /// <summary>
        /// If this is true, the config UI will add this post process if it's available to be added,
        /// even if the user doesn't click it.
        /// </summary>
        public bool ActivateBeforeAdding
        {
            get;
            protected set;
        }

        internal static Image Image
        {
            get
            {
                if (image == null)
                {
                    // Loaded from the resources once and then reused for every label passed to
                    // SetImage.
                    image = Resources.Bullet;
                }
                return image;
            }
        }

        protected static ReadOnlyCollection<TokenListMenuItem> BaseTokens
        {
            get
            {
                if (baseTokens == null)
                {
                    baseTokens = new List<TokenListMenuItem>();
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXDateToken, "Date"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXTimeToken, "Time"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXDateTimeToken, "DateTime"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXNameToken, "Name"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXUserToken, "Username"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXComputerToken, "Computer Name"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXPathToken, "Path"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXSourcePathToken, "Source Path"));
                    baseTokens.Add(new TokenListMenuItem(Resources.SELDEVEXTemplateNameToken, "TemplateName"));
                }
                // Callers get a read-only wrapper over the shared list, so they cannot add to or
                // remove the cached tokens.
                return baseTokens.AsReadOnly();
            }
        }

        protected static ReadOnlyCollection<string> TokenNames
        {
            get
            {
                if (tokenNames == null)
                {
                    // Must be assigned before the call below, because ExtractTokenNames appends
                    // straight to this static field and would throw on a null list.
                    tokenNames = new List<string>();
                    // Only the base tokens are walked here; reading BaseTokens also builds them if
                    // they do not exist yet.
                    ExtractTokenNames(BaseTokens);
                }
                return tokenNames.AsReadOnly();
            }
        }

        /// <summary>
        /// Held weakly so this control does not keep the dialog alive. When unset or collected, it
        /// is looked up again through FindForm, and it stays null while the control is not hosted
        /// on an SELDEVEXSetupDialog.
        /// </summary>
        protected SELDEVEXSetupDialog ParentDialog
        {
            get
            {
                // Re-finds the form when no reference was ever stored or its target has been
                // collected; if the form is not a setup dialog, the old reference is left as it
                // was.
                if (parentDialog == null || !parentDialog.IsAlive)
                {
                    SELDEVEXSetupDialog p = FindForm() as SELDEVEXSetupDialog;
                    if (p != null)
                    {
                        parentDialog = new WeakReference(p);
                    }
                }

                // Checked again because the lookup above may have found nothing, leaving a null or
                // dead reference.
                if (parentDialog != null && parentDialog.IsAlive)
                {
                    return (SELDEVEXSetupDialog)parentDialog.Target;
                }
                else
                {
                    return null;
                }
            }
        }

        protected bool HideDeleteButton
        {
            get
            {
                return hideDeleteButton;
            }

            set
            {
                hideDeleteButton = value;
                // Relies on uxDelete already existing, which the constructor guarantees by calling
                // InitializeComponent first.
                uxDelete.Visible = !hideDeleteButton;
            }
        }

        public ProcessingBaseControl()
        {
            this.InitializeComponent();
            // The largest tab index keeps the delete button last in tab order, after any controls
            // a derived class adds.
            this.uxDelete.TabIndex = int.MaxValue;
            if (!this.DesignMode)
            {
                // At run time this replaces the ControlDark background set in InitializeComponent.
                this.uxDelete.BackColor = Color.Transparent;
            }
            // The icon is requested at 16 by 16 and converted to a separate bitmap, so disposing
            // the icon here leaves the button image intact.
            using (Icon deleteIcon = new Icon(Resources.DeleteIcon, 16, 16))
            {
                this.uxDelete.Image = deleteIcon.ToBitmap();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentDialog">The dialog that will contain this control.</param>
        public ProcessingBaseControl(SELDEVEXSetupDialog parentDialog)
            : this()
        {
            // Seeds the weak reference so ParentDialog works before the control sits on a form; a
            // null argument gives a dead reference, and the getter then falls back to FindForm.
            this.parentDialog = new System.WeakReference(parentDialog);
        }

        /// <summary>
        /// Called when the user clicks this control. Determines if it's OK for the
        /// control to be added to the setup dialog.
        /// </summary>
        /// <returns>true if the control should be added to the dialog</returns>
        public virtual bool Activate()
        {
            // By default every panel may be added.
            return true;
        }

        public virtual void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
        }

        public virtual void OnConnectionChanged()
        {
        }

        /// <summary>
        /// Walks the tree depth first, recursing into submenus, and appends to the shared
        /// tokenNames list; for example, "Source Path" is stored as "source path". Duplicates are
        /// kept, and an item whose value is not a string is skipped while its submenu is still
        /// visited.
        /// </summary>
        protected static void ExtractTokenNames(ReadOnlyCollection<TokenListMenuItem> tokens)
        {
            foreach (TokenListMenuItem item in tokens)
            {
                if (item.Value is string && !string.IsNullOrEmpty((string)item.Value))
                {
                    tokenNames.Add(((string)item.Value).ToLowerInvariant());
                }

                if (item.SubMenu != null)
                {
                    ExtractTokenNames(item.SubMenu.AsReadOnly());
                }
            }
        }

        protected void SetImage(Label label)
        {
            // AutoSize is turned off so the manual widening below sticks.
            label.AutoSize = false;
            label.ImageAlign = ContentAlignment.MiddleLeft;
            label.TextAlign = ContentAlignment.MiddleRight;

            label.Image = Image;
            // Widens the label by the bullet width plus a 3-pixel gap so the right-aligned text is
            // not covered; a 100-pixel label with a 16-pixel image becomes 119 pixels wide.
            label.Width += label.Image.Width + 3;
        }

        /// <summary>
        /// Should be overridden in derived classes to validate the settings the user has selected.
        /// </summary>
        protected virtual void Validate()
        {
        }

        /// <summary>
        /// Event raiser for the IsValidChanged event.
        /// Called whenever the validity of this control changes.
        /// 
        /// Derived classes should override this instead of listening in to the event themselves.
        /// </summary>
        protected virtual void OnIsValidChanged()
        {
            // The null check covers the case of no subscribers.
            if (this.IsValidChanged != null)
            {
                this.IsValidChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDeleteClicked()
        {
            if (this.DeleteClicked != null)
            {
                this.DeleteClicked(this, EventArgs.Empty);
            }
        }

        protected void MarkModified()
        {
            // Does nothing when the control is not hosted on a setup dialog.
            SELDEVEXSetupDialog setupDialog = this.ParentDialog;
            if (setupDialog != null)
            {
                setupDialog.MarkModified();
            }
        }

        /// <summary>
        /// Returns true at once if the metadata is already loaded. Otherwise it shows a modal box
        /// while a background worker loops until loading finishes, and returns true only if the box
        /// closed with OK, that is, when the worker finished rather than the user cancelling.
        /// </summary>
        protected bool ShowWaitingForMetadataDialog(bool forTags)
        {
            if (this.HasMetadataFinishedLoading(forTags))
            {
                return true;
            }

            using (LfMessageBoxForm box = new LfMessageBoxForm())
            {
                box.Text = BaseProject.Name;
                box.Message = forTags ? Resources.SELDEVEX_WaitingForTags : Resources.SELDEVEX_WaitingForFields;
                box.Configure(LfMessageBoxConfiguration.DelayedCancel);

                BackgroundWorker bx = new BackgroundWorker();
                bx.DoWork += delegate (object sender, DoWorkEventArgs e)
                {
                    while (!this.HasMetadataFinishedLoading(forTags))
                    {
                        Application.DoEvents();
                    }
                };

                bx.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                {
                    // Setting DialogResult closes the modal box, ending ShowDialog below with OK.
                    box.DialogResult = DialogResult.OK;
                };

                bx.RunWorkerAsync(box);

                // Blocks until either the worker completes or the user cancels the box.
                return box.ShowDialog() == DialogResult.OK;
            }
        }

        private bool HasMetadataFinishedLoading(bool forTags)
        {
            SELDEVEXSetupDialog p = this.ParentDialog;
            if (p != null)
            {
                if (forTags)
                {
                    return p.AreTagsLoaded;
                }
                else
                {
                    return p.AreFieldsLoaded;
                }
            }
            else
            {
                // With no parent dialog there is nothing to wait for, so the metadata counts as
                // loaded and the wait above ends at once.
                return true;
            }
        }

        private void HandleDelete_Click(object sender, EventArgs e)
        {
            this.OnDeleteClicked();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the delete button and applies this class's resources to it and to the control,
        /// then wires its Click to HandleDelete_Click, which raises DeleteClicked.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProcessingBaseControl));
            this.uxDelete = new FlatButton();
            this.SuspendLayout();
            // 
            // uxDelete
            // 
            resources.ApplyResources(this.uxDelete, "uxDelete");
            this.uxDelete.BackColor = SystemColors.ControlDark;
            this.uxDelete.DisabledAlpha = 200;
            this.uxDelete.Name = "uxDelete";
            this.uxDelete.RightToLeftLayout = false;
            this.uxDelete.Click += new EventHandler(this.HandleDelete_Click);
            // 
            // ProcessingBaseControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxDelete);
            this.Name = "ProcessingBaseControl";
            this.ResumeLayout(false);
        }
    }
}
