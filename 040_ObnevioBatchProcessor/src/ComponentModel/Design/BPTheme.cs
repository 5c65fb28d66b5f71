/*
 * Supplies one color palette to several UI theme interfaces and also exposes each themed value by
 * name through IThemeService. The constructor reflects over every interface the runtime type
 * implements and files each interface property into a font, color or other table keyed by property
 * name. The name-based lookups then read a value by invoking that interface property on this
 * instance. Most explicit interface members forward to protected or public virtual properties, so
 * a subclass recolors an element by overriding the virtual, and both the typed interface and the
 * name lookup see the change. Default lazily creates one shared instance.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;



namespace Obnevio.BatchProcessor.ComponentModel.Design
{    
    /// <summary>
    /// This class implements the IThemeService and all of the 
    /// elements interface provided by this library.  This class 
    /// is used to colored all of the showcased controls provided 
    /// by this library. 
    /// </summary>
    public class BPTheme : IThemeService,
        IPropertyViewerTheme, 
        IPropertyEditPanelTheme,
        IEditPanelTheme,
        IEditPanelTabTheme,
        ISessionTreeTheme,
        IThumbnailViewerTheme,IOutputViewTheme
    {
        /// <summary>
        /// Shared instance behind Default; stays null until Default is first read.
        /// </summary>
        private static BPTheme defaultInstance;

        /// <summary>
        /// Every element name found by the constructor, in reflection order; GetElementNames hands
        /// out a read-only view of this list.
        /// </summary>
        private List<string> elementNames;
        /// <summary>
        /// Element name to the interface property that yields a Font; GetFont reads through it.
        /// </summary>
        private Dictionary<string, PropertyInfo> fonts;
        /// <summary>
        /// Element name to the interface property that yields a Color; GetColor reads through it.
        /// </summary>
        private Dictionary<string, PropertyInfo> colors;
        /// <summary>
        /// Element name to any interface property typed as neither Font nor Color; GetObject reads
        /// through it.
        /// </summary>
        private Dictionary<string, PropertyInfo> other;



        /// <summary>
        /// Protected, so outside code reaches the theme through Default or a subclass. Each
        /// construction repeats the reflection pass over GetType(), so a derived theme that
        /// implements extra interfaces gets their elements registered too.
        /// </summary>
        protected BPTheme()
        {
            this.elementNames = new List<string>();
            this.fonts = new Dictionary<string, PropertyInfo>();
            this.colors = new Dictionary<string, PropertyInfo>();
            this.other = new Dictionary<string, PropertyInfo>();

            // Discover all of the elements offer here, and separate them into
            // color, font, and other elements.
            foreach (Type type in GetType().GetInterfaces())
            {
                // Skip interning theme, since it will default by returning null.
                if (type == typeof(IThemeService)) { continue; }

                // GetProperties on an interface type returns only that interface's own declared
                // properties. Inherited interfaces are listed separately by GetInterfaces, so they
                // are still visited in their own turn.
                foreach (PropertyInfo property in type.GetProperties())
                {
                    // The name is recorded whatever its type, so the name list is the union of the
                    // keys of all three tables.
                    this.elementNames.Add(property.Name);
                    // Every interface property this class implements is typed Color, so for a
                    // plain BPTheme the fonts and other tables stay empty and only a subclass
                    // adding interfaces can fill them.
                    if (property.PropertyType == typeof(Font))
                    {
                        this.fonts.Add(property.Name, property);
                    }
                    else if (property.PropertyType == typeof(Color))
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key. Two
                        // implemented interfaces declaring the same property name would therefore
                        // make construction fail, so element names must be unique across
                        // interfaces.
                        this.colors.Add(property.Name, property);
                    }
                    else
                    {
                        // Catches every property type other than Font and Color; the raw value is
                        // returned later by GetObject.
                        this.other.Add(property.Name, property);
                    }
                }
            }
        }



        /// <summary>
        /// Gets the default browser theme instance.
        /// </summary>
        public static BPTheme Default
        {
            get
            {
                // Created on first read and reused afterwards. It is always a plain BPTheme, never
                // a subclass.
                if (defaultInstance == null)
                {
                    defaultInstance = new BPTheme();
                }
                return defaultInstance;
            }
        }


        /// <summary>
        /// Gets a list of names for all of the themable elements.  
        /// </summary>
        /// <returns>The list of names for all of the themeable elements.</returns>
        System.Collections.ObjectModel.ReadOnlyCollection<string> IThemeService.GetElementNames()
        {
            // Wraps the live list rather than copying it, so callers cannot change it but see
            // exactly what the constructor built.
            return new System.Collections.ObjectModel.ReadOnlyCollection<string>(this.elementNames);
        }

        
        
        /// <summary>
        /// Gets the object for the given theme element name.
        /// </summary>
        /// <param name="element">Name of the element.</param>
        /// <returns>The object for the given theme element name.</returns>
        Font IThemeService.GetFont(string element)
        {
            // Only names registered as Font properties match. A color name or an unknown name
            // falls through to null.
            if (this.fonts.ContainsKey(element))
            {
                // GetValue runs the interface property's getter on this instance, which dispatches
                // to the explicit implementation below. Any override of the forwarding virtual is
                // therefore what gets returned.
                return (Font)this.fonts[element].GetValue(this, null);
            }
            return null;
        }

        
        /// <summary>
        /// Gets the color for the given element name.
        /// </summary>
        /// <param name="element">Name of the element.</param>
        /// <returns>The color for the given element name.</returns>
        Color IThemeService.GetColor(string element)
        {
            if (this.colors.ContainsKey(element))
            {
                // For example, GetColor("TreeBackColor") invokes ISessionTreeTheme.TreeBackColor,
                // which forwards to the protected TreeBackColor and returns the color parsed from
                // its HTML string.
                return (Color)this.colors[element].GetValue(this, null);
            }
            // Color is a struct, so an unknown name cannot yield null; callers must compare the
            // result against Color.Empty instead.
            return Color.Empty;
        }

        
        /// <summary>
        /// Gets the object for the given element name.  
        /// </summary>
        /// <param name="element">Name of the element.</param>
        /// <returns>The object for the given element name.</returns>
        object IThemeService.GetObject(string element)
        {
            if (this.other.ContainsKey(element))
            {
                // Returns the boxed property value as is; an unregistered name gives null.
                return this.other[element].GetValue(this,null);
            }
            return null;
        }
      
        
    
        /// <summary>
        /// Protected virtual colors like this one are reachable from outside only through the
        /// explicit interface members below. Overriding one in a subclass retargets that element.
        /// FromHtml parses the string on every read, returning a new Color value each time.
        /// </summary>
        protected virtual System.Drawing.Color MenuBackColor
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        protected virtual System.Drawing.Color MenuGradientColor
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        protected virtual System.Drawing.Color MenuInnerBackColor 
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        
        protected virtual System.Drawing.Color MenuInnerGradientColor  
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        protected virtual System.Drawing.Color MenuInnerBorderColor  
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        protected virtual System.Drawing.Color MenuTextColor 
        {
            get { return Color.Black;}
        }

        protected virtual System.Drawing.Color TitleBackColor  
        {
            get { return ColorTranslator.FromHtml("#E6E6E6");}
        }

        protected virtual System.Drawing.Color TitleGradientColor 
        {
            get { return ColorTranslator.FromHtml("#E6E6E6");}
        }

        protected virtual System.Drawing.Color TitleTextColor 
        {
            get { return Color.Black;}
        }

        protected virtual System.Drawing.Color TitleSelectedBackColor 
        {
            get { return ColorTranslator.FromHtml("#E6E6E6");}
        }

        protected virtual System.Drawing.Color TitleSelectedGradientColor 
        {
            get { return ColorTranslator.FromHtml("#E6E6E6");}
        }

        protected virtual System.Drawing.Color TitleSelectedTextColor 
        {
            get { return Color.Black;}
        }

        protected virtual System.Drawing.Color PanelContainerBackColor 
        {
            get { return ColorTranslator.FromHtml("#F3F3F3");}
        }

        protected virtual System.Drawing.Color PanelBackColor  
        {
            get { return ColorTranslator.FromHtml("#F3F3F3");}
        }

        protected virtual System.Drawing.Color PanelTextColor 
        {
            get { return SystemColors.ControlText;}
        }

        protected virtual System.Drawing.Color PanelBorderColor 
        {
            get { return ColorTranslator.FromHtml("#E7F1F7");}
        }

        protected virtual System.Drawing.Color CommandListLinkColor 
        {
            get { return ColorTranslator.FromHtml("#0069BA");}
        }

        protected virtual System.Drawing.Color CommandListInstructionsColor 
        {
            get { return Color.Black;}
        }

        protected virtual System.Drawing.Color CommandListDisabledLinkColor 
        {
            get { return SystemColors.GrayText;}
        }

        protected virtual System.Drawing.Color CommandListBackColor 
        {
            get { return ColorTranslator.FromHtml("#FBFBFB");}
        }

        /// <summary>
        /// Public virtual colors can be read straight off the class as well as through their
        /// interface member.
        /// </summary>
        public virtual System.Drawing.Color ProcessListLinkColor 
        {
            get { return ColorTranslator.FromHtml("#0069BA");}
        }

        public virtual System.Drawing.Color ProcessListBackColor 
        {
            get { return ColorTranslator.FromHtml("#FFF9EE");}
        }

        public virtual System.Drawing.Color ProcessListCategoryTextColor 
        {
            get { return Color.Black;}
        }

        public virtual System.Drawing.Color ProcessListCategoryBackColor 
        {
            get { return Color.Silver;}
        }

        public virtual System.Drawing.Color ProcessListCategoryGradientColor 
        {
            get { return SystemColors.Window;}
        }

        public virtual System.Drawing.Color ProcessListCategoryBorderColor  
        {
            get { return Color.Transparent;}
        }

        protected virtual System.Drawing.Color TreeBackColor 
        {
            get { return ColorTranslator.FromHtml("#FBFBFB");}
        }

        protected virtual System.Drawing.Color TreeTextColor 
        {
            get { return Color.Black;}
        }

        protected virtual System.Drawing.Color TreeHighlightBackColor 
        {
            get { return SystemColors.Highlight;}
        }

        protected virtual System.Drawing.Color TreeHighlightTextColor 
        {
            get { return SystemColors.HighlightText;}
        }

        protected virtual System.Drawing.Color ThumbnailViewerBackColor  
        {
            // Feeds both the explicit IThumbnailViewerTheme.ViewerBackColor and the public
            // ViewerBackColor, so one override changes both.
            get { return SystemColors.AppWorkspace; }
        }

        public virtual System.Drawing.Color ThumbnailBackColor 
        {
            get { return SystemColors.AppWorkspace; }
        }

        
        public virtual System.Drawing.Color ThumbnailBorderColor 
        {
            get { return Color.Black;}
        }

        public virtual System.Drawing.Color ThumbnailSelectionFocusColor 
        {
            get { return SystemColors.Highlight;}
        }

        public virtual System.Drawing.Color ThumbnailSelectionColor 
        {
            get { return SystemColors.Highlight;}
        }

        public virtual System.Drawing.Color ThumbnailTextColor 
        {
            get { return SystemColors.WindowText; }
        }

        public virtual System.Drawing.Color ThumbnailSelectionTextColor 
        {
            get { return SystemColors.HighlightText; }
        }

        public virtual System.Drawing.Color ThumbnailLoadingTextColor 
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB");; }
        }

        public virtual System.Drawing.Color ListModeBackColor  
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB");}
        }

        public virtual System.Drawing.Color ListModeTextColor 
        {
            get { return  SystemColors.WindowText; }
        }

        public virtual System.Drawing.Color ListModeSelectionColor
        {
            get { return SystemColors.Highlight;}
        }

        public virtual System.Drawing.Color ListModeSelectionTextColor  
        {
            get { return SystemColors.HighlightText; }
        }

        protected virtual System.Drawing.Color OutputViewBackColor
        {
            get { return Color.White; }
        }

        protected virtual System.Drawing.Color OutputViewTextColor
        {
            get { return SystemColors.WindowText; }
        }

        public virtual System.Drawing.Color ErrorMessageColor
        {
            get { return Color.Red; }
        }

        public virtual System.Drawing.Color WarningMessageColor
        {
            get { return Color.DarkOrange; }
        }

        /// <summary>
        /// Also the default source of InformationMessageColor. Overriding it recolors both normal
        /// and information messages unless InformationMessageColor is overridden separately.
        /// </summary>
        protected virtual System.Drawing.Color NormalMessageColor
        {
            get { return Color.Black; }
        }

        public virtual System.Drawing.Color TokenMessageColor
        {
            get { return Color.Gray; }
        }

        public virtual System.Drawing.Color InformationMessageColor
        {
            // With no overrides, information messages come out black, the same as
            // NormalMessageColor.
            get { return NormalMessageColor; }
        }

        public virtual System.Drawing.Color ProcessingSummaryColor
        {
            get { return Color.Green; }
        }

        public virtual System.Drawing.Color ProcessNameColor
        {
            get { return Color.Blue; }
        }

        /// <summary>
        /// The thumbnail viewer's back color, under its IThumbnailViewerTheme name.
        /// </summary>
        public System.Drawing.Color ViewerBackColor
        {
            // Interface callers get the explicit IThumbnailViewerTheme.ViewerBackColor instead of
            // this property. Both read ThumbnailViewerBackColor, so they agree.
            get { return ThumbnailViewerBackColor; }
        }




        #region IPropertyEditPanelTheme Members

        /// <summary>
        /// Each explicit member forwards to the same-named virtual. The interface shape stays fixed
        /// while the value stays overridable.
        /// </summary>
        System.Drawing.Color IPropertyEditPanelTheme.MenuBackColor {
            get { return this.MenuBackColor; ;}
        }

        System.Drawing.Color IPropertyEditPanelTheme.MenuGradientColor {
            get { return this.MenuGradientColor; }
        }

        System.Drawing.Color IPropertyEditPanelTheme.MenuInnerBackColor {
            get { return this.MenuInnerBackColor; }
        }

        System.Drawing.Color IPropertyEditPanelTheme.MenuInnerGradientColor {
            get { return this.MenuInnerGradientColor; }
        }

        System.Drawing.Color IPropertyEditPanelTheme.MenuInnerBorderColor {
            get { return this.MenuInnerBorderColor; }
        }

        System.Drawing.Color IPropertyEditPanelTheme.MenuTextColor {
            get { return this.MenuTextColor; }
        }

        #endregion


        #region IEditPanelTheme Members

        System.Drawing.Color IEditPanelTheme.TitleBackColor {
            get { return this.TitleBackColor; }
        }

        System.Drawing.Color IEditPanelTheme.TitleGradientColor {
            get { return this.TitleGradientColor; }
        }

        System.Drawing.Color IEditPanelTheme.TitleTextColor {
            get { return this.TitleTextColor; }
        }

        System.Drawing.Color IEditPanelTheme.TitleSelectedBackColor {
            get { return this.TitleSelectedBackColor; }
        }

        System.Drawing.Color IEditPanelTheme.TitleSelectedGradientColor {
            get { return this.TitleSelectedGradientColor; }
        }

        System.Drawing.Color IEditPanelTheme.TitleSelectedTextColor {
            get { return this.TitleSelectedTextColor; }
        }

        System.Drawing.Color IEditPanelTheme.PanelContainerBackColor {
            get { return this.PanelContainerBackColor; }
        }

        System.Drawing.Color IEditPanelTheme.PanelBackColor {
            get { return this.PanelBackColor; }
        }

        System.Drawing.Color IEditPanelTheme.PanelTextColor {
            get { return this.PanelTextColor; }
        }

        System.Drawing.Color IEditPanelTheme.PanelBorderColor {
            get { return this.PanelBorderColor; }
        }


        /// <summary>
        /// Header and footer colors follow the same pattern: a protected virtual that the explicit
        /// interface member forwards to.
        /// </summary>
        protected virtual System.Drawing.Color HeaderPanelBackColor
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB");; }
        }

        System.Drawing.Color IEditPanelTheme.HeaderPanelBackColor
        {
            get { return this.HeaderPanelBackColor; }
        }

        protected virtual System.Drawing.Color FooterPanelBackColor
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB");; }
        }

        System.Drawing.Color IEditPanelTheme.FooterPanelBackColor
        {
            get { return this.FooterPanelBackColor; }
        }


        #endregion

        #region IPropertyViewerTheme Members

        System.Drawing.Color IPropertyViewerTheme.CommandListLinkColor {
            get { return this.CommandListLinkColor; }
        }

        System.Drawing.Color IPropertyViewerTheme.CommandListInstructionsColor {
            get { return this.CommandListInstructionsColor; }
        }

        System.Drawing.Color IPropertyViewerTheme.CommandListDisabledLinkColor {
            get { return this.CommandListDisabledLinkColor; }
        }

        System.Drawing.Color IPropertyViewerTheme.CommandListBackColor {
            get { return this.CommandListBackColor; }
        }

        System.Drawing.Color IPropertyViewerTheme.ProcessListLinkColor {
            get { return this.ProcessListLinkColor; }
        }

        /// <summary>
        /// Returns a literal instead of forwarding to ProcessListBackColor. Overriding that class
        /// property does not change what this interface reports, though both give the same color
        /// with no overrides.
        /// </summary>
        System.Drawing.Color IPropertyViewerTheme.ProcessListBackColor {
            get {return System.Drawing.ColorTranslator.FromHtml("#FFF9EE");}
        }

        System.Drawing.Color IPropertyViewerTheme.ProcessListCategoryTextColor {
            get { return (this.ProcessListCategoryTextColor); }
        }

        /// <summary>
        /// Returns a literal, not ProcessListCategoryBackColor. Through this interface the category
        /// background differs from the class property's Silver, and overriding the class property
        /// has no effect here.
        /// </summary>
        System.Drawing.Color IPropertyViewerTheme.ProcessListCategoryBackColor {
            get { return (ColorTranslator.FromHtml("#F9E3BB")); ;}
        }

        /// <summary>
        /// Also a literal, so through this interface the gradient equals the category background,
        /// while the class property returns SystemColors.Window.
        /// </summary>
        System.Drawing.Color IPropertyViewerTheme.ProcessListCategoryGradientColor {
            get 
            {
                return ColorTranslator.FromHtml("#F9E3BB");    
            }
        }

        System.Drawing.Color IPropertyViewerTheme.ProcessListCategoryBorderColor {
            get { return this.ProcessListCategoryBorderColor; }
        }

        #endregion

        #region ISessionTreeTheme Members

        System.Drawing.Color ISessionTreeTheme.TreeBackColor {
            get { return this.TreeBackColor; }
        }

        System.Drawing.Color ISessionTreeTheme.TreeTextColor {
            get { return this.TreeTextColor; }
        }

        System.Drawing.Color ISessionTreeTheme.TreeHighlightBackColor {
            get { return this.TreeHighlightBackColor; }
        }

        System.Drawing.Color ISessionTreeTheme.TreeHighlightTextColor {
            get { return this.TreeHighlightTextColor; }
        }

        #endregion

        #region IThumbnailViewerTheme Members

        System.Drawing.Color IThumbnailViewerTheme.ViewerBackColor {
            get { return this.ThumbnailViewerBackColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailBackColor {
            get { return this.ThumbnailBackColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailBorderColor {
            get { return this.ThumbnailBorderColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailSelectionFocusColor {
            // Without "this.", the simple name still binds to the public class property, because
            // an explicit interface member cannot be called by its simple name.
            get { return ThumbnailSelectionFocusColor;}
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailSelectionColor {
            get { return ThumbnailSelectionColor;}
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailTextColor {
            get { return this.ThumbnailTextColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailSelectionTextColor {
            get { return this.ThumbnailSelectionTextColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ThumbnailLoadingTextColor {
            get { return this.ThumbnailLoadingTextColor; ;}
        }

        System.Drawing.Color IThumbnailViewerTheme.ListModeBackColor {
            get { return this.ListModeBackColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ListModeTextColor {
            get { return this.ListModeTextColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ListModeSelectionColor {
            get { return ListModeSelectionColor; }
        }

        System.Drawing.Color IThumbnailViewerTheme.ListModeSelectionTextColor {
            get { return ListModeSelectionTextColor; }
        }

        #endregion

        #region IEditPanelTabTheme Members

        /// <summary>
        /// Here each interface member comes before its backing virtual; the order has no effect on
        /// behavior.
        /// </summary>
        System.Drawing.Color IEditPanelTabTheme.TabStripBackColor {
            get { return this.TabStripBackColor; }
        }

        protected virtual System.Drawing.Color TabStripBackColor
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB"); }
        }

        System.Drawing.Color IEditPanelTabTheme.TabBorderColor {
            get { return this.TabBorderColor; }
        }

        protected virtual System.Drawing.Color TabBorderColor
        {
            // FromArgb with three arguments builds a fully opaque color from its red, green and
            // blue components.
            get { return System.Drawing.Color.FromArgb(24, 84, 179); }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonCheckedHighlight {
            get { return this.ButtonCheckedHighlight; }
        }

        protected virtual System.Drawing.Color ButtonCheckedHighlight
        {
            get { return System.Drawing.Color.FromArgb(219, 235, 253); }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonCheckedGradientBegin {
            get { return this.ButtonCheckedGradientBegin; }
        }

        protected virtual System.Drawing.Color ButtonCheckedGradientBegin
        {
            get { return System.Drawing.ColorTranslator.FromHtml("#FBFBFB");; }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonCheckedGradientMiddle {
            get { return ButtonCheckedGradientMiddle; }
        }

        protected virtual System.Drawing.Color ButtonCheckedGradientMiddle
        {
            get { return System.Drawing.Color.FromArgb(219, 235, 253); }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonCheckedGradientEnd {
            get { return this.ButtonCheckedGradientEnd; }
        }

        protected virtual System.Drawing.Color ButtonCheckedGradientEnd
        {
            get { return System.Drawing.Color.FromArgb(219, 235, 253); }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonCheckedHighlightBorder {
            get { return ButtonCheckedHighlightBorder; } 
        }

        protected virtual System.Drawing.Color ButtonCheckedHighlightBorder
        {
            get { return System.Drawing.Color.FromArgb(24, 84, 179); }
        }

        System.Drawing.Color IEditPanelTabTheme.ButtonSelectedBorder {
            get {  return ButtonSelectedBorder; }
        }

        protected virtual System.Drawing.Color ButtonSelectedBorder
        {
            get { return System.Drawing.Color.FromArgb(24, 84, 179); }
        }

        #endregion


        #region IOutputViewTheme Members

        Color IOutputViewTheme.OutputViewBackColor
        {
            // Every IOutputViewTheme member forwards to a class property. GetMessageTypeColor
            // below reads the same properties, so the two stay consistent.
            get { return OutputViewBackColor; }
        }

        Color IOutputViewTheme.OutputViewTextColor
        {
            get { return OutputViewTextColor; }
        }

        Color IOutputViewTheme.ErrorMessageColor
        {
            get { return ErrorMessageColor; }
        }

        Color IOutputViewTheme.WarningMessageColor
        {
            get { return WarningMessageColor; }
        }

        Color IOutputViewTheme.NormalMessageColor
        {
            get { return NormalMessageColor; }
        }

        Color IOutputViewTheme.TokenMessageColor
        {
            get { return TokenMessageColor; }
        }

        Color IOutputViewTheme.InformationMessageColor
        {
            get { return InformationMessageColor; }
        }

        Color IOutputViewTheme.ProcessingSummaryColor
        {
            get { return ProcessingSummaryColor; }
        }

        Color IOutputViewTheme.ProcessNameColor
        {
            get { return ProcessNameColor; }
        }

        /// <summary>
        /// Every message type has a color in this theme.
        /// </summary>
        public virtual bool IsMessageTypeSupported(OutputMessageType messageType)
        {
            // IsDefined is true only for named enum values. An integer cast to OutputMessageType
            // that matches no name yields false.
            return Enum.IsDefined(typeof(OutputMessageType), messageType);
        }

        public virtual Color GetMessageTypeColor(OutputMessageType messageType)
        {
            // Calls the class virtuals directly. A subclass override therefore changes both this
            // result and the matching IOutputViewTheme member.
            switch (messageType)
            {
                case OutputMessageType.Error: return ErrorMessageColor;
                case OutputMessageType.Warning: return WarningMessageColor;
                case OutputMessageType.Token: return TokenMessageColor;
                case OutputMessageType.ProcessingSummary: return ProcessingSummaryColor;
                case OutputMessageType.ProcessName: return ProcessNameColor;
                // Any other value, including one that IsMessageTypeSupported rejects, falls back
                // to the information color, which by default is NormalMessageColor.
                default: return InformationMessageColor;
            }
        }

        #endregion
    }
}
