/*
 * Pairs a viewer item with a designer that subclasses can override to shape the viewer's panels
 * for it. Create reads the DesignerAttribute entries on the item's type to build a matching
 * subclass, and CreateDefault wraps the item in the base class. Initialize then supplies the
 * service provider that GetService forwards to, and the panel hooks are empty virtuals for
 * subclasses to fill in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Obnevio.Project;

namespace Obnevio.UI.Viewer
{
  public class ViewItemDesigner : IServiceProvider
  {
    private Object item;
    private IServiceProvider provider;
    protected ViewItemDesigner() { }

    protected ViewItemDesigner(Object item) {
      this.item = item;
    }

    protected virtual object Item {
      get { return item; }
      set { item = value; }
    }

    protected virtual IServiceProvider Provider {
      get { return provider; }
      set { provider = value; }
    }

    /// <summary>
    /// Stores the provider before calling OnInitialize, so an override can already reach services
    /// through GetService.
    /// </summary>
    public void Initialize(IServiceProvider provider) {
      this.provider = provider;
      OnInitialize();
    }
    protected virtual void OnInitialize() { }

    public static ViewItemDesigner CreateDefault(Object item) {
      return new ViewItemDesigner(item);
    }

    public static ViewItemDesigner Create(Object item)
    {
      object[] attributes = item.GetType().GetCustomAttributes(typeof(DesignerAttribute), true);
      if (attributes.Length > 0)
      {
        Type designerType = null;
        foreach (DesignerAttribute attribute in attributes) {
          Type baseType = TypeGetter.GetType(attribute.DesignerBaseTypeName);
          // Only attributes whose declared base type is exactly ViewItemDesigner are used, so
          // designers declared for other hosts are skipped.
          if (baseType != null && baseType == typeof(ViewItemDesigner)) {
            designerType = TypeGetter.GetType(attribute.DesignerTypeName);
            if (designerType != null) {
              try
              {
                // Needs a public parameterless constructor, and the item is set afterwards through
                // the private field; if construction or the cast fails, the error is shown and the
                // next attribute is tried.
                ViewItemDesigner newItemDesigner =
                  (ViewItemDesigner)Activator.CreateInstance(designerType);
                newItemDesigner.item = item;
                return newItemDesigner;
              }
              catch (Exception ex)
              {
                BaseProject.ShowErrorMessage(ex, true);
              }
            }
          }
        }
      }        
      return null;
    }

    protected internal virtual void InitializePanel(ViewerPanel panel, ViewerOptions options) { }

    /// <summary>
    /// With one panel in the list, panel 1 is that panel and GetDefaultPanel2 returns null; with an
    /// empty list both return null.
    /// </summary>
    protected internal virtual ViewerPanel GetDefaultPanel1(List<ViewerPanel> itemPanels) {
      return itemPanels.Count > 0 ? itemPanels[0] : null;
    }
    protected internal virtual ViewerPanel GetDefaultPanel2(List<ViewerPanel> itemPanels) {
      return itemPanels.Count > 1 ? itemPanels[1] : null;
    }

    protected internal virtual Color EmptyBackColor { get { return SystemColors.AppWorkspace; } }

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
      // Until Initialize has been called there is no provider, so every request returns null.
      if (provider == null) return null;
      return provider.GetService(serviceType);
    }
    #endregion

    internal void AfterPanelsInitialized(IServiceProvider iServiceProvider, ViewerOptions options) {
      OnAfterPanelsInitialized(iServiceProvider, options);
    }

    protected virtual void OnAfterPanelsInitialized(IServiceProvider serviceProvider, ViewerOptions options) { 
    }

    internal void BeforePanelsInitialized(Viewer viewer, ViewerOptions options) {
      OnBeforePanelsInitialized(viewer,options);
    }

    protected virtual void OnBeforePanelsInitialized(Viewer viewer, ViewerOptions options) { 
    }
  }
}
