/*
 * Display templates for AutoOMR zones, each built on ZonePropertiesTemplate with a setting key.
 * Every constructor sets the default line color and turns off drawing of zone text, and most also
 * set line style, box style and thickness. The group, search and match templates each keep one
 * static instance, created on first access to Default with a fixed setting key and reused
 * afterward. AutoOMRZoneTemplate has no Default, and it is the only template that sets ZoneType.
 */
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
    public class AutoOMRZoneTemplate : ZonePropertiesTemplate
    {
        public AutoOMRZoneTemplate(string settingKey) : base(settingKey)
        {
            // Sets only the color and the no-text default, leaving line style, box style and
            // thickness at the base template's values.
            this.DefaultLineColor = Color.DarkOrange;
            this.DefaultDoNotDrawText = true;
            this.ZoneType = typeof(AutoOMRZone);
        }
    }

    public class AutoOMRGroupZoneTemplate : ZonePropertiesTemplate
    {
        /// <summary>
        /// Holds the shared instance that Default creates on first access.
        /// </summary>
        static AutoOMRGroupZoneTemplate defaultTemplate;
        
        public AutoOMRGroupZoneTemplate(string settingKey) : base(settingKey)
        {
            // A group may hold any number of zones, including none, and zone names within it may
            // repeat.
            this.MinimumZones = 0;
            this.MaximumZones = int.MaxValue;
            this.UseUniqueZoneNames = false;
            this.DefaultLineStyle = QdRectangleLineStyle.qdLineRectangle;
            this.DefaultLineColor = Color.FromArgb(196, 30, 58);
            this.DefaultBoxStyle = QdHitboxStyle.qdBoxNormal;
            this.DefaultLineThickness = 2;
            this.DefaultDoNotDrawText = true;
        }

        public static AutoOMRGroupZoneTemplate Default
        {
            get
            {
                if (defaultTemplate == null)
                {
                    // The setting key used here is "AutoOMRSubGroupZone", not the class name.
                    defaultTemplate = new AutoOMRGroupZoneTemplate("AutoOMRSubGroupZone");
                }
                return defaultTemplate;
            }
        }
    }

    public class AutoOMRSearchZoneTemplate : ZonePropertiesTemplate
    {
        static AutoOMRSearchZoneTemplate defaultTemplate;

        public AutoOMRSearchZoneTemplate(string settingKey) : base(settingKey)
        {
            // A thick dotted blue box, five units wide, keeps search zones visually apart from the
            // solid green match zones.
            this.DefaultLineStyle = QdRectangleLineStyle.qdLineDot;
            this.DefaultLineColor = Color.Blue;
            this.DefaultBoxStyle = QdHitboxStyle.qdBoxThick;
            this.DefaultLineThickness = 5;
            this.DefaultDoNotDrawText = true;
        }

        public static AutoOMRSearchZoneTemplate Default
        {
            get
            {
                if (defaultTemplate == null)
                {
                    defaultTemplate = new AutoOMRSearchZoneTemplate("AutoOMRSearchZone");
                }
                return defaultTemplate;
            }
        }
    }

    public class AutoOMRMatchZoneTemplate : ZonePropertiesTemplate
    {
        static AutoOMRMatchZoneTemplate defaultTemplate;

        public AutoOMRMatchZoneTemplate(string settingKey) : base(settingKey)
        {
            // Match zones draw as a solid green rectangle, three units thick.
            this.DefaultLineStyle = QdRectangleLineStyle.qdLineRectangle;
            this.DefaultLineColor = Color.Green;
            this.DefaultBoxStyle = QdHitboxStyle.qdBoxNormal;
            this.DefaultLineThickness = 3;
            this.DefaultDoNotDrawText = true;
        }

        public static AutoOMRMatchZoneTemplate Default
        {
            get
            {
                if (defaultTemplate == null)
                {
                    defaultTemplate = new AutoOMRMatchZoneTemplate("AutoOMRMatchZone");
                }
                return defaultTemplate;
            }
        }
    }
}
