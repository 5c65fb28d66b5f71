/*
 * Provides one shared theme instance and lets callers read its values by element name. The
 * constructor reflects over the interfaces the runtime type implements, except IThemeService, and
 * files each property by name into a font, color or other table according to its type. The
 * IThemeService lookups read a value by invoking that interface property on this instance, which
 * for the edit panel and tab interfaces lands in an explicit implementation that forwards to a
 * protected virtual property. A subclass therefore changes both the typed interfaces and the name
 * lookups by overriding one protected property.
 */
using System;
using System.Collections.Generic;
using Obnevio.Metadata.Services;
using System.Reflection;
using System.Drawing;
using System.Collections.ObjectModel;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// Supplies a default theme for the fields pane.
    /// </summary>
    public class MetadataTheme : IThemeService, IMetadataTheme, IEditPanelTheme, IEditPanelTabTheme
    {
        /// <summary>
        /// Backing field for Default; created on the first read and then shared by every caller.
        /// </summary>
        private static MetadataTheme defaultInstance;

        /// <summary>
        /// Always yields the base MetadataTheme, never a subclass, because it calls this class's
        /// own constructor.
        /// </summary>
        public static MetadataTheme Default
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new MetadataTheme();
                }
                return defaultInstance;
            }
        }

        /// <summary>
        /// Palette shared by several protected defaults below; the literal (24, 84, 179) used by
        /// the tab properties repeats DeepBlue's components.
        /// </summary>
        private static Color RoughlyDeepBlue = Color.FromArgb(89, 72, 178);
        private static Color DeepBlue = Color.FromArgb(24, 84, 179);
        private static Color MediumBlue = Color.FromArgb(102, 144, 224);
        private static Color LightBlue = Color.FromArgb(236, 245, 254);

        /// <summary>
        /// Every element name the constructor finds, in the order found, whichever of the three
        /// tables below the name is filed in.
        /// </summary>
        private List<string> elementNames = new List<string>();
        /// <summary>
        /// Each table maps an element name to the interface property that supplies it; GetFont,
        /// GetColor and GetObject each search only their own table, so a color name passed to
        /// GetObject yields null.
        /// </summary>
        private Dictionary<string, PropertyInfo> fonts = new Dictionary<string, PropertyInfo>();
        private Dictionary<string, PropertyInfo> colors = new Dictionary<string, PropertyInfo>();
        private Dictionary<string, PropertyInfo> other = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Interfaces come from GetType(), so a subclass's extra interfaces are scanned too.
        /// Property names must be unique across all scanned interfaces, because Dictionary.Add
        /// throws ArgumentException on a repeated key. IThemeService is skipped so nothing it
        /// declares as a property becomes a theme element.
        /// </summary>
        protected MetadataTheme()
        {
            foreach (Type type in this.GetType().GetInterfaces())
            {
                if (type != typeof(IThemeService))
                {
                    foreach (PropertyInfo propInfo in type.GetProperties())
                    {
                        elementNames.Add(propInfo.Name);

                        if (propInfo.PropertyType == typeof(Font))
                        {
                            fonts.Add(propInfo.Name, propInfo);
                        }
                        else if (propInfo.PropertyType == typeof(Color))
                        {
                            colors.Add(propInfo.Name, propInfo);
                        }
                        else
                        {
                            // Any property type other than exactly Font or Color lands here and is
                            // returned boxed by GetObject.
                            other.Add(propInfo.Name, propInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached by name as well: the PropertyInfo registered for "TitleBackColor" belongs to
        /// IEditPanelTheme, whose explicit implementation calls this property. Example: in the base
        /// class GetColor("TitleBackColor") returns LightBlue, (236, 245, 254).
        /// </summary>
        protected virtual Color TitleBackColor
        {
            get
            {
                return LightBlue;
            }
        }

        protected virtual Color TitleGradientColor
        {
            get
            {
                return MediumBlue;
            }
        }

        protected virtual Color TitleTextColor
        {
            get
            {
                return RoughlyDeepBlue;
            }
        }

        protected virtual Color TitleSelectedBackColor
        {
            get
            {
                return MediumBlue;
            }
        }

        /// <summary>
        /// Same MediumBlue as TitleSelectedBackColor, so the base selected title uses one color for
        /// both back and gradient.
        /// </summary>
        protected virtual Color TitleSelectedGradientColor
        {
            get
            {
                return MediumBlue;
            }
        }

        protected virtual Color TitleSelectedTextColor
        {
            get
            {
                return Color.White;
            }
        }
        protected virtual Color PanelContainerBackColor
        {
            get
            {
                return LightBlue;
            }
        }

        /// <summary>
        /// Uses the system Control color rather than the fixed palette, so it follows the Windows
        /// color settings.
        /// </summary>
        protected virtual Color PanelBackColor
        {
            get
            {
                return SystemColors.Control;
            }
        }

        protected virtual Color PanelTextColor
        {
            get
            {
                return SystemColors.ControlText;
            }
        }

        protected virtual Color PanelBorderColor
        {
            get
            {
                return DeepBlue;
            }
        }

        protected virtual Color HeaderPanelBackColor
        {
            get
            {
                return SystemColors.Control;
            }
        }
        protected virtual Color FooterPanelBackColor
        {
            get
            {
                return Color.White;
            }
        }

        protected virtual Color TabStripBackColor
        {
            get
            {
                return SystemColors.Control;
            }
        }

        protected virtual Color TabBorderColor
        {
            get
            {
                return Color.FromArgb(24, 84, 179);
            }
        }

        /// <summary>
        /// ButtonCheckedHighlight, ButtonCheckedGradientBegin and ButtonCheckedGradientMiddle all
        /// return (219, 235, 253); only ButtonCheckedGradientEnd differs, returning white.
        /// </summary>
        protected virtual Color ButtonCheckedHighlight
        {
            get
            {
                return Color.FromArgb(219, 235, 253);
            }
        }

        protected virtual Color ButtonCheckedGradientBegin
        {
            get
            {
                return Color.FromArgb(219, 235, 253);
            }
        }

        protected virtual Color ButtonCheckedGradientMiddle
        {
            get
            {
                return Color.FromArgb(219, 235, 253);
            }
        }

        protected virtual Color ButtonCheckedGradientEnd
        {
            get
            {
                return Color.White;
            }
        }

        protected virtual Color ButtonCheckedHighlightBorder
        {
            get
            {
                return Color.FromArgb(24, 84, 179);
            }
        }

        protected virtual Color ButtonSelectedBorder
        {
            get
            {
                return Color.FromArgb(24, 84, 179);
            }
        }

        /// <summary>
        /// Wraps the list rather than copying it; callers cannot modify it, and the list is filled
        /// only in the constructor.
        /// </summary>
        ReadOnlyCollection<string> IThemeService.GetElementNames()
        {
            return new ReadOnlyCollection<string>(elementNames);
        }

        /// <summary>
        /// Returns null both for an unknown name and for a name registered under a non-Font type; a
        /// null element makes ContainsKey throw ArgumentNullException.
        /// </summary>
        Font IThemeService.GetFont(string element)
        {
            if (fonts.ContainsKey(element))
            {
                return (Font)fonts[element].GetValue(this, null);
            }

            return null;
        }

        /// <summary>
        /// A miss returns Color.Empty rather than throwing, so callers can detect it with IsEmpty.
        /// Example: GetColor("PanelBorderColor") reaches PanelBorderColor through IEditPanelTheme
        /// and yields DeepBlue, (24, 84, 179).
        /// </summary>
        System.Drawing.Color IThemeService.GetColor(string element)
        {
            if (colors.ContainsKey(element))
            {
                return (Color)colors[element].GetValue(this, null);
            }

            return Color.Empty;
        }

        /// <summary>
        /// Returns the value boxed, or null for any name not in the other table, which includes
        /// every Font and Color element.
        /// </summary>
        object IThemeService.GetObject(string element)
        {
            if (other.ContainsKey(element))
            {
                return other[element].GetValue(this, null);
            }

            return null;
        }

        /// <summary>
        /// Each explicit IEditPanelTheme member forwards to the protected virtual of the same name,
        /// so the interface and the IThemeService lookups both see subclass overrides.
        /// </summary>
        Color IEditPanelTheme.TitleBackColor
        {
            get
            {
                return TitleBackColor;
            }
        }

        Color IEditPanelTheme.TitleGradientColor
        {
            get
            {
                return TitleGradientColor;
            }
        }

        Color IEditPanelTheme.TitleTextColor
        {
            get
            {
                return TitleTextColor;
            }
        }

        Color IEditPanelTheme.TitleSelectedBackColor
        {
            get
            {
                return TitleSelectedBackColor;
            }
        }

        Color IEditPanelTheme.TitleSelectedGradientColor
        {
            get
            {
                return TitleSelectedGradientColor;
            }
        }

        Color IEditPanelTheme.TitleSelectedTextColor
        {
            get
            {
                return TitleSelectedTextColor;
            }
        }

        Color IEditPanelTheme.PanelContainerBackColor
        {
            get
            {
                return PanelContainerBackColor;
            }
        }

        Color IEditPanelTheme.PanelBackColor
        {
            get
            {
                return PanelBackColor;
            }
        }

        Color IEditPanelTheme.PanelTextColor
        {
            get
            {
                return PanelTextColor;
            }
        }

        System.Drawing.Color IEditPanelTheme.PanelBorderColor
        {
            get
            {
                return PanelBorderColor;
            }
        }

        Color IEditPanelTheme.HeaderPanelBackColor
        {
            get
            {
                return HeaderPanelBackColor;
            }
        }

        Color IEditPanelTheme.FooterPanelBackColor
        {
            get
            {
                return FooterPanelBackColor;
            }
        }

        /// <summary>
        /// Fixed literals, (249, 251, 252) here and (187, 187, 187) below; with no protected hook,
        /// changing them means editing this class.
        /// </summary>
        Color IEditPanelTheme.TableFieldColor
        {
            get
            {
                return Color.FromArgb(249,251,252);
            }
        }

        Color IEditPanelTheme.TableFieldBorderColor
        {
            get
            {
                return Color.FromArgb(187, 187, 187);
            }
        }

        /// <summary>
        /// IEditPanelTabTheme members follow the same forwarding pattern as the IEditPanelTheme
        /// ones above.
        /// </summary>
        Color IEditPanelTabTheme.TabStripBackColor
        {
            get
            {
                return TabStripBackColor;
            }
        }

        Color IEditPanelTabTheme.TabBorderColor
        {
            get
            {
                return TabBorderColor;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlight
        {
            get
            {
                return ButtonCheckedHighlight;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientBegin
        {
            get
            {
                return ButtonCheckedGradientBegin;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientMiddle
        {
            get
            {
                return ButtonCheckedGradientMiddle;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientEnd
        {
            get
            {
                return ButtonCheckedGradientEnd;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlightBorder
        {
            get
            {
                return ButtonCheckedHighlightBorder;
            }
        }

        /// <summary>
        /// Returns (24, 84, 179), the same value as TabBorderColor and
        /// ButtonCheckedHighlightBorder, unless a subclass overrides it.
        /// </summary>
        Color IEditPanelTabTheme.ButtonSelectedBorder
        {
            get
            {
                return ButtonSelectedBorder;
            }
        }
    }
}
