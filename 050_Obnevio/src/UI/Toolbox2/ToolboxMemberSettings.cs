using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox2
{
    /// <summary>
    /// Represents all the available options for how an item is drawn and some runtime behavior.
    /// </summary>
    public abstract class ToolboxMemberSettings : IToolboxMemberSettings, IDisposable
    {
        #region Creation

        /// <summary>
        /// Initializes a ToolboxMemberSettings instance, using the specified font.
        /// </summary>
        /// <param name="font">Font object to use.</param>
        public ToolboxMemberSettings(Font font)
        {
            // Goes through the Font setter, so the given font is cloned and the default system
            // font is disposed first.
            Font = font;
        }

        #endregion

        #region IToolboxMemberSettings Members

        /// <summary>
        /// Gets a <see cref="DrawingInfo"/> object, which stores all the settings used to render this item.
        /// In the default state, an item should be drawn using this drawing info.
        /// </summary>
        public IToolboxDrawingInfo DrawingInfo
        {
            get
            {
                // Each state's drawing info is created lazily by the subclass on first access and
                // cached until Dispose.
                if (drawingInfo == null)
                {
                    drawingInfo = OnCreateDrawingInfo();
                }
                return drawingInfo;
            }
        }
        private IToolboxDrawingInfo drawingInfo;

        /// <summary>
        /// Gets a <see cref="DrawingInfo"/> object, which stores all the settings used to render an item in
        /// its "selected" state. An item should be drawn using this drawing info if it is selected and not "hot".
        /// </summary>
        public IToolboxDrawingInfo SelectedDrawingInfo
        {
            get
            {
                if (selectedDrawingInfo == null)
                {
                    selectedDrawingInfo = OnCreateSelectedDrawingInfo();
                }
                return selectedDrawingInfo;
            }
        }
        private IToolboxDrawingInfo selectedDrawingInfo;

        /// <summary>
        /// Gets a <see cref="DrawingInfo"/> object, which stores all the settings used to render an item in
        /// its "hot" state.  An item should be drawn using this drawing info if it is "hot" and not "selected".
        /// </summary>
        public IToolboxDrawingInfo HotDrawingInfo
        {
            get
            {
                if (hotDrawingInfo == null)
                {
                    hotDrawingInfo = OnCreateHotDrawingInfo();
                }
                return hotDrawingInfo;
            }
        }
        private IToolboxDrawingInfo hotDrawingInfo;

        /// <summary>
        /// Gets a <see cref="DrawingInfo"/> object, which stores all the settings used to render an item in
        /// its "hot" overridden by "selected" state.  An item should be drawn using this drawing info if it is
        /// selected and "hot".
        /// </summary>
        public IToolboxDrawingInfo SelectedAndHotDrawingInfo
        {
            get
            {
                if (selectedAndHotDrawingInfo == null)
                {
                    selectedAndHotDrawingInfo = OnCreateSelectedAndHotDrawingInfo();
                }
                return selectedAndHotDrawingInfo;
            }
        }
        private IToolboxDrawingInfo selectedAndHotDrawingInfo;

        /// <summary>
        /// Gets or sets the padding between the elements and the edges of the items bounds.
        /// </summary>
        public virtual Padding Padding
        {
            get
            {
                return padding;
            }
            set
            {
                padding = value;
            }
        }
        /// <summary>
        /// Default padding of 2 on every side.
        /// </summary>
        private Padding padding = new Padding(2, 2, 2, 2);

        /// <summary>
        /// Gets or sets the amount of space between the item's image and the item's text.
        /// </summary>
        public virtual int ImageTextSpace
        {
            get
            {
                return imageTextSpace;
            }
            set
            {
                imageTextSpace = value;
            }
        }
        private int imageTextSpace = 3;

        /// <summary>
        /// Gets or sets a value that indicates whether an item of this type can be created.
        /// </summary>
        public virtual bool AllowCreation
        {
            get
            {
                return allowCreation;
            }
            set
            {
                allowCreation = value;
            }
        }
        private bool allowCreation = true;

        /// <summary>
        /// Gets or sets a value that indicates whether an item of this type can be deleted.
        /// </summary>
        public virtual bool AllowDeletion
        {
            get
            {
                return allowDeletion;
            }
            set
            {
                allowDeletion = value;
            }
        }
        private bool allowDeletion = true;

        /// <summary>
        /// Gets or sets a value that indicates whether an item of this type can be renamed.
        /// </summary>
        public virtual bool AllowRenaming
        {
            get
            {
                return allowRenaming;
            }
            set
            {
                allowRenaming = value;
            }
        }
        private bool allowRenaming = true;

        /// <summary>
        /// Gets or sets a value that indicates whether items of this type can be reordered within
        /// their parent (either a category or the toolbox for "top-level" items).
        /// </summary>
        public virtual bool AllowReordering
        {
            get
            {
                return allowReordering;
            }
            set
            {
                allowReordering = value;
            }
        }
        private bool allowReordering = true;

        /// <summary>
        /// Gets or sets a value indicating whether the drawing should render as right-to-left.
        /// </summary>
        /// <remarks>Default is false.</remarks>
        public virtual bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                // The guard matters: each conversion mirrors the values, so running it twice for
                // the same setting would undo it.
                if (rightToLeft != value)
                {
                    rightToLeft = value;

                    // Convert the item padding, and each drawing info
                    this.Padding = RtlConverter.Convert(this.Padding);
                    ConvertDrawingInfo(this.DrawingInfo);
                    ConvertDrawingInfo(this.SelectedDrawingInfo);
                    ConvertDrawingInfo(this.HotDrawingInfo);
                    ConvertDrawingInfo(this.SelectedAndHotDrawingInfo);
                }
            }
        }
        private bool rightToLeft = false;

        /// <summary>
        /// Gets or sets a value that indicates whether the user should be prompted with a confirmation message
        /// box when they attempt to delete an item of this type.
        /// </summary>
        public virtual bool ConfirmDelete
        {
            get
            {
                return confirmDelete;
            }
            set
            {
                confirmDelete = value;
            }
        }
        private bool confirmDelete = false;

        /// <summary>
        /// Gets or sets a confirmation message that is shown when an item of this type is about to be
        /// deleted and the <see cref="ConfirmDelete"/> property is set to true.
        /// </summary>
        public virtual string ConfirmDeleteMessage
        {
            get
            {
                return confirmDeleteMessage;
            }
            set
            {
                confirmDeleteMessage = value;
            }
        }
        private string confirmDeleteMessage = string.Empty;

        /// <summary>
        /// Gets or sets the font of the member item.
        /// </summary>
        protected Font Font
        {
            get
            {
                return font;
            }
            set
            {
                // The old font is disposed before it is replaced, so no font handed out earlier
                // may still be in use.
                if (font != value)
                {
                    if (font != null)
                    {
                        font.Dispose();
                    }

                    if (value == null)
                    {
                        font = null;
                    }
                    else
                    {
                        // Clone our font, don't keep references to outside objects:
                        font = (Font)value.Clone();
                    }
                }
            }
        }
        /// <summary>
        /// The system default font is not a clone; Dispose skips system fonts, but the Font setter
        /// disposes whatever font it replaces.
        /// </summary>
        private Font font = SystemFonts.DefaultFont;

        /// <summary>
        /// Called when the <see cref="Font"/> property is set and the Toolbox needs to propogate
        /// the font to member settings. This method is not intended to be used outside of the
        /// library as the signature or behavior may change.
        /// </summary>
        /// <param name="font"></param>
        void IToolboxMemberSettings.OnFontChanged(Font font)
        {
            // Stores a clone first, then passes on the caller's font object, not the clone, to the
            // drawing infos.
            this.Font = font;
            OnFontChanged(font);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes of the class.
        /// </summary>
        public virtual void Dispose()
        {
            // System fonts are left alone because they are shared and not owned here.
            if (font != null && !font.IsSystemFont)
            {
                font.Dispose();
                this.font = null;
            }
            if (drawingInfo != null)
            {
                drawingInfo.Dispose();
                drawingInfo = null;
            }
            if (selectedDrawingInfo != null)
            {
                selectedDrawingInfo.Dispose();
                selectedDrawingInfo = null;
            }
            if (hotDrawingInfo != null)
            {
                hotDrawingInfo.Dispose();
                hotDrawingInfo = null;
            }
            if (selectedAndHotDrawingInfo != null)
            {
                selectedAndHotDrawingInfo.Dispose();
                selectedAndHotDrawingInfo = null;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Creates a DrawingInfo when the DrawingInfo property is first accessed.
        /// </summary>
        protected abstract IToolboxDrawingInfo OnCreateDrawingInfo();

        /// <summary>
        /// Creates a DrawingInfo when the SelectedDrawingInfo property is first accessed.
        /// </summary>
        protected abstract IToolboxDrawingInfo OnCreateSelectedDrawingInfo();

        /// <summary>
        /// Creates a DrawingInfo when the HotDrawingInfo property is first accessed.
        /// </summary>
        protected abstract IToolboxDrawingInfo OnCreateHotDrawingInfo();

        /// <summary>
        /// Creates a DrawingInfo when the SelectedAndHotDrawingInfo property is first accessed.
        /// </summary>
        protected abstract IToolboxDrawingInfo OnCreateSelectedAndHotDrawingInfo();

        #endregion

        #region Protected Virtual Methods

        /// <summary>
        /// Handles any additional logic when this item's toolbox font is changed.
        /// </summary>
        /// <param name="font"></param>
        protected virtual void OnFontChanged(Font font)
        {
            // Only drawing infos already created are updated; ones made later take their font from
            // their creator.
            if (drawingInfo != null)
            {
                drawingInfo.Font = GetNormalFont(font);
            }
            if (selectedDrawingInfo != null)
            {
                selectedDrawingInfo.Font = GetSelectedFont(font);
            }
            if (hotDrawingInfo != null)
            {
                hotDrawingInfo.Font = GetHotFont(font);
            }
            if (selectedAndHotDrawingInfo != null)
            {
                selectedAndHotDrawingInfo.Font = GetSelectedAndHotFont(font);
            }
        }

        /// <summary>
        /// Gets the font associated with the normal (default) state (non-hot, non-selected).
        /// </summary>
        /// <param name="font">Font to use as a base.</param>
        protected virtual Font GetNormalFont(Font font)
        {
            return font;
        }

        /// <summary>
        /// Gets the font associated with the selected state.
        /// </summary>
        /// <param name="font">Font to use as a base.</param>
        protected virtual Font GetSelectedFont(Font font)
        {
            return font;
        }

        /// <summary>
        /// Gets the font associated with the hot state.
        /// </summary>
        /// <param name="font">Font to use as a base.</param>
        protected virtual Font GetHotFont(Font font)
        {
            return font;
        }

        /// <summary>
        /// Gets the font associated with the selected and hot state.
        /// </summary>
        /// <param name="font">Font to use as a base.</param>
        protected virtual Font GetSelectedAndHotFont(Font font)
        {
            return font;
        }

        #endregion

        #region Private Methods

        private void ConvertDrawingInfo(IToolboxDrawingInfo drawingInfo)
        {
            // Text flags are mirrored for every drawing info; gradient settings only when a
            // gradient is used.
            drawingInfo.TextFormatFlags = ConvertFlags(drawingInfo.TextFormatFlags);
            if (drawingInfo.UseGradient)
            {
                drawingInfo.GradientMode = RtlConverter.Convert(drawingInfo.GradientMode);
                // Only reverse the background and gradient color if LinearGradientMode.Horizontal
                if (drawingInfo.GradientMode == System.Drawing.Drawing2D.LinearGradientMode.Horizontal)
                {
                    Color c = drawingInfo.GradientColor;
                    drawingInfo.GradientColor = drawingInfo.BackgroundColor;
                    drawingInfo.BackgroundColor = c;
                }
            }
        }

        /// <summary>
        /// Sets or clears the right-to-left flag from the current setting, and flips alignment
        /// unless the text is centred.
        /// </summary>
        private TextFormatFlags ConvertFlags(TextFormatFlags flags)
        {
            if (RightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }
            else
            {
                flags &= ~TextFormatFlags.RightToLeft;
            }

            if ((flags & TextFormatFlags.HorizontalCenter) != TextFormatFlags.HorizontalCenter)
            {
                // Anything not right-aligned becomes right-aligned, and right becomes left.
                // Applying this twice restores the flags, which makes switching back and forth
                // reversible.
                if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
                {
                    flags &= ~TextFormatFlags.Right;
                }
                else
                {
                    flags |= TextFormatFlags.Right;
                }
            }

            return flags;
        }

        #endregion
    }
}
