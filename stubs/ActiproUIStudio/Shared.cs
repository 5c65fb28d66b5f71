// Stand-in for the shared parts of Actipro UIStudio (ActiproSoftware.ComponentModel, .Drawing, .WinUICore,
// .Products): the element tree, gradients, defaultable booleans and the product string table that Obnevio.Project.TabbedUI uses.
// Written from its calls on plain .NET; Actipro is commercial and not served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ActiproSoftware.ComponentModel
{
    /// <summary>A node of the logical element tree: its parent and its children.</summary>
    public interface ILogicalTreeNode
    {
        ILogicalTreeNode Parent { get; }
        IList Children { get; }
    }

    /// <summary>A boolean that may defer to a default held elsewhere (the dock manager).</summary>
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }
}

namespace ActiproSoftware.Drawing
{
    /// <summary>Sides of a rectangle.</summary>
    public enum Sides
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>A colour stop inside a linear gradient; position runs from 0 to 1.</summary>
    public class LinearGradientColorPosition
    {
        public LinearGradientColorPosition(Color color, float position)
        {
            this.Color = color;
            this.Position = position;
        }

        public Color Color { get; set; }
        public float Position { get; set; }
    }

    /// <summary>A linear gradient from StartColor to EndColor through any intermediate colours.</summary>
    public class MultiColorLinearGradient
    {
        public float Angle { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public LinearGradientColorPosition[] IntermediateColors { get; set; }

        /// <summary>Fills the rectangle with the gradient.</summary>
        internal void Fill(Graphics g, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, this.StartColor, this.EndColor, this.Angle))
            {
                if (this.IntermediateColors != null && this.IntermediateColors.Length > 0)
                {
                    List<LinearGradientColorPosition> stops = new List<LinearGradientColorPosition>(this.IntermediateColors);
                    stops.Sort((a, b) => a.Position.CompareTo(b.Position));
                    ColorBlend blend = new ColorBlend(stops.Count + 2);
                    blend.Colors[0] = this.StartColor;
                    blend.Positions[0] = 0f;
                    for (int i = 0; i < stops.Count; i++)
                    {
                        blend.Colors[i + 1] = stops[i].Color;
                        blend.Positions[i + 1] = Math.Max(0f, Math.Min(1f, stops[i].Position));
                    }
                    blend.Colors[stops.Count + 1] = this.EndColor;
                    blend.Positions[stops.Count + 1] = 1f;
                    brush.InterpolationColors = blend;
                }
                g.FillRectangle(brush, bounds);
            }
        }
    }
}

namespace ActiproSoftware.WinUICore
{
    using ActiproSoftware.ComponentModel;

    /// <summary>
    /// A light-weight element drawn inside a control (a tab, a button, a container of them). Moving an
    /// element moves its children with it, so a container keeps its children in place relative to itself.
    /// </summary>
    public class UIElement : ILogicalTreeNode
    {
        private Rectangle bounds;
        private UIElement parent;
        private readonly ArrayList children = new ArrayList();

        /// <summary>Gets or sets the bounds, in the coordinates of the control that draws the element.</summary>
        public Rectangle Bounds
        {
            get { return this.bounds; }
            set
            {
                int dx = value.X - this.bounds.X;
                int dy = value.Y - this.bounds.Y;
                this.bounds = value;
                if (dx != 0 || dy != 0)
                {
                    foreach (UIElement child in this.children)
                        child.Bounds = new Rectangle(child.bounds.X + dx, child.bounds.Y + dy, child.bounds.Width, child.bounds.Height);
                }
            }
        }

        ILogicalTreeNode ILogicalTreeNode.Parent
        {
            get { return this.parent; }
        }

        IList ILogicalTreeNode.Children
        {
            get { return this.children; }
        }

        internal UIElement ParentElement
        {
            get { return this.parent; }
        }

        internal IList ChildElements
        {
            get { return this.children; }
        }

        internal void AddChild(UIElement child)
        {
            if (child.parent != null)
                child.parent.children.Remove(child);
            child.parent = this;
            this.children.Add(child);
        }

        internal void RemoveChild(UIElement child)
        {
            this.children.Remove(child);
            child.parent = null;
        }

        /// <summary>Sets the bounds without moving the children.</summary>
        internal void SetBoundsOnly(Rectangle value)
        {
            this.bounds = value;
        }
    }
}

namespace ActiproSoftware.Products
{
    /// <summary>
    /// The product's string table: built-in texts by key, each of which a caller may replace with its own.
    /// </summary>
    public class ProductResources
    {
        private readonly Dictionary<string, string> defaults;
        private readonly Dictionary<string, string> custom = new Dictionary<string, string>();

        internal ProductResources(Dictionary<string, string> defaults)
        {
            this.defaults = defaults;
        }

        /// <summary>Gets the text for the key: the custom one if set, else the built-in one, else the key.</summary>
        public string GetString(string key)
        {
            string value;
            if (this.custom.TryGetValue(key, out value) && value != null)
                return value;
            if (this.defaults.TryGetValue(key, out value))
                return value;
            return key;
        }

        /// <summary>Replaces the built-in text of the key.</summary>
        public void SetCustomString(string key, string value)
        {
            this.custom[key] = value;
        }
    }
}

namespace ActiproSoftware.Products.UIStudio.Dock
{
    using ActiproSoftware.Products;

    /// <summary>Product information of the dock library, with its string table.</summary>
    public sealed class AssemblyInfo
    {
        private static readonly AssemblyInfo instance = new AssemblyInfo();
        private readonly ProductResources resources;

        private AssemblyInfo()
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            texts["General_CancelButton_Text"] = "Cancel";
            texts["General_CloseButton_Text"] = "Close";
            texts["General_Error"] = "Error";
            texts["General_OkButton_Text"] = "OK";
            texts["NextWindowNavForm_ActiveFiles"] = "Active Files";
            texts["NextWindowNavForm_ActiveToolWindows"] = "Active Tool Windows";
            texts["Dock_Command_ActiveFiles_Text"] = "Active Files";
            texts["Dock_Command_AutoHide_Text"] = "Auto Hide";
            texts["Dock_Command_Close_Text"] = "Close";
            texts["Dock_Command_Options_Text"] = "Window Position";
            texts["Dock_MenuItem_AutoHide"] = "Auto Hide";
            texts["Dock_MenuItem_Cancel"] = "Cancel";
            texts["Dock_MenuItem_Close"] = "Close";
            texts["Dock_MenuItem_CloseAllButThis"] = "Close All But This";
            texts["Dock_MenuItem_Dockable"] = "Dockable";
            texts["Dock_MenuItem_Floating"] = "Floating";
            texts["Dock_MenuItem_Hide"] = "Hide";
            texts["Dock_MenuItem_MoveToNextTabbedMdiContainer"] = "Move to Next Tab Group";
            texts["Dock_MenuItem_MoveToPreviousTabbedMdiContainer"] = "Move to Previous Tab Group";
            texts["Dock_MenuItem_NewHorizontalTabbedMdiContainer"] = "New Horizontal Tab Group";
            texts["Dock_MenuItem_NewVerticalTabbedMdiContainer"] = "New Vertical Tab Group";
            texts["Dock_MenuItem_TabbedDocument"] = "Tabbed Document";
            texts["TabStrip_Command_Close_Text"] = "Close";
            texts["TabStrip_Command_Options_Text"] = "Options";
            texts["TabStrip_Command_ScrollBackward_Text"] = "Scroll Backward";
            texts["TabStrip_Command_ScrollForward_Text"] = "Scroll Forward";
            this.resources = new ProductResources(texts);
        }

        public static AssemblyInfo Instance
        {
            get { return instance; }
        }

        public ProductResources Resources
        {
            get { return this.resources; }
        }
    }
}
