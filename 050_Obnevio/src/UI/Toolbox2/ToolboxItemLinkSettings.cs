using System.Drawing;

namespace Obnevio.UI.Toolbox2
{
  /// <summary>
  /// Represents a <see cref="Toolbox" />'s settings for an <see cref="ToolboxItem" />
  /// drawn in 'hyperlink' mode.
  /// </summary>
  /// <seealso cref="ToolboxMemberSettings" />
  public class ToolboxItemLinkSettings : ToolboxMemberSettings
  {

    /// <summary>
    /// An underlined copy of the current font. This class owns the copy and disposes it whenever it
    /// is replaced or the settings are disposed.
    /// </summary>
    private Font underlinedFont;

    /// <summary>
    /// Constructs a new <see cref="ToolboxItemLinkSettings" /> object with the specified font.
    /// </summary>
    public ToolboxItemLinkSettings( Font font )
      : base( font )
    {
      // Goes through the setter so the underlined copy is built from the constructor's font.
      this.UnderlinedFont = font;
      this.ConfirmDelete = true;
      this.ConfirmDeleteMessage = Resource.Toolbox_DefaultDeleteItemPrompt;
    }

    /// <summary>
    /// Base font used to make the hot font (underlined).
    /// </summary>
    protected Font UnderlinedFont
    {
      get
      {
        return underlinedFont;
      }
      set
      {
        // The old copy is disposed before the new one is made, so a font is not leaked each time
        // the font changes. Assigning null clears the copy without creating a new one.
        if ( underlinedFont != value )
        {
          if ( underlinedFont != null )
          {
            underlinedFont.Dispose();
          }
          if ( value == null )
          {
            underlinedFont = null;
          }
          else
          {
            underlinedFont = new Font( value, FontStyle.Underline );
          }
        }
      }
    }

    /// <summary>
    /// All unmanaged resources are freed.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // The field is set to null after disposal, so a second Dispose call does not dispose the
      // font twice.
      if ( underlinedFont != null )
      {
        underlinedFont.Dispose();
        underlinedFont = null;
      }
    }

    /// <summary>
    /// Occurs when the <see cref="ToolboxMemberSettings.Font">Font</see> property has been set.
    /// </summary>
    protected override void OnFontChanged( Font font )
    {
      // The underlined copy is rebuilt before the base handler runs, so any drawing info rebuilt
      // there already sees the new hot font.
      this.UnderlinedFont = font;
      base.OnFontChanged( font );
    }

    /// <summary>
    /// Occurs when 'regular' item is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateDrawingInfo()
    {
      return
        new ToolboxDrawingInfo
        {
          BackgroundColor = SystemColors.Control,  //use system color (depends on user's chosen theme)
          TextColor = SystemColors.ControlText,    //use system color (depends on user's chosen theme)
          DrawBorder = false,                      //items drawn in 'link' mode have no border
          Font = GetNormalFont( Font ),            //user's chosen font or control's font
        };
    }

    /// <summary>
    /// Occurs when an item drawn in 'selected' mode is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateSelectedDrawingInfo()
    {
      IToolboxDrawingInfo drawingInfo = OnCreateDrawingInfo();
      // In link mode, selection only adds a focus rectangle and keeps the regular colours.
      drawingInfo.DrawFocusRectangle = true;
      return drawingInfo;
    }
   
    /// <summary>
    /// Occurs when an item drawn in 'hot' mode is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateHotDrawingInfo()
    {
      IToolboxDrawingInfo drawingInfo = OnCreateDrawingInfo();
      // A hot item is drawn with the underlined font, which gives it the hyperlink look.
      drawingInfo.Font = GetHotFont( Font );
      return drawingInfo;
    }

    /// <summary>
    /// Occurs when an item drawn in 'selected' and 'hot' mode is drawn for the first time. 
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateSelectedAndHotDrawingInfo()
    {
      // Builds on the hot drawing info, so a selected and hot item is underlined and also gets a
      // focus rectangle.
      IToolboxDrawingInfo drawingInfo = OnCreateHotDrawingInfo();
      drawingInfo.DrawFocusRectangle = true;
      return drawingInfo;
    }

    /// <summary>
    /// Occurs when the hot font of the item is being determined. 
    /// </summary>
    protected override Font GetHotFont( Font font )
    {
      // The font passed in is ignored; the hot font is always the cached underlined copy of the
      // current Font.
      return UnderlinedFont;
    }
  }
}
