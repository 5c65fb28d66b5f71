/*
 * Edits one reflected property of the context instance through an EditPanelControlBase, inside a
 * PropertyEditPanelContainer. The constructor wires container events, registers services, loads
 * the current value into the edit control and assigns PropertyInfo, whose setter reads the
 * property's attributes for title, help text, category, collapse state and dependencies. Once the
 * container raises PropertiesCreated, each recorded dependency is matched to a sibling panel, and
 * while it is unmet the editor is disabled behind a message label. Edits flow from the edit
 * control's ValueChanged into the instance through the context's PropertyDescriptor and are
 * re-raised as PropertyValueChanged. The panel also acts as IServiceProvider and
 * IWindowsFormsEditorService for UI type editors, hosting drop-downs in a blocking message loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI.EditPanel;


namespace Obnevio.UI.Properties
{
	public partial class PropertyEditPanel : EditPanel.EditPanel, IServiceProvider, IWindowsFormsEditorService, ITitleBarRendererSupportable, IDisposable
	{
		private PropertyInfo propertyInfo;
		private ITypeDescriptorContext context;
		private PropertyEditPanelContainer container;
		private string description;
		private string helpTitle;
		private string helpBody;
        private List<HelpListItem> helpItems;
        /// <summary>
        /// Per-panel services, filled in the constructor and checked before the container's
        /// provider in GetService.
        /// </summary>
        private Dictionary<Type, object> services = new Dictionary<Type, object>();
		/// <summary>
		/// Taken from WizardIgnoreAttribute and exposed through SequentialModeIgnore; stays false
		/// when the attribute is absent.
		/// </summary>
		private bool sequentialModeIgnore;
        private SelectionStyle selectionStyle;
        /// <summary>
        /// Maps a triggering property name to its requirement. Keys must be unique, since
        /// Dictionary.Add throws ArgumentException on a repeated TriggeringProperty.
        /// </summary>
        private Dictionary<string, PropertyDependencyRequirement> dependencies = new Dictionary<string, PropertyDependencyRequirement>();

		public event EventHandler<PropertyValueChangedEventArgs> PropertyValueChanged;

        [
        SuppressMessage(
           "Microsoft.Usage", 
           "CA2214:DoNotCallOverridableMethodsInConstructors"
        ),
        SuppressMessage(
           "Microsoft.Usage", 
           "CA2214:DoNotCallOverridableMethodsInConstructors"
        )
        ]
        public PropertyEditPanel(System.Reflection.PropertyInfo propertyInfo, ITypeDescriptorContext context, PropertyEditPanelContainer container, EditPanelControlBase editControl) : base(container, editControl)
        {
            // Creates DependencyLabel before OnResize or SetDependency can touch it.
            InitializeComponent();
            
            this.SuspendLayout();

            this.container = container;
            // The selection handler updates title colors and focus; the creation handler resolves
            // dependencies once all sibling panels exist.
            this.container.SelectedPropertyChanged += PropertiesViewer_SelectedPropertyChanged;
            this.container.PropertiesCreated += PropertiesViewer_PropertiesCreated;
            
            this.context = context;
            
            // The theme is registered as a service only when the container has one.
            if (container.Theme != null)
            {
                services.Add(typeof(IPropertyEditPanelTheme), container.Theme);
            }
            services.Add(typeof(IWindowsFormsEditorService), this);
            services.Add(typeof(IReadOnlyService), container);

            // Setting Provider to this panel lets the edit control reach the services below
            // through IServiceProvider.GetService.
            editControl.Provider = this;
            editControl.Context = context;
            // Any exception from reading the property is swallowed, so the edit control keeps
            // whatever Value it already had.
            try
            {
                editControl.Value = propertyInfo.GetValue(context.Instance, null);
            }
            catch
            {
            }

            // Subscribing after the initial Value assignment keeps that load from reaching
            // EditControl_ValueChanged and writing back.
            editControl.ValueChanged += EditControl_ValueChanged;
            // The control's own ReadOnly flag is passed as the default for the container to decide
            // on.
            editControl.ReadOnly = this.container.IsPropertyReadOnly(propertyInfo, editControl.ReadOnly);

            // Hooks focus on the edit control and every nested child, so focusing any part of the
            // editor selects this panel.
            SubscribeToGotFocus(editControl, true);


            // Runs the attribute-reading setter; after this a different PropertyInfo can no longer
            // be assigned.
            PropertyInfo = propertyInfo;

            ShowHelp = false;

            ShowCloseButton = false;

            this.ResumeLayout(false);

            CalculateLayout(this.Width, true, false);
        }

		public ITypeDescriptorContext Context
		{
			get { return context; }
			set
			{
				// Propagates the new context to the edit control, then re-evaluates read-only
				// state through OnContextChanged.
				context = value; 
                EditControl.Context = value;
                OnContextChanged();
			}
		}


        /// <summary>
        /// The dependency resolution occurs in the constructor, which executes before
        /// this object has a chance to really have its Context set. Thus you need
        /// to override this method to hear when the Context is set so you can compute
        /// dependencies.
        /// </summary>
        protected virtual void OnContextChanged()
        {
        	// Read-only is recomputed only when all three are available; otherwise the current
        	// flag is left as is.
        	if (EditControl != null && container != null && propertyInfo != null)
        	{
        		EditControl.ReadOnly = container.IsPropertyReadOnly(propertyInfo, EditControl.ReadOnly);
        	}
        }

		public override int Rank
		{
			[DebuggerStepThrough]
			get { return base.Rank;}
			set 
			{ 
				base.Rank = value; 
				// Negative ranks leave the tab order alone: Rank = -1 keeps TabIndex, while Rank =
				// 3 sets TabIndex to 3.
				if (value >= 0)
				{
					TabIndex = value; 
				}
			}
		}

		public override string HelpTitle
		{
			get { return helpTitle; }
		}

		public override string HelpBody
		{
			get { 
				return helpBody; }
		}

        public override List<HelpListItem> HelpItems
        {
            get { return helpItems; }
        }

		public override bool SequentialModeIgnore
		{
			get { return sequentialModeIgnore; }
		}

        public SelectionStyle SelectionStyle
        {
            get { return selectionStyle; }
            set
            {
                selectionStyle = value;
                // Always and Never pin the title color; any other style leaves it to
                // PropertiesViewer_SelectedPropertyChanged.
                if (SelectionStyle == SelectionStyle.Always)
                {
                    this.TextColor = container.Theme.TitleSelectedTextColor;
                }
                else if (SelectionStyle == SelectionStyle.Never)
                {
                    this.TextColor = container.Theme.TitleTextColor;
                }
            }
        }

        [
        SuppressMessage(
           "Microsoft.Design", 
           "CA1062:Validate arguments of public methods"
        )]
        public PropertyInfo PropertyInfo
        {
        	[DebuggerStepThrough]
        	get { return propertyInfo; }
        	set
            {
                // Reassigning the same instance passes this check and reruns the attribute
                // processing; a different one throws.
                if (this.propertyInfo != null && this.propertyInfo != value)
                {
                    throw ER.NewArgumentException("PropertyInfo", Obnevio.ER.SetterOnlyWorksForConstructorCall, "PropertyInfo");
                }

                if (value == null) throw ER.NewArgumentNullException("value");
                this.propertyInfo = value;

				// Title is the DisplayName when non-empty, else the member name; a property Foo
				// marked [DisplayName("")] is titled "Foo".
				string flattenedName = "";
				object[] attributes = null;
				// Inherited attributes count because inherit is true, and only the first match is
				// used.
				attributes = this.propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					flattenedName = ((DisplayNameAttribute)attributes[0]).DisplayName;
				}
				if (string.IsNullOrEmpty(flattenedName))
				{
					flattenedName = this.propertyInfo.Name;
				}
				this.Text = flattenedName;
				
				attributes = this.propertyInfo.GetCustomAttributes(typeof(DescriptionAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					this.description = ((DescriptionAttribute)attributes[0]).Description;
				}
				// A missing or empty description falls back to a resource string.
				if (string.IsNullOrEmpty(description))
				{
					this.description = Resource.Properties_NoDescription;
				}

				this.HelpText = this.description;

				// Instructions and category default to an empty string when their attribute is
				// absent.
				string instructions = "";
				attributes = this.propertyInfo.GetCustomAttributes(typeof(InstructionsAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					instructions = ((InstructionsAttribute)attributes[0]).Instructions;
				}
				this.InstructionsText = instructions;

				string category = "";
				attributes = this.propertyInfo.GetCustomAttributes(typeof(CategoryAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					category = ((CategoryAttribute)attributes[0]).Category;
				}
				this.Category = category;

				// Collapsed is changed only when the attribute is present; otherwise the base
				// default stands.
				attributes = this.propertyInfo.GetCustomAttributes(typeof(DefaultCollapsedAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					this.Collapsed = ((DefaultCollapsedAttribute)attributes[0]).CollapsedByDefault;
				}

				// Every dependency attribute is only recorded here; wiring waits for
				// PropertiesCreated, when the sibling panels exist.
				attributes = this.propertyInfo.GetCustomAttributes(typeof(PropertyDependencyAttribute), true);
				if (attributes != null)
				{
					foreach (PropertyDependencyAttribute dependency in attributes)
					{
						dependencies.Add(dependency.TriggeringProperty, dependency.Requirement);
					}
				}

				attributes = this.propertyInfo.GetCustomAttributes(typeof(WizardIgnoreAttribute), true);
				if (attributes != null && attributes.Length > 0)
				{
					this.sequentialModeIgnore = ((WizardIgnoreAttribute)attributes[0]).Ignore;
				}
				this.UpdateHelpInfo();
			}
        }

		public List<PropertyEditPanel> TriggeringProperties
		{
			get
			{
				// Built fresh on each call, one entry per dependency in dictionary order; the
				// lookup result is added without filtering.
				List<PropertyEditPanel> props = new List<PropertyEditPanel>();
				foreach(KeyValuePair<string, PropertyDependencyRequirement> dependency in this.dependencies)
				{
					props.Add(container.GetProperty(dependency.Key));
				}
				return props;
			}
		}

		#region Helper Methods
        /// <summary>
        /// Breadth-first walk over the control and all its descendants, adding or removing the same
        /// three handlers on each. The ControlAdded and ControlRemoved handlers keep the hooks in
        /// step as children come and go.
        /// </summary>
        private void SubscribeToGotFocus(Control c, bool subscribe)
        {
            Queue<Control> controlsToSearch = new Queue<Control>();
            controlsToSearch.Enqueue(c);

            while (controlsToSearch.Count > 0)
            {
                Control currentControl = controlsToSearch.Dequeue();
                if (subscribe)
                {
                    currentControl.GotFocus += Control_GotFocus;
                    currentControl.ControlAdded += control_ControlAdded;
                    currentControl.ControlRemoved += control_ControlRemoved;
                }
                else
                {
                    currentControl.GotFocus -= Control_GotFocus;
                    currentControl.ControlAdded -= control_ControlAdded;
                    currentControl.ControlRemoved -= control_ControlRemoved;
                }

                foreach (Control child in currentControl.Controls)
                {
                    controlsToSearch.Enqueue(child);
                }
            }
        }

        /// <summary>
        /// Unhooks the whole removed subtree, so its focus no longer selects this panel.
        /// </summary>
        private void control_ControlRemoved(object sender, ControlEventArgs e)
        {
            SubscribeToGotFocus(e.Control, false);
        }

        private void control_ControlAdded(object sender, ControlEventArgs e)
        {
            SubscribeToGotFocus(e.Control, true);
        }

		/// <summary>
		/// Focus anywhere inside the editor selects this panel and scrolls the focused control into
		/// view.
		/// </summary>
		private void Control_GotFocus(object sender, EventArgs e)
		{
			container.SelectedProperty = this;
			container.ScrollPanelControlIntoView(sender as Control);
		}

		#endregion

		#region Overriden Properties And Methods 
		
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter opens the value editor only when the control is enabled, but it is consumed
			// either way and never reaches base processing.
			if (keyData == Keys.Enter)
			{
				if (EditControl != null && EditControl.Control.Enabled)
				{
					EditControl.EditValue();				
				}
				return true;
			}
			else if (keyData == (Keys.Control | Keys.E))
			{
				// Ctrl+E toggles the collapsed state.
				Collapsed = !Collapsed;
				return true;
			}
			return base.ProcessDialogKey (keyData);
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Keeps the overlay label covering the client area. The null check covers resizes
			// raised before InitializeComponent has created the label.
			if (DependencyLabel != null)
			{
				DependencyLabel.Bounds = ClientRectangle;
			}
		}

        protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			container.Focus();
			container.SelectedProperty = this;
		}
		
		protected override void OnHeaderMouseEnter(EventArgs e)
		{
			// While the pointer is over the header, the status bar shows the description; leaving
			// clears it.
			if(!string.IsNullOrEmpty(description))
			{
                BaseProject.SetStatusMessage(this, description);
			}
		}

		protected override void OnHeaderMouseLeave(EventArgs e)
		{
            BaseProject.SetStatusMessage();
		}

		#endregion

		#region GUI Handlers
		
		private void EditControl_ValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// Without a PropertyDescriptor nothing happens, not even the PropertyValueChanged
			// event.
			if (context != null && context.PropertyDescriptor != null)
			{
				// The effective read-only flag is the container's, unless the sending control opts
				// out through IgnoreContainerReadOnly.
				bool tempBool = container.ReadOnly;
				if (tempBool && sender is EditPanelControlBase && ((EditPanelControlBase)sender).IgnoreContainerReadOnly)
				{
					tempBool = false;
				}
				// Writes only when the value differs by object.Equals: if the instance holds 5 and
				// the new value is 5, SetValue is skipped.
				if (context.Instance != null && !tempBool && context.PropertyDescriptor != null && !object.Equals(context.PropertyDescriptor.GetValue(context.Instance), e.NewValue))
				{
					context.PropertyDescriptor.SetValue(context.Instance, e.NewValue);
				}
				// Raised even when the write was skipped for read-only or equal values, with the
				// edit control as sender.
				if (PropertyValueChanged != null) PropertyValueChanged(sender, e);
			}
		}
		
		private void PropertiesViewer_SelectedPropertyChanged(object sender, ChangedEventArgs<PropertyEditPanel> e)
		{
			// Deselection and selection recolor the title unless SelectionStyle pins the color.
			if (e.OldValue == this)
			{
				if (SelectionStyle != SelectionStyle.Always)
				{
					this.TextColor = container.Theme.TitleTextColor;
				}
			}
			else if (e.NewValue == this)
			{
				if (SelectionStyle != SelectionStyle.Never)
				{
					this.TextColor = container.Theme.TitleSelectedTextColor;
				}
				// Focus moves into this panel only when it is already inside the container, so
				// selecting programmatically does not pull focus in from elsewhere.
				if (container.ContainsFocus && !this.ContainsFocus)
				{
					// An expanded, enabled editor gets focus, through SetSelectionFocus when it
					// supports custom focus; otherwise the panel itself is focused.
					if (!Collapsed && EditControl != null && EditControl.Control != null && EditControl.Control.Enabled)
					{
                        ICustomSelectionFocus possibleICustomSelectionFocus = EditControl as ICustomSelectionFocus;
                        if (possibleICustomSelectionFocus != null)
                        {
                            possibleICustomSelectionFocus.SetSelectionFocus(false);
                        }
                        else
                        {
                            EditControl.Control.Focus();
                        }
					}
					else
					{
						Focus();
					}
				}
			}
		}

		private void PropertiesViewer_PropertiesCreated(object sender, EventArgs e)
		{						
			// Runs for each recorded dependency, skipping names with no matching panel or edit
			// control.
			foreach (KeyValuePair<string, PropertyDependencyRequirement> dependency in this.dependencies)
			{
				PropertyEditPanel propertyToWatch = container.GetProperty(dependency.Key);
				
				if (propertyToWatch != null && propertyToWatch.EditControl != null)
				{
					// Defaults to satisfied with no message, so a requirement other than IsSet or
					// IsValid enables the editor.
					bool temp = true;
					string temp2 = string.Empty;
					if (dependency.Value == PropertyDependencyRequirement.IsSet)
					{
						// For IsSet the watched value must be non-null now and after every
						// ValueChanged.
						propertyToWatch.EditControl.ValueChanged += Property_ValueChanged;
						temp = propertyToWatch.EditControl.Value != null;
						temp2 = temp ? String.Empty : string.Format(Resource.PropertyValidation_MustBeSet, propertyToWatch.Text, this.Text);
					}
					else if (dependency.Value == PropertyDependencyRequirement.IsValid && propertyToWatch.EditControl != null)
					{
						((IValidatable)propertyToWatch.EditControl).IsValidChanged += Property_IsValidChanged;
						// For IsValid the watched edit control must implement IValidatable,
						// because it is cast directly.
						temp = ((IValidatable)propertyToWatch.EditControl).IsValid;
						temp2 = temp ? String.Empty : string.Format(Resource.PropertyValidation_MustBeValid,
                            propertyToWatch.Text, this.Text);
					}
					// Each dependency calls SetDependency in turn, so the last one evaluated
					// decides: A unmet and then B met leaves the editor enabled.
					SetDependency(temp, temp2);
				}
			}
		}

		private void Property_ValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// The message names the watched property by the DisplayName of its descriptor in the
			// event context.
			bool temp = e.NewValue != null;
			string temp2 = temp ? string.Empty : 
                    string.Format(Resource.PropertyValidation_MustBeSet,
                    e.Context.PropertyDescriptor.DisplayName, this.Text);
			SetDependency(temp, temp2);
		}

		private void Property_IsValidChanged(object sender, EventArgs e)
		{
			bool temp = ((IValidatable)sender).IsValid;
			string temp2 = temp ? string.Empty : string.Format(Resource.PropertyValidation_MustBeValid,
                ((Obnevio.UI.EditPanel.EditPanelControlBase)sender).Context.PropertyDescriptor.DisplayName, this.Text);
            SetDependency(temp, temp2);
		}
		#endregion
		
		/// <summary>
		/// Unmet: the label covers the client area with the message and sits in front of the
		/// disabled editor. Met: it goes behind, takes the empty message and the editor is enabled.
		/// </summary>
		void SetDependency(bool dependencySatisfied, string message)
		{
			if (!dependencySatisfied)
			{
				DependencyLabel.Bounds = this.ClientRectangle;
				DependencyLabel.Text = message;
				EditControl.Control.Enabled = dependencySatisfied;
				DependencyLabel.BringToFront();
			}
			else
			{
				DependencyLabel.Bounds = this.ClientRectangle;
				DependencyLabel.SendToBack();
				DependencyLabel.Text = message;
				EditControl.Control.Enabled = dependencySatisfied;
			}
		}

        /// <summary>
        /// Wired to DependencyLabel clicks in the designer code, so clicking the overlay over a
        /// disabled editor still selects this panel.
        /// </summary>
        private void PropertyViewBase_MouseClick(object sender, MouseEventArgs e)
        {
            container.Focus();
            container.SelectedProperty = this;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (!string.IsNullOrEmpty(description))
			{
                BaseProject.SetStatusMessage(this, description);
			}
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            BaseProject.SetStatusMessage();
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
		{
			// Lookup order is the local map, then the container's provider, else null; asking for
			// IWindowsFormsEditorService returns this panel.
			if (this.services.ContainsKey(serviceType))
			{
				return this.services[serviceType];
			}
			else if (container != null && container.ServiceProvider != null)
			{
				return container.ServiceProvider.GetService(serviceType);
			}
			return null;
		}

		#endregion
		
		#region IWindowsFormsEditorService Members

		void IWindowsFormsEditorService.CloseDropDown()
		{
			// Only moves focus; the loop in DropDownControl ends only once the host is no longer
			// visible.
			Focus();
		}

		[
        SuppressMessage(
           "Microsoft.Usage", 
           "CA2202:Do not dispose objects multiple times"
        )
        ]
        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
			Form frm = FindForm();
			// The point below the edit control goes from parent coordinates to screen coordinates
			// and then to the form's client coordinates, where the host is placed.
			Point p = new Point(EditControl.Control.Left, EditControl.Control.Bottom);
			p = EditControl.Control.Parent.PointToScreen(p);
			p = frm.PointToClient(p);
        	// The host sizes to its content unless the editor is resizable, in which case the
        	// control is anchored on all sides to stretch with it.
        	DropDownHost ddh = new DropDownHost();
			ddh.AutoSize = true;
			ddh.Controls.Add(control);
			if (EditControl.IsResizable)
			{
				control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				ddh.AutoSize = false;
			}
			frm.Controls.Add(ddh);
			// The proposed bounds are passed through GetValidWindowBounds, and only the resulting
			// location is applied.
			Rectangle r = FormExtensions.GetValidWindowBounds(new Rectangle(p, ddh.Size), null);
			ddh.Location = r.Location;
			control.Focus();
			ddh.BringToFront();
			ddh.Show();
			// Pumps messages until the host is hidden, so the call returns only after the
			// drop-down closes, as UITypeEditor editing expects.
			while (ddh.Visible)
			{
				Application.DoEvents();
			}
			// Detaches the control and the host again, leaving the form's control list as it was.
			ddh.Controls.Remove(control);
			frm.Controls.Remove(ddh);
		}

		DialogResult IWindowsFormsEditorService.ShowDialog(System.Windows.Forms.Form dialog)
		{
			return dialog.ShowDialogRtl(this);
		}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			throw ER.NewNotImplementedException();
		}

		#endregion
		
		#region ITitleBarRendererSupportable Members

        int ITitleBarRendererSupportable.BorderWidth
        {
            get { return this.Border; }
        }
		
		Color ITitleBarRendererSupportable.BorderColor
		{
			get { return container.Theme.PanelBorderColor; }
		}
		
		Color ITitleBarRendererSupportable.BackColor
		{
			get
			{
				// Besides the back color, this getter syncs TextColor to the selection state each
				// time it is read, regardless of SelectionStyle.
				if (container.SelectedProperty == this)
				{
					if (this.TextColor != container.Theme.TitleSelectedTextColor)
					{
						this.TextColor = container.Theme.TitleSelectedTextColor;
					}
					return container.Theme.TitleSelectedBackColor;
				}
				else
				{
					if (this.TextColor != container.Theme.TitleTextColor)
					{
						this.TextColor = container.Theme.TitleTextColor;
					}
					return container.Theme.TitleBackColor;
				}
			}
		}

		Color ITitleBarRendererSupportable.GradientColor
		{
			get
			{
				if (container.SelectedProperty == this)
				{
					return container.Theme.TitleSelectedGradientColor;
				}
				else
				{
					return container.Theme.TitleGradientColor;
				}
			}
		}
		
		System.Drawing.Drawing2D.LinearGradientMode ITitleBarRendererSupportable.GradientMode
		{
			get { return System.Drawing.Drawing2D.LinearGradientMode.Horizontal; }
		}

		#endregion

		#region Private Member Methods

		private void UpdateHelpInfo()
        {
            // Resets all help data on each call; attributes are read with inherit false, so only
            // those declared on this property count.
            helpTitle = String.Empty;
			helpBody = String.Empty;
			helpItems = new List<HelpListItem>();
			if (this.propertyInfo != null)
			{
				object[] helpAttribute = this.propertyInfo.GetCustomAttributes(typeof(EditPanelHelpAttribute), false);
				if (helpAttribute != null && helpAttribute.Length > 0)
				{
					this.helpTitle = ((EditPanelHelpAttribute)helpAttribute[0]).Title;
					this.helpBody = ((EditPanelHelpAttribute)helpAttribute[0]).Text;  
				}

				object[] helpItemAttributes = this.propertyInfo.GetCustomAttributes(typeof(EditPanelHelpItemAttribute), false);
				foreach (EditPanelHelpItemAttribute attribute in helpItemAttributes)
				{
					this.helpItems.Add(new HelpListItem(attribute));
				}
				// Help items are ordered by HelpListItem.SortByRank.
				this.helpItems.Sort(HelpListItem.SortByRank);
			}
		}
        #endregion

        public override string ToString()
        {
            // Returns the reflected member name, not the display title shown in Text.
            if (this.propertyInfo != null)
            {
                return propertyInfo.Name;
            }
            return base.ToString();
        }
    }
    
}
