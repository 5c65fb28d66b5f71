/*
 * Holds the panel choices for one viewer display: which panel keys to show, which designer to use
 * and whether each side is visible. Panel1Key and Panel2Key are the logical slots and map onto the
 * stored ActualPanel1 and ActualPanel2 values, swapping them while the viewer's InvertPanels is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Project;

namespace Obnevio.UI.Viewer
{
  public class ViewerOptions {
    
    private String[] panels = Viewer.EmptyPanels;
    private bool panel1Visible = true;
    private ViewItemDesigner customDesigner;
    private IViewer viewer;
    private bool panel2Visible;

    public static ViewerOptions CreateViewerOptions(Object item, IViewer viewer) {
      return new ViewerOptions(viewer);
    }

    /// <summary>
    /// Visibility is carried over from the viewer's current options when there are any; otherwise
    /// panel 1 starts visible and panel 2 hidden.
    /// </summary>
    public ViewerOptions(IViewer viewer) {
      this.viewer = viewer;
      if (this.viewer.CurrentOptions != null) {
        this.panel1Visible = this.viewer.CurrentOptions.Panel1Visible;
        this.panel2Visible = this.viewer.CurrentOptions.Panel2Visible;
      }
    }

    public IList<ViewerPanel> ViewerPanels {
      get {
        // The viewer itself serves as the panel list.
        return viewer;
      }
    } //ViewerPanels

    public String[] Panels {
      get { return panels; }
      set { panels = value; }
    }

    String panel1Key;
    internal String ActualPanel1
    {
        get { return panel1Key; }
        set { panel1Key = value; }
    }
    String panel2Key;
    internal String ActualPanel2 {
      get { return panel2Key; }
      set { panel2Key = value; }
    }
    public String Panel1Key {
        // With InvertPanels set, writing Panel1Key = "A" stores "A" in panel2Key, so ActualPanel2
        // returns "A" while Panel1Key reads it back.
        get { return viewer.InvertPanels ? panel2Key : panel1Key; }
        set { if (viewer.InvertPanels) panel2Key = value; else panel1Key = value; }
    }
    public String Panel2Key {
        get { return viewer.InvertPanels ? panel1Key: panel2Key; }
        set { if (viewer.InvertPanels) panel1Key = value; else panel2Key = value; }
    }

    public ViewItemDesigner CustomDesigner {
      get { return customDesigner; }
      set { customDesigner = value; }
    }

    public bool Panel1Visible {
      get { return panel1Visible; }
      set { panel1Visible = value; }
    }

    public bool Panel2Visible {
      get { return panel2Visible; }
      set { panel2Visible = value; }
    }
    
    private bool asyncInvoke;
    public bool AsyncInvoke {
      get { return asyncInvoke; }
      set { asyncInvoke = value; }
    }

    public bool IsTest { get; set; }

  } //ViewerOptions
}
