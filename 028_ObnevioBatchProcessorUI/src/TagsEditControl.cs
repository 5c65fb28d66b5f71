namespace Obnevio.BatchProcessor.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel;
    using Obnevio.UI;
    using Obnevio.UI.EditPanel;
    using Obnevio.ComponentModel;
    using EventArgs = System.EventArgs;
    using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

    /// <summary>
    /// Control to edit Tags
    /// </summary>
    public class TagsEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        /// <summary>
        /// Current Tags value the child controls were built for; UpdateValues compares it by
        /// reference with Value to decide whether to rebuild.
        /// </summary>
        Tags tags;
        /// <summary>
        /// Tags.TagsChanged as of the last rebuild; a different stamp on the same Tags object
        /// forces a rebuild.
        /// </summary>
        DateTime tagsChangedTime;

        readonly Image secureImage;
        readonly Image infoImage;
        readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();

        /// <summary>
        /// True while UpdateValues pushes store values into the child controls, so the check and
        /// comment handlers do not write those values back into the store.
        /// </summary>
        bool updating;
        bool showTags;
        string selectedTagCtl;
        string selectedTagCtlComponent;

        System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagsEditControl"/> class.
        /// </summary>
        public TagsEditControl()
        {
            this.InitializeComponent();

            Size iconSize = new Size(16, 16);
            // The icons are only needed to produce 16x16 bitmaps, so each is disposed as soon as
            // its bitmap is made.
            using (Icon icon = new Icon(Resources.InfoTag, iconSize))
            {
                this.infoImage = icon.ToBitmap();
            }
            using (Icon icon = new Icon(Resources.SecureTag, iconSize))
            {
                this.secureImage = icon.ToBitmap();
            }
        }

        /// <summary>
        /// Called when the panel is shown by the container control.
        /// </summary>
        public override void NotifyPanelShown()
        {
            // The first call only sets the flag; it neither rebuilds the controls nor calls the
            // base method.
            if (!this.showTags)
            {
                // Ignore the first invocation.
                this.showTags = true;
                return;
            }

            this.UpdateValues();
            base.NotifyPanelShown();
        }

        bool HasValueChanged(Object oldValue, Object newValue)
        {
            // IsEmpty is true for anything that is not a Tags with at least one tag, so past the
            // two checks below both values are non-empty Tags and the casts cannot yield null.
            var isOldValueEmpty = this.IsEmpty(oldValue);
            var isNewValueEmpty = this.IsEmpty(newValue);

            if (isOldValueEmpty && isNewValueEmpty)
            {
                return false;
            }

            // One of them is null, but not both (XOR)
            if ((!isOldValueEmpty && isNewValueEmpty) || (isOldValueEmpty && !isNewValueEmpty))
            {
                return true;
            }

            var oldTags = oldValue as Tags;
            var newTags = newValue as Tags;
            // Only tag names are compared, never comments: same count and every old name present
            // in the new store counts as unchanged, so a comment-only edit returns false.
            if (oldTags.TagValueStore.TagCount == newTags.TagValueStore.TagCount)
            {
                foreach (var tagName in oldTags.TagValueStore.TagNames)
                {
                    if (!newTags.TagValueStore.ContainsTag(tagName))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }
        bool IsEmpty(Object val)
        {
            if (val == null)
            {
                return true;
            }

            Tags tags = val as Tags;
            if ((tags == null) || (tags.TagValueStore == null) || (tags.TagValueStore.TagCount == 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes this control.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// Refreshes the value displayed on this control.
        /// </summary>
        public override void RefreshValue()
        {
            this.UpdateValues();
            base.RefreshValue();
        }

        void UpdateValues()
        {
            // Rebuild the child controls when Value is a different object, or when the same object
            // reports a new TagsChanged stamp.
            if (this.tags != null && this.tags == this.Value)
            {
                if (this.tags.TagsChanged != this.tagsChangedTime)
                {
                    this.UpdateTags();
                }
            }
            else
            {
                this.UpdateTags();
            }

            this.updating = true;

            // Clear every control first, then check only the tags present in the store, so a tag
            // missing from the store ends up unchecked with an empty comment.
            foreach (TagEditControl2 c in this.TagControls)
            {
                c.Checked = false;
                c.TagComment = string.Empty;
            }

            // Iterates over a copy of the names, so the store can change while the controls are
            // being updated.
            if (this.tags != null)
            foreach (string tagName in new List<string>(this.tags.TagValueStore.TagNames))
            {
                // Controls are looked up by Name, which UpdateTags sets to the definition's
                // invariant Name.
                TagEditControl2 c = this.Controls[tagName] as TagEditControl2;
                if (c != null)
                {
                    c.Checked = true;
                    c.TagComment = this.tags.TagValueStore[tagName];
                }
            }

            this.updating = false;
        }

        void TagCheckChanged(Object sender, EventArgs empty)
        {
            if (sender is TagEditControl2 tagCtl)
            {
                // enable or disable the comment textbox
                if (tagCtl.CommentEnabled != tagCtl.Checked)
                {
                    tagCtl.CommentEnabled = tagCtl.Checked;
                }

                if (!this.updating)
                {
                    this.tags.SetTagValue(tagCtl.Name, tagCtl.Checked, tagCtl.TagComment);
                }
            }
        }

        void UpdateTags()
        {
            try
            {
                this.SuspendLayout();


                bool showTagList = false;

                // On a null or non-Tags Value the method returns early; the finally block still
                // resumes layout, and Height and the existing controls stay as they were.
                this.tags = this.Value as Tags;
                if (this.tags == null)
                {
                    return;
                }

                this.tagsChangedTime = this.tags.TagsChanged;

                var currentTagsByTagDefinitionProperties = new Dictionary<TagProperties, TagEditControl2>();
                var checkChangedDelegate = new EventHandler(this.TagCheckChanged);
                var gotFocus = new EventHandler<Obnevio.EventArgs<Control>>(this.TagGotFocus);
                var tagCommentChanged = new EventHandler(this.TagCommentChanged);
                // Every tag control must hold a distinct, non-null TagProperties in Tag; otherwise
                // Dictionary.Add throws.
                foreach (TagEditControl2 tagControl in this.TagControls)
                {
                    currentTagsByTagDefinitionProperties.Add(tagControl.Tag as TagProperties, tagControl);
                }

                // Controls are stacked top to bottom in definition order, e.g. three 24px controls
                // sit at 0, 24 and 48, and the panel height becomes 72.
                var currentLocation = 0;


                if (this.tags.Definitions != null)
                {
                    foreach (TagProperties property in this.tags.Definitions)
                    {
                        if (currentTagsByTagDefinitionProperties.ContainsKey(property))
                        {
                            // Reuse the existing control
                            TagEditControl2 tagCtl = currentTagsByTagDefinitionProperties[property];
                            
                            currentLocation = this.PlaceTagControl(tagCtl, currentLocation);

                            // Whatever remains in the dictionary after this loop has no definition
                            // and is removed below.
                            currentTagsByTagDefinitionProperties.Remove(property);
                        }
                        else
                        {
                            TagEditControl2 tagCtl = this.CreateTagEditControl();
                            this.InitializeTagProperties(property, tagCtl);
                            tagCtl.Tag = property;
                            tagCtl.Name = property.Name;
                            tagCtl.Width = this.Width;
                            tagCtl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;

                            // Starts false, so new controls do not show the token list.
                            tagCtl.TokenControl.ShowTokenList = showTagList;

                            tagCtl.CheckedChanged += checkChangedDelegate;
                            tagCtl.GotFocus += gotFocus;
                            tagCtl.TagCommentChanged += tagCommentChanged;
                            tagCtl.TokenControl.ShowingMenu += TokenControl_ShowingMenu;


                            this.Controls.Add(tagCtl);
                            currentLocation = this.PlaceTagControl(tagCtl, currentLocation);
                        }
                    }

                    // Get rid of spare controls.
                    foreach (KeyValuePair<TagProperties, TagEditControl2> entry in currentTagsByTagDefinitionProperties)
                    {
                        TagEditControl2 tagCtl = entry.Value;

                        // These are new delegate instances, but delegates with the same target and
                        // method compare equal, so -= detaches the handlers added earlier.
                        tagCtl.CheckedChanged -= checkChangedDelegate;
                        tagCtl.GotFocus -= gotFocus;
                        tagCtl.TagCommentChanged -= tagCommentChanged;
                        tagCtl.TokenControl.ShowingMenu -= TokenControl_ShowingMenu;

                        this.Controls.Remove(tagCtl);
                    }
                }
                else
                {
                    // Each tag control takes its comment box with it when it is removed.
                    foreach (TagEditControl2 tagCtl in this.TagControls)
                    {
                        tagCtl.CheckedChanged -= checkChangedDelegate;
                        tagCtl.GotFocus -= gotFocus;
                        tagCtl.TagCommentChanged -= tagCommentChanged;
                        tagCtl.TokenControl.ShowingMenu -= TokenControl_ShowingMenu;

                        this.Controls.Remove(tagCtl);
                    }
                }

                // The panel height is the sum of the child heights, which is 0 when there are no
                // definitions.
                this.Height = currentLocation;
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Rebuilds the token menu each time it opens: session tokens first, then document class
        /// tokens. When the session does not support tokens the menu gets an empty list.
        /// </summary>
        private static void TokenControl_ShowingMenu(object sender, CancelEventArgs e)
        {
            var control = sender as ControlWithTokens;

            var tokenList = new List<ControlWithTokens.TokenListMenuItem>();

            var ss = BPManager.Instance.CurrentSession as ISupportTokens;

            if (ss != null)
            {
                foreach (var token in ss.GetTokens())
                {
                    tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                }

                var properties = BPManager.Instance.CurrentItem as BPDocumentProperties;
                if (properties != null)
                {
                    var docClass = properties.Parent as DocumentClass;

                    if (docClass != null)
                    {
                        foreach (var token in docClass.GetTokens())
                        {
                            tokenList.Add(new ControlWithTokens.TokenListMenuItem(token.DisplayName, token.Name));
                        }
                    }
                }
            }


            if (control != null)
            {
                control.MenuTokenList = tokenList;
            }
        }

        /// <summary>
        /// Creates the control that edits one tag.
        /// </summary>
        protected virtual TagEditControl2 CreateTagEditControl()
        {
            return new TagEditControl2();
        }

        /// <summary>
        /// The tag controls among the children, which also hold each tag's comment box.
        /// </summary>
        List<TagEditControl2> TagControls
        {
            get
            {
                var tagControls = new List<TagEditControl2>();
                foreach (Control child in this.Controls)
                {
                    if (child is TagEditControl2 tagCtl)
                        tagControls.Add(tagCtl);
                }
                return tagControls;
            }
        }

        /// <summary>
        /// Puts the tag control at the location and its comment box under it; returns the location
        /// below both.
        /// </summary>
        int PlaceTagControl(TagEditControl2 tagCtl, int location)
        {
            tagCtl.Location = new Point(0, location);
            tagCtl.TokenControl.Location = new Point(20, tagCtl.Bottom + 3);
            return location + tagCtl.GetHeight(this.Width);
        }

        void InitializeTagProperties(TagProperties property, TagEditControl2 tagCtl)
        {
            this.toolTip.SetToolTip(tagCtl, property.Description);
            tagCtl.TagName = property.DisplayName;
            tagCtl.TagProperties = property;
            // Any tag type other than Informational gets the secure image.
            tagCtl.TagImage = (property.TagType == TagType.Informational) ? this.infoImage : this.secureImage;
        }

        void TagGotFocus(Object sender, Obnevio.EventArgs<Control> e)
        {
            EditPanel editPanel = this.Parent as EditPanel;
            if (editPanel != null)
            {
                EditPanelContainer container = editPanel.EditPanelContainer;
                if (container != null)
                {
                    container.ScrollPanelControlIntoView(sender as Control);
                }
            }

            TagEditControl2 control = sender as TagEditControl2;
            if (control != null)
            {
                // Remembers the focused tag and its inner control by name, so Save and
                // SetSelectionFocus can return to them later.
                this.selectedTagCtl = control.Name;
                this.selectedTagCtlComponent = e.Value.Name;
            }
        }

        void TagCommentChanged(Object sender, EventArgs e)
        {
            if (!this.updating)
            {
                if (sender is TagEditControl2 control)
                {
                    // Editing a comment records the tag as set with that comment.
                    this.tags.SetTagValue(control.TagProperties.Name, true, control.TagComment);
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.Forms.Control.OnLoad"/> event.
        /// </summary>
        /// <param name="e">An that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            EditPanel editPanel = this.Parent as EditPanel;
            if (editPanel != null)
            {
                editPanel.IsScrollablePanel = false;
            }

            if (this.tags != null)
            {
                this.ReadOnly = this.tags.IsReadOnly;
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Saves changes to the property.
        /// </summary>
        public override void Save()
        {
            // Only the tag that last had focus is written; unchecking it also clears its stored
            // comment.
            if (!String.IsNullOrEmpty(this.selectedTagCtl) && this.Controls.ContainsKey(this.selectedTagCtl))
            {
                TagEditControl2 tagCtl = this.Controls[this.selectedTagCtl] as TagEditControl2;

                if (tagCtl.Checked)
                {
                    this.tags.SetTagValue(tagCtl.TagProperties.Name, true, tagCtl.TagComment);
                }
                else
                {
                    this.tags.SetTagValue(tagCtl.TagProperties.Name, false, string.Empty);
                }
            }
        }

        /// <summary>
        /// Loads the property into the control.
        /// </summary>
        public override void Load()
        {
            if (this.tags != null)
            {
                this.ReadOnly = this.tags.IsReadOnly;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Obnevio.Configuration.PanelProperty.ValueChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="Obnevio.Configuration.PropertyValueChangedEventArgs"/>
        /// that contains the event data.</param>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Load runs before the modified check so the read-only state follows the new value.
            this.Load();

            var storedObject = BPManager.Instance.CurrentItem as IStorageItem;

            if (storedObject != null)
            {
                // The current item is marked modified only when the set of tag names differs; see
                // HasValueChanged.
                if (this.HasValueChanged(e.OldValue, e.NewValue))
                {
                    storedObject.MarkModified();
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="E:Obnevio.Configuration.PanelProperty.ReadOnlyChanged"/> event.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Edits the associated property on the associated control.
        /// </summary>
        public override void EditProperty()
        {
            this.SetSelectionFocus(false);
        }

        /// <summary>
        /// Edits the value associated with the property on the associated control.
        /// </summary>
        public override void EditValue()
        {
            this.SelectNextProperty();
        }

        /// <summary>
        /// Gets the type of values expected by this control.
        /// </summary>
        /// <value>The type of values expected by this control.</value>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(Tags);
            }
        }

        /// <summary>
        /// Sets this SelectionFocus on the control.
        /// </summary>
        /// <param name="fromBack">because this is a group box with 2 controls first control of this groupbox isn't graphically 
        /// the next control after the property that was selected. But for the controls to navigate correctly the 
        /// next control has to be the first control. The first control therefore has a tab order of 1
        /// and depending on whether the selection was made by going from back to this control or forward
        /// we set the selection accordingly. If a custom selection has not been made we just set the focus on the
        /// first control to the default</param>
        public void SetSelectionFocus(bool fromBack)
        {
            // Prefer the tag and inner component that last had focus; otherwise fall back to the
            // first child.
            if (!String.IsNullOrEmpty(this.selectedTagCtl) && this.Controls.ContainsKey(this.selectedTagCtl))
            {
                TagEditControl2 tagCtl = this.Controls[this.selectedTagCtl] as TagEditControl2;
                tagCtl.SetFocus(this.selectedTagCtlComponent);
            }
            else if (this.Controls.Count > 0 && this.Controls[0] is TagEditControl2)
            {
                ((TagEditControl2)this.Controls[0]).SetFocus(String.Empty);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref='System.Windows.Forms.Control'/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(TagsEditControl));
            SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            DoubleBuffered = true;
            Name = "TagsEditControl";
            ResumeLayout(false);
        }

        #endregion
    }
}
