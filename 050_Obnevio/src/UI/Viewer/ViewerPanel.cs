using System;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.ComponentModel;
using System.ComponentModel;

namespace Obnevio.UI.Viewer
{
    /// <summary>
    /// Kept out of the toolbox. A viewer creates its panels and adds them to its own panel list;
    /// they are not dropped onto a form.
    /// </summary>
    [Designer("Obnevio.UI.Viewer.ViewerPanelDesigner"), ToolboxItem(false)]
    public class ViewerPanel : RtlUserControl, IInitialize, IServiceProvider
    {
        string customKey;
        string toolTipText = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public ViewerPanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ViewerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ViewerPanel";
            this.Size = new System.Drawing.Size(735, 377);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Key of this panel. 
        /// </summary>
        /// <remarks>
        /// This key will be used by the parent IViewer implementations to create this panel and 
        /// add it to its collections of panels.
        /// </remarks>
        public virtual string Key
        {
            get
            {
                // A null or empty custom key falls back to the control Name, so setting Key to ""
                // brings back the Name-based key.
                if (String.IsNullOrEmpty(customKey))
                {
                    return Name;
                }
                else
                {
                    return customKey;
                }
            }
            set
            {
                customKey = value;
            }
        }

        bool isAvailable;
        /// <summary>
        /// Gets a value indicating whether the panel is connected to an IViewer, if it has been initialized.
        /// </summary>
        public bool IsAvailable
        {
            get { return isAvailable; }
        }

        /// <summary>
        /// Gets a value indicating whether this viewer is 
        /// part of the container's visible panels.
        /// </summary>
        public bool IsViewed
        {
            // A panel counts as viewed only while it sits in a container. When the viewer replaces
            // it in a splitter panel, the panel loses its parent and stops counting as viewed.
            get { return Parent != null; }
        }

        /// <summary>
        /// Gets the icon of this panel.
        /// </summary>
        /// <remarks> Derived classes override this property to provide a custom icon. </remarks>
        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Display name of this panel.
        /// </summary>
        /// <remarks>
        /// This value defaults to the Text property value.
        /// Base classes override this property to provide
        /// a specific name for their particular panel content.
        /// </remarks>
        public virtual string DisplayName
        {
            get
            {
                return this.Text;
            }
            protected set
            {
                this.Text = value;
            }
        }


        /// <summary>
        /// Displays a description of the panel.
        /// </summary>
        public virtual string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; }
        }

        #region IInitialize Members

        public void Initialize(IServiceProvider provider, object value)
        {
            // The flag is set before the hook runs, so an OnInitialize override already sees
            // IsAvailable as true. Nothing here stops a second call, and each call runs the hook
            // again.
            isAvailable = true;
            OnInitialize(provider, value);
        }

        /// <summary>
        /// When overridden, provides a place to initialize the panel
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        protected virtual void OnInitialize(IServiceProvider provider, object value)
        {
        }

        internal void Uninitialize()
        {
            // The flag is cleared before the hook, so an OnUninitialize override already sees the
            // panel as unavailable.
            isAvailable = false;
            OnUninitialize();
        }

        /// <summary>
        /// When overridden, provides a place to uninitialize the panel
        /// </summary>
        protected virtual void OnUninitialize()
        {
        }
        #endregion

        /// <summary>
        /// Retrieves a service implementation for the specified service type.
        /// </summary>
        public T GetService<T>()
        {
            // A null lookup gives default(T), which is the zero value when T is a value type.
            object service = ((IServiceProvider)this).GetService(typeof(T));
            if (service != null)
            {
                return (T)service;
            }
            return default(T);
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Interface matches are checked first, so an exposed interface answers before the
            // exact-type check and before the tools fallback. The order of GetInterfaces does not
            // matter, because only equality is tested.
            if (UseOwnInterfacesAsServices)
            {
                Type type = GetType();
                Type[] interfaces = type.GetInterfaces();
                foreach (Type interfaceType in interfaces)
                {
                    if (!CanUseInterfaceAsService(interfaceType))
                    {
                        continue;
                    }
                    if (interfaceType == serviceType)
                    {
                        return this;
                    }
                }
            }
            // Asking for the exact runtime type returns this panel even when interface exposure is
            // off. Asking for a base class type does not match here.
            if (serviceType == GetType())
            {
                return this;
            }
            // Every other type goes to the tools hook, which returns null unless a subclass
            // overrides it.
            return GetToolsService(serviceType);
        }

        /// <summary>
        /// Gets a value indicating whether to expose this item's interfaces as services
        /// </summary>
        protected virtual bool UseOwnInterfacesAsServices
        {
            get { return false; }
        }

        /// <summary>
        /// Determines if the specified service type can be exposed as a service for this item
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        protected virtual bool CanUseInterfaceAsService(Type serviceType)
        {
            return true;
        }

        /// <summary>
        /// Gets a service for the specified type from the tools of the host panel
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        protected virtual object GetToolsService(Type serviceType)
        {
            return null;
        }

        #endregion
    }
}
