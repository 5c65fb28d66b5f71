/*
 * An attribute that holds display options for an edit panel. Each option's setter stores the value
 * and also raises a matching Use flag, so a reader can tell an option that was set explicitly from
 * a default. The flags can only be raised, never cleared. The five Margin setters all write the
 * same title margin and share the one UseMargin flag. TitleBarRenderer is the only option without
 * a flag, and it stays null until assigned.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Attribute used to specify edit panel display options for an object or property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class EditPanelDisplayOptionsAttribute : Attribute
    {
        #region Defaults

        /// <summary>
        /// These values are what the getters return while the matching Use flag is still false.
        /// </summary>
        private int titleBarHeight = 26;
        private float titleFontSize = 9.0f;
        private int border = 1;
        private System.Drawing.FontStyle titleFontStyle = System.Drawing.FontStyle.Bold;
        private Padding controlMargin = new Padding(3, 3, 3, 3);
        private Padding titleMargin = new Padding(3, 3, 3, 3);

        #endregion Defaults

        #region Constructor

        /// <summary>
        /// Creates a new instance of the EditPanelDisplayOptionsAttribute class.
        /// </summary>
        public EditPanelDisplayOptionsAttribute() { }

        #endregion Constructor

        #region Flags

        /// <summary>
        /// Becomes true only when the TitleBarHeight setter has run, even if it was given the
        /// default value of 26.
        /// </summary>
        public bool UseTitleBarHeight
        {
            get { return useTitleBarHeight; }
        }

        public bool UseBorder
        {
            get { return useBorder; }
        }

        public bool UseTitleFontSize
        {
            get { return useTitleFontSize; }
        }

        public bool UseTitleFontStyle
        {
            get { return useTitleFontStyle; }
        }

        /// <summary>
        /// Becomes true once TitleBorderOnly is assigned, either value included.
        /// </summary>
        public bool UseTitleBorderOnly
        {
            get { return useTitleBorderOnly; }
        }

        public bool UseSelectionStyle
        {
            get { return useSelectionStyle; }
        }

       

        #endregion Flags

        #region Properties

        public int TitleBarHeight
        {
            get { return titleBarHeight; }
            set { titleBarHeight = value; useTitleBarHeight = true; }
        }

        public int Border
        {
            get { return border; }
            set { border = value; useBorder = true; }
        }

        public float TitleFontSize
        {
            get { return titleFontSize; }
            set { titleFontSize = value; useTitleFontSize = true; }
        }

        public System.Drawing.FontStyle TitleFontStyle
        {
            get { return titleFontStyle; }
            set { titleFontStyle = value; useTitleFontStyle = true; }
        }

        public bool TitleBorderOnly
        {
            get { return titleBorderOnly; }
            set { titleBorderOnly = value; useTitleBorderOnly = true; }
        }

        public ToolStripRenderer TitleBarRenderer { get; set; }
        
        /// <summary>
        /// Readable only inside this assembly. It is raised by any of the five Margin setters.
        /// </summary>
        internal bool UseMargin
        {
            get { return useMargin; }
        }

        internal bool UseOffset 
        {
            get { return useOffset; }
        }

        /// <summary>
        /// Until this is set, it holds the enum's zero value and UseSelectionStyle stays false.
        /// </summary>
        public SelectionStyle SelectionStyle
        {
            get { return selectionStyle; }
            set { selectionStyle = value; useSelectionStyle = true; }
        }

        /// <summary>
        /// Defaults to 0, with UseOffset false, until assigned.
        /// </summary>
        public int Offset
        {
            get { return offset; }
            set { offset = value; useOffset = true; }
        }

        #region Title Margin

        /// <summary>
        /// Padding.All returns -1 when the four sides differ. For example, setting MarginTop to 5
        /// while the other sides keep 3 makes this getter return -1.
        /// </summary>
        public int MarginAll
        {
            get { return titleMargin.All; }
            set { titleMargin.All = value; useMargin = true; }
        }

        /// <summary>
        /// Padding is a struct, but titleMargin is a field, so this assignment changes the stored
        /// margin in place.
        /// </summary>
        public int MarginTop
        {
            get { return titleMargin.Top; }
            set { titleMargin.Top = value;  useMargin = true; }
        }

        public int MarginBottom
        {
            get { return titleMargin.Bottom; }
            set { titleMargin.Bottom = value; useMargin = true; }
        }

        public int MarginRight
        {
            get { return titleMargin.Right; }
            set { titleMargin.Right = value; useMargin = true; }
        }

        public int MarginLeft
        {
            get { return titleMargin.Left; }
            set { titleMargin.Left = value; useMargin = true; }
        }

        #endregion Title Margin

        public Padding EditControlMargin
        {
            get { return titleMargin; }
        }

        #endregion Properties

        #region Members

        private bool titleBorderOnly;
        private SelectionStyle selectionStyle;
        private int offset;

        private bool useTitleBarHeight;
        private bool useTitleFontSize;
        private bool useBorder;
        private bool useTitleFontStyle;
        private bool useTitleBorderOnly;
        private bool useSelectionStyle;
        private bool useMargin;
        private bool useOffset;

        #endregion Members
    }
}
