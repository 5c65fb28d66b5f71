using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System;

namespace Obnevio.UI.Toolbox2
{
  /// <summary>
  /// The base class of a toobox item. This control cannot contain any other <see cref="ToolboxItem" />s or objects.
  /// </summary>
  [Serializable]
  public class ToolboxItem : ToolboxMember, IToolboxItem
  {
    /// <summary>
    /// The key is looked up in Toolbox.ImageList each time Image is read, so a key missing from the
    /// list yields a null image rather than an error.
    /// </summary>
    private string imageKey;
    private string dataKey;    
    private string category;
    /// <summary>
    /// Assigned once per instance at construction and never reassigned, so Cut and Copy can refer
    /// to the item by this string.
    /// </summary>
    private string id = Guid.NewGuid().ToString();

    /// <summary>
    ///  Constructs a new <see cref="ToolboxItem" />.
    /// </summary>
    /// <param name="toolbox">The <see cref="Toolbox" /> that is ultimately hosting the item.</param>
    /// <param name="name">The name of the item.</param>
    /// <param name="description">Optional tooltip for the item should be specified here.</param>
    /// <param name="category">The name of the category that this item belongs to.</param>
    /// <param name="dataKey">Optional string containing data that further describes the item.</param>
    /// <param name="imageKey">Optional string containing the key to the small image (16x16) within the toolbox's 
    /// image list (<see cref="Toolbox.ImageList" />).</param>
    public ToolboxItem( Toolbox toolbox, string name, string dataKey, string description, string category, string imageKey )
     : base( toolbox, name, description )
    {
      // Only the name is required; dataKey, description, category and imageKey may be null or
      // empty.
      if ( string.IsNullOrEmpty( name ) )
      {
        throw new ArgumentException( "name" );
      }
      this.dataKey = dataKey;
      this.imageKey = imageKey;
      this.category = category;
    }

    /// <summary>
    /// The ID of the item. This is generated when an <see cref="ToolboxItem" /> is first instantiated. 
    /// </summary>
    public virtual string ID
    {
      get
      {
        return id;
      }
    }

    /// <summary>
    /// The name of the category that this item belongs to.
    /// </summary>
    /// <remarks>
    /// This property can be set by the <see cref="Toolbox.MoveItem(IToolboxItem, string)" />.
    /// </remarks>
    public virtual string Category
    {
      get
      {
        return category;
      }
      set
      {
        category = value;
      }
    }

    /// <summary>
    /// The <see cref="Image" /> of the item.
    /// </summary>
    /// <remarks>
    /// Note that this property is the equivalent of Toolbox.ImageList[item.ImageKey].
    /// </remarks>
    public virtual Image Image
    {
      get
      {
        // Returns null when the item is not hosted by a toolbox or the key is absent from its
        // image list.
        if ( Toolbox != null && Toolbox.ImageList.ContainsKey( this.ImageKey ) )
        {
          return this.Toolbox.ImageList[this.ImageKey];
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// The key of the small image (16x16) in the toolbox's <see cref="Toolbox.ImageList" /> that will represent
    /// the item.
    /// </summary>
    public virtual string ImageKey
    {
      get
      {
        return imageKey;
      }
    }

    /// <summary>
    /// An optional string containing data that further describes the item.
    /// </summary>
    public virtual string DataKey
    {
      get
      {
        return dataKey;
      }
    }

    /// <summary>
    /// True, if the item can be cut. otherwise false.
    /// </summary>
    public virtual bool CanCut
    {
      get
      {
        // Cutting an item either moves it within the toolbox (reordering) or removes it and
        // recreates it elsewhere (deletion and creation), so either permission is enough. Returns
        // false when no settings are available.
        return Settings != null && ( Settings.AllowDeletion && Settings.AllowCreation || Settings.AllowReordering );
      }
    }

    /// <summary>
    /// True, if the item can be copied. otherwise false.
    /// </summary>
    public virtual bool CanCopy
    {
      get
      {
        return Settings != null && Settings.AllowCreation;
      }
    }

    /// <summary>
    /// Returns the index of this <see cref="ToolboxItem" /> in the <see cref="ToolboxCategory" />.
    /// </summary>
    public override int Index
    {
      get
      {
        if ( Toolbox != null )
        {
          // Returns -1 when the item is not hosted or its category name does not resolve to a
          // ToolboxCategory.
          ToolboxCategory category = Toolbox[this.Category] as ToolboxCategory;
          if ( category != null )
          {
            return category.IndexOf( this );
          }
        }
        return -1;
      }
    }

    /// <summary>
    /// Returns the index of the item among the category's VISIBLE items.
    /// </summary>
    public override int VisibleIndex
    {
      get
      {
        ReadOnlyCollection<IToolboxItem> items = Toolbox[Category].Items;
        // Counts only the visible items before this one, so hidden items do not take up an index.
        // With items A (visible), B (hidden), C (visible), the item C gets index 1. If this item
        // is not in the category's list, the result is -1.
        int index = 0;
        for ( int i = 0; i < items.Count; i++ )
        {
          if ( items[i] == this )
          {
            return index;
          }
          if ( items[i].Visible )
          {
            index++;
          }
        }
        return -1;
      }
    }

    /// <summary>
    /// The bounds of the item including its indent and the space for the drop indicator.
    /// </summary>
    protected internal override Rectangle BoundsWithMargin
    {
      get
      {
        Rectangle bounds = this.Bounds;
        bool rightToLeft = ( (Control)ToolboxInternal ).RightToLeft == RightToLeft.Yes;
        // The indent goes on the left, or on the right in right-to-left layout, and the drop
        // indicator height is added below the item. For a 100x20 item with an indent of 16 and an
        // indicator height of 4, the result is 116x24 and starts 16 pixels to the left.
        Padding margin = new Padding( rightToLeft ? 0 : ToolboxInternal.ItemIndent, 0, rightToLeft ? ToolboxInternal.ItemIndent : 0, ToolboxInternal.DropIndicatorHeight );
        return new Rectangle( bounds.X - margin.Left, bounds.Y - margin.Top, bounds.Width + margin.Horizontal, bounds.Height + margin.Vertical );
      }
    }

    /// <summary>
    /// The number of visible items in the containing category.
    /// </summary>
    protected override int SiblingCount
    {
      get
      {
        // Returns -1 when the item is unhosted or its category is not found.
        if ( Toolbox != null && Toolbox[Category] != null )
        {
          return ( (ToolboxCategory)Toolbox[Category] ).VisibleItemCount;
        }
        return -1;
      }
    }

    /// <summary>
    /// The toolbox's settings for items.
    /// </summary>
    protected override IToolboxMemberSettings Settings
    {
      get
      {
        if ( Toolbox != null )
        {
          return Toolbox.ItemSettings;
        }
        return null;
      }
    }

    /// <summary>
    /// The image drawn for the item.
    /// </summary>
    protected override Image ImageInternal
    {
      get
      {
        return Image;
      }
    }

    /// <summary>
    /// Activates this item in the hosting toolbox.
    /// </summary>
    public virtual void Activate()
    {
      ToolboxInternal.Activate( this as IToolboxItem );
    }

    /// <summary>
    /// Draws the <see cref="ToolboxItem" /> on the specified graphics context.
    /// </summary>
    /// <param name="g">The <see cref="Graphics" /> context to draw the image on.</param>
    public virtual void Draw( Graphics g )
    {
      IToolboxDrawingInfo drawingInfo = GetDrawingInfo();
      // Nothing is drawn when no drawing info is available. Otherwise the background, border, text
      // and image are drawn in that order, each on top of the one before.
      if ( drawingInfo != null )
      {
        DrawBackground( g, drawingInfo );
        DrawBorder( g, drawingInfo );
        DrawTextAndImage( g, drawingInfo );
      }
    }

    /// <summary>
    /// Stores a reference to the item on the clipboard and set <see cref="ToolboxControl.WasCut" /> to 
    /// true. The <see cref="Toolbox" /> can paste the item using <see cref="Toolbox.ClipboardItem" /> after
    /// calling Cut.
    /// </summary>
    public virtual void Cut()
    {
      // Only the ID is stored, not the item itself, so the toolbox resolves the item again when it
      // pastes. WasCut tells the paste step whether to move the item or duplicate it.
      ToolboxInternal.ClipboardItemID = ID;
      ToolboxInternal.WasCut = true;
    }

    /// <summary>
    /// Stores a reference to the item on the clipboard and set <see cref="ToolboxControl.WasCut" /> to 
    /// false. The <see cref="Toolbox" />" can paste the item using <see cref="Toolbox.ClipboardItem" /> after
    /// calling Copy.
    /// </summary>
    public virtual void Copy()
    {
      ToolboxInternal.ClipboardItemID = ID;
      ToolboxInternal.WasCut = false;
    }

    /// <summary>
    /// Deletes this item.
    /// </summary>
    public override void Delete()
    {
      if ( Toolbox != null )
      {
        ( Toolbox[Category] as ToolboxCategory ).Delete( this );
      }
    }

    /// <summary>
    /// Moves this item up within the containing category.
    /// </summary>
    public override void MoveUp()
    {
      if ( this.Toolbox != null )
      {
        ( Toolbox[Category] as ToolboxCategory ).MoveUpOrDown( this, true );
      }
    }

    /// <summary>
    /// Moves this item down within the containing category.
    /// </summary>
    public override void MoveDown()
    {
      if ( this.Toolbox != null )
      {
        ( Toolbox[Category] as ToolboxCategory ).MoveUpOrDown( this, false );
      }
    }

    /// <summary>
    /// Returns false if the new name is blank, otherwise true.
    /// </summary>
    public override bool ValidateName( string newName, out string validationError )
    {
      if ( string.IsNullOrEmpty( newName ) )
      {
        validationError = Resource.Validation_ToolboxItem_CannotBeBlank;
        return false;
      }
      validationError = null;
      return true;
    }

    /// <summary>
    /// Releases the resources used by the item.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
    }

    /// <summary>
    /// Returns a human-friendly representation of the <see cref="ToolboxItem" />.
    /// </summary>
    /// <returns>The name of the <see cref="ToolboxItem" />.</returns>
    public override string ToString()
    {
      // Formats the item as, for example, "Button (in Controls)".
      return string.Format( "{0} (in {1})", Name, Category );      
    }

    internal void NotifyCategoryVisibleChanged()
    {
      OnCategoryVisibleChanged();
    }

    internal void NotifyCategoryIsExpandedChanged()
    {
      OnCategoryIsExpandedChanged();
    }

    /// <summary>
    /// Occurs when the <see cref="ToolboxCategory.Visible">Visible</see> property of this item's category is updated.
    /// </summary>
    protected virtual void OnCategoryVisibleChanged()
    {

    }

    /// <summary>
    /// Occurs when the <see cref="ToolboxCategory.IsExpanded">IsExpanded</see> property of this item's category is updated.
    /// </summary>
    protected virtual void OnCategoryIsExpandedChanged()
    {

    }

    protected override void OnNameChanged( string oldName, string newName )
    {
      base.OnNameChanged( oldName, newName );
      // Sorting runs after the base handler, so the item is placed by its new name. This reads
      // Toolbox without a null check, so it expects the item to be hosted when it is renamed.
      if ( this.Toolbox.Settings.AutomaticItemSorting )
      {
        this.Toolbox.SortItems( this.Toolbox[this.Category] );        
      }
    }

    /// <summary>
    /// Used in Toolbox.Load(XPath, *, *) to load items.
    /// </summary>
    public class ToolboxItemProxy
    {
      private string name;
      private bool isSelected;
      private string description;
      private string category;
      private string imageKey;
      private string dataKey;
      private object tag;

      /// <summary>
      /// Holds the item's values while items are loaded, before the ToolboxItem objects are built.
      /// Category can be set so that the target category can be changed before the item is created.
      /// </summary>
      public ToolboxItemProxy( string name, string dataKey, string description, string category, string imageKey, bool isSelected )
      {
        this.name = name;
        this.dataKey = dataKey;
        this.description = description;
        this.category = category;
        this.imageKey = imageKey;
        this.isSelected = isSelected;
      }

      public string Name
      {
        get
        {
          return name;
        }
      }

      public bool IsSelected
      {
        get
        {
          return isSelected;
        }
      }

      public string Category
      {
        get
        {
          return category;
        }
        set
        {
          category = value;
        }
      }

      public string Description
      {
        get
        {
          return description;
        }
      }

      public string ImageKey
      {
        get
        {
          return imageKey;
        }
      }

      public string DataKey
      {
        get
        {
          return dataKey;
        }
      }

      /// <summary>
      /// Meant for use by controls that inherit from <see cref="Toolbox" />. If the Toolbox
      /// is not used by inheriting from it, put a reference to your own proxy class containing
      /// any required data.
      /// </summary>
      public object Tag
      {
        get
        {
          return tag;
        }
        set
        {
          tag = value;
        }
      }

      /// <summary>
      /// Returns DataKey, which may be null.
      /// </summary>
      public override string ToString()
      {
        return DataKey;
      }

    }

  }
}
