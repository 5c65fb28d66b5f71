using System.Drawing;


namespace Obnevio.UI.Toolbox2
{
  /// <summary>
  /// Represents a <see cref="Toolbox" />'s settings for an <see cref="ToolboxItem" />
  /// drawn in 'thumbnail' mode.
  /// </summary>
  /// <seealso cref="ToolboxMemberSettings" />
  public class ToolboxItemSettings : ToolboxMemberSettings
  {
    /// <summary>
    /// Constructs a new <see cref="ToolboxItemSettings" /> object with the specified font.
    /// </summary>
    public ToolboxItemSettings( Font font )
      : base( font )

    {
      this.ConfirmDelete = true;
      this.ConfirmDeleteMessage = Resource.Toolbox_DefaultDeleteItemPrompt;
    }

    /// <summary>
    /// Occurs when 'regular' item is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateDrawingInfo()
    {
      // A regular tile has an empty border colour and no border, so only the selected and hot
      // states are outlined.
      return
        new ToolboxDrawingInfo
        {
          BackgroundColor = SystemColors.Control,      //use system color (depends on user's chosen theme)
          BorderColor = Color.Empty,                   //'Regular' items are drawn without a border
          TextColor = SystemColors.ControlText,        //use system color (depends on user's chosen theme)
          DrawBorder = false,                          //'Regular' items are drawn without a border
          Font = GetNormalFont( Font ),                //user's chosen font or control's font
        };
    }

    /// <summary>
    /// Occurs when an item drawn in 'selected' mode is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateSelectedDrawingInfo()
    {
      // The selected state uses CornflowerBlue with an alpha of 50, so the theme's background
      // shows through the tint.
      return
        new ToolboxDrawingInfo
        {
          //CornflowerBlue looks nice on top of most themes, so we'll use it.
          BackgroundColor = Color.FromArgb( 50, Color.CornflowerBlue ),
          BorderColor = Color.CornflowerBlue,
          TextColor = SystemColors.ControlText,        //use system color (depends on user's chosen theme)  
          Font = GetSelectedFont( Font ),              //user's chosen font or control's font
        };
    }

    /// <summary>
    /// Occurs when an item drawn in 'hot' mode is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateHotDrawingInfo()
    {
      // The alpha rises from 50 for selected to 75 for hot and 125 for selected and hot, so each
      // stronger state is drawn with a more opaque tint. All three states use the same opaque
      // CornflowerBlue border.
      return
        new ToolboxDrawingInfo
        {
          //used Colors.CornflowerBlue again
          BackgroundColor = Color.FromArgb( 75, Color.CornflowerBlue ),
          BorderColor = Color.CornflowerBlue,
          TextColor = SystemColors.ControlText,        //use system color (depends on user's chosen theme)
          Font = GetHotFont( Font ),                   //user's chosen font or control's font
        };
    }

    /// <summary>
    /// Occurs when an item drawn in 'selected' and 'hot' mode is drawn for the first time.
    /// </summary>
    protected override IToolboxDrawingInfo OnCreateSelectedAndHotDrawingInfo()
    {
      // At an alpha of 125 the tint is roughly half opaque, the strongest of the tile states.
      return
        new ToolboxDrawingInfo
        {
          BackgroundColor = Color.FromArgb( 125, Color.CornflowerBlue ),
          BorderColor = Color.CornflowerBlue,
          TextColor = SystemColors.ControlText,        //use system color (depends on user's chosen theme)
          Font = GetSelectedAndHotFont( Font ),        //user's chosen font or control's font
        };
    }

  }
}
