/*
 * Shows a summary of the SourceInformation held as the panel's Value, with one row each for source
 * type, host or database, and authentication. Each Formatted property builds its row's text, and
 * Load writes those texts into the labels. Load runs again whenever the context or the value
 * changes. The configure link hands the value to a designer. When that designer reports a change,
 * the owning PropertyEditPanelContainer is told to update the property. The control's height
 * follows the wrapped host text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio;
using Obnevio.Project.Data.Design;
using System.Resources;

namespace Obnevio.Project.Data.UI
{
    /// <summary>
    /// An edit panel control for managing a SourceInformation object.
    /// </summary>
    public class DataSourceEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Cached designer, cleared in OnContextChanged so the next access looks it up again for
        /// the new context.
        /// </summary>
        private IDesigner designer;
        private IContainer components;
        private Label uxTypeLabel;
        private Label uxHostLabel;
        private Label uxAuthenticationLabel;
        private Label uxSourceType;
        private AutoSizingLabel uxHostName;
        private Label uxAuthentication;
        private Obnevio.UI.EvsaTroLabel uxConfigureSource;

        /// <summary>
        /// Constructs a new DataSourceEditControl.
        /// </summary>
        public DataSourceEditControl()
        {
            InitializeComponent();
            // The host label wraps, so when its height changes the whole control is resized to
            // fit.
            this.uxHostName.HeightChanged += new EventHandler<ChangedEventArgs<Int32>>(this.HandleHostNameHeightChanged);
        }

        /// <summary>
        /// Calculates the minimum height needed to display the contents of the control.
        /// </summary>
        /// <param name="proposedWidth">The width the control will have.</param>
        /// <returns>The height needed to show the existing contents.</returns>
        public override int GetHeight(int proposedWidth)
        {
            // Sums the stacked rows, each label's height plus its margins. Only the host row
            // depends on width, and it is measured 78 pixels narrower than proposed, so a
            // proposedWidth of 300 measures the host text at 222.
            int height = this.uxSourceType.Height + this.uxSourceType.Margin.Bottom;
            height += this.uxHostName.Margin.Vertical + this.uxHostName.GetHeight(proposedWidth - 78);
            height += this.uxAuthentication.Margin.Vertical + this.uxAuthentication.Height;
            height += this.uxConfigureSource.Margin.Top + this.uxConfigureSource.Height;
            return height;
        }

        /// <summary>
        /// Returns the SourceInformation of the control.
        /// </summary>
        protected virtual SourceInformation SourceInformation
        {
            get
            {
                // A null Value gives null here. Load checks for null before reading the Formatted
                // properties, which dereference this.
                return (SourceInformation)this.Value;
            }
        }

        /// <summary>
        /// Returns the designer for this control.
        /// </summary>
        protected virtual IDesigner EditControlDesigner
        {
            get
            {
                if (this.designer == null)
                {
                    // Looked up on first use and reused until OnContextChanged clears it.
                    this.designer = EditControlDesignHelper.FindDesignerInterface<IDesigner>(this, typeof(Designer));
                }

                return this.designer;
            }
        }

        protected virtual string FormattedSourceType
        {
            get
            {
                DataSourceType sourceType = this.SourceInformation.DsnSource;

                // SourceList combines the source type with the DSN type name, and Manual shows
                // fixed text. Any other kind uses the adapter's display name if an adapter is set,
                // otherwise not specified.
                if (sourceType == DataSourceType.SourceList)
                {
                    return string.Format(Obnevio.Project.Data.UI.Resources.SourceTypeFormat,
                        AttributeHelper.GetEnumDisplayName(sourceType),
                        AttributeHelper.GetEnumDisplayName(this.SourceInformation.DsnType));
                }
                else if (sourceType == DataSourceType.Manual)
                {
                    return Obnevio.Project.Data.UI.Resources.ManualConnString;
                }
                else if (this.SourceInformation.AdapterType != null)
                {
                    return string.Format(Obnevio.Project.Data.UI.Resources.SourceTypeFormat,
                        AttributeHelper.GetEnumDisplayName(sourceType),
                        this.SourceInformation.AdapterType.DisplayName);
                }
                else
                {
                    return Obnevio.Project.Data.UI.Resources.NotSpecified;
                }
            }
        }

        protected virtual string FormattedHostName
        {
            get
            {
                // SourceList shows the host name, and Manual describes the custom adapter. Server
                // shows the database on the host, or the database alone when the host is empty.
                // Filesystem and MicrosoftOffice show the database name. Any case that returns
                // nothing above falls through to not specified, such as SourceList with an empty
                // host or Server with an empty database.
                if (this.SourceInformation.DsnSource == DataSourceType.SourceList)
                {
                    if (!string.IsNullOrEmpty(this.SourceInformation.HostName))
                    {
                        return this.SourceInformation.HostName;
                    }
                }
                else if (this.SourceInformation.DsnSource == DataSourceType.Manual)
                {
                    if (this.SourceInformation.CustomAdapter == null)
                    {
                        return Obnevio.Project.Data.UI.Resources.NotSpecified;
                    }
                    else if (this.SourceInformation.CustomAdapter.IsNotFoundProvider)
                    {
                        return Obnevio.Project.Data.UI.Resources.ProviderNotFound;
                    }
                    else
                    {
                        return this.SourceInformation.CustomAdapter.Description;
                    }
                }
                else if (this.SourceInformation.LocationType == LocationType.Server)
                {
                    if (!string.IsNullOrEmpty(this.SourceInformation.HostName) &&
                        !string.IsNullOrEmpty(this.SourceInformation.DatabaseName))
                    {
                        return string.Format(Obnevio.Project.Data.UI.Resources.HostFormat, this.SourceInformation.DatabaseName, this.SourceInformation.HostName);
                    }
                    else if (string.IsNullOrEmpty(this.SourceInformation.HostName) && !string.IsNullOrEmpty(this.SourceInformation.DatabaseName))
                    {
                        return this.SourceInformation.DatabaseName;
                    }
                }
                else if (this.SourceInformation.LocationType == LocationType.Filesystem || this.SourceInformation.LocationType == LocationType.MicrosoftOffice)
                {
                    return this.SourceInformation.DatabaseName;
                }

                return Obnevio.Project.Data.UI.Resources.NotSpecified;
            }
        }

        protected virtual string FormattedAuthentication
        {
            get
            {
                if (this.SourceInformation != null)
                {
                    // Manual connection strings and sources needing no authentication show not
                    // applicable. SSPI shows Windows authentication, and anything else shows the
                    // stored user name.
                    if (this.SourceInformation.HasManualConnectionString || !this.SourceInformation.RequiresAuthentication)
                    {
                        return Obnevio.Project.Data.UI.Resources.AuthNotApplicable;
                    }
                }

                if (this.SourceInformation != null && this.SourceInformation.UseSSPI)
                {
                    return Obnevio.Project.Data.UI.Resources.WindowsAuthentication;
                }

                return this.SourceInformation.UserName;
            }
        }

        public override void Load()
        {
            if (this.SourceInformation != null)
            {
                this.uxHostName.Text = this.FormattedHostName;
                // The caption reads Provider when HasManualConnectionString is true and Database
                // otherwise.
                this.uxHostLabel.Text = this.SourceInformation.HasManualConnectionString ? Obnevio.Project.Data.UI.Resources.Provider : Obnevio.Project.Data.UI.Resources.Database;
                this.uxSourceType.Text = this.FormattedSourceType;
                this.uxAuthentication.Text = this.FormattedAuthentication;
            }
            else
            {
                // With no value every row shows not specified and the caption falls back to
                // Database.
                this.uxHostLabel.Text = Obnevio.Project.Data.UI.Resources.Database;
                this.uxHostName.Text = Obnevio.Project.Data.UI.Resources.NotSpecified;
                this.uxSourceType.Text = Obnevio.Project.Data.UI.Resources.NotSpecified;
                this.uxAuthentication.Text = Obnevio.Project.Data.UI.Resources.NotSpecified;
            }

            // The base load runs only after all labels hold their new text.
            base.Load();
        }

        protected override void OnContextChanged()
        {
            // Cleared before the base handler runs so the designer is resolved against the new
            // context.
            this.designer = null;
            base.OnContextChanged();
            // Enabled only inside a PropertyEditPanelContainer with a property descriptor and when
            // not read-only. The cast and descriptor access in HandleConfigureSourceClicked depend
            // on these conditions. OnReadOnlyChanged repeats the same rule.
            this.uxConfigureSource.Enabled = this.Context != null &&
                this.Context.Container is Obnevio.UI.Properties.PropertyEditPanelContainer &&
                this.Context.PropertyDescriptor != null && !this.ReadOnly;
            // Reload so the labels reflect the value seen through the new context.
            this.Load();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every value change rebuilds all label texts.
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxConfigureSource.Enabled = this.Context != null &&
                this.Context.Container is Obnevio.UI.Properties.PropertyEditPanelContainer &&
                this.Context.PropertyDescriptor != null && !this.ReadOnly;
            base.OnReadOnlyChanged();
        }

        protected virtual void HandleConfigureSourceClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A true result makes the container update the property by its descriptor's name. The
            // default Designer returns false, so with it nothing is updated.
            if (this.EditControlDesigner.DoConfigureSource(this.SourceInformation))
            {
                ((Obnevio.UI.Properties.PropertyEditPanelContainer)this.Context.Container).UpdatePropertyValue(this.Context.PropertyDescriptor.Name);
            }
        }

        private void HandleHostNameHeightChanged(object sender, ChangedEventArgs<Int32> e)
        {
            // Uses the current width because only the host row's height depends on width.
            this.Height = this.GetHeight(this.Width);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceEditControl));
            this.uxTypeLabel = new System.Windows.Forms.Label();
            this.uxHostLabel = new System.Windows.Forms.Label();
            this.uxAuthenticationLabel = new System.Windows.Forms.Label();
            this.uxSourceType = new System.Windows.Forms.Label();
            this.uxHostName = new AutoSizingLabel();
            this.uxAuthentication = new System.Windows.Forms.Label();
            this.uxConfigureSource = new Obnevio.UI.EvsaTroLabel();
            this.SuspendLayout();
            resources.ApplyResources(this.uxTypeLabel, "uxTypeLabel");
            this.uxTypeLabel.Name = "uxTypeLabel";
            resources.ApplyResources(this.uxHostLabel, "uxHostLabel");
            this.uxHostLabel.Name = "uxHostLabel";
            resources.ApplyResources(this.uxAuthenticationLabel, "uxAuthenticationLabel");
            this.uxAuthenticationLabel.Name = "uxAuthenticationLabel";
            resources.ApplyResources(this.uxSourceType, "uxSourceType");
            this.uxSourceType.AutoEllipsis = true;
            this.uxSourceType.Name = "uxSourceType";
            resources.ApplyResources(this.uxHostName, "uxHostName");
            ((System.Windows.Forms.Label)(this.uxHostName)).AutoEllipsis = true;
            this.uxHostName.Name = "uxHostName";
            resources.ApplyResources(this.uxAuthentication, "uxAuthentication");
            this.uxAuthentication.AutoEllipsis = true;
            this.uxAuthentication.Name = "uxAuthentication";
            resources.ApplyResources(this.uxConfigureSource, "uxConfigureSource");
            this.uxConfigureSource.Name = "uxConfigureSource";
            this.uxConfigureSource.TabStop = true;
            this.uxConfigureSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleConfigureSourceClicked);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxConfigureSource);
            this.Controls.Add(this.uxAuthentication);
            this.Controls.Add(this.uxHostName);
            this.Controls.Add(this.uxSourceType);
            this.Controls.Add(this.uxAuthenticationLabel);
            this.Controls.Add(this.uxHostLabel);
            this.Controls.Add(this.uxTypeLabel);
            this.Name = "DataSourceEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #region Public Classes

        /// <summary>
        /// Default designer for use with the DataSourceEditControl.
        /// </summary>
        public class Designer : IDesigner
        {
            /// <summary>
            /// Always reports no change, so the configure link never triggers a property update.
            /// </summary>
            public bool DoConfigureSource(SourceInformation source)
            {
                return false;
            }
        }

        /// <summary>
        /// Describes the designer interface for a DataSourceEditControl.
        /// </summary>
        public interface IDesigner
        {
            /// <summary>
            /// Returns true when the source should be written back to the property.
            /// </summary>
            bool DoConfigureSource(SourceInformation source);
        }

        #endregion
    }
}
