/*
 * Tree node for a folder browser that stores an entry's kind, whether it is a shortcut, and an id,
 * and picks its icon from those plus its expanded state. Setting EntryType or IsShortcut calls
 * SetImage, which hands the node to one of two static helpers, one for shortcuts and one for
 * normal entries. Each helper checks open versus closed, then switches on the entry type to pick
 * one of the public key strings. Those keys name images in the tree view's image list, so an icon
 * only shows when the key matches a key the list was filled with.
 */
using System.Windows.Forms;

namespace Obnevio.Connection.Web.FolderBrowser
{
  internal class BrowsableTreeNode : TreeNode
  {
    /// <summary>
    /// These are public static and not readonly, so reassigning a key changes what every later
    /// SetImage call writes. Nodes already drawn keep their old key until SetImage runs on them
    /// again.
    /// </summary>
    public static string DocumentKey = "Document";
    public static string DocumentShortcutKey = "DocumentShortcut";

    public static string FolderClosedKey = "ClosedFolder";
    public static string FolderOpenedKey = "OpenedFolder";

    public static string ShortcutOpenedKey = "OpenedShortcut";
    public static string ShortcutClosedKey = "ClosedShortcut";

    public static string RecordClosedKey = "ClosedRecord";
    public static string RecordOpenedKey = "OpenedRecord";
    public static string RecordShortcutClosedKey = "ClosedRecordShortcut";
    public static string RecordShortcutOpenedKey = "OpenedRecordShortcut";

    public static string RecordSeriesClosedKey = "ClosedRecordSeries";
    public static string RecordSeriesOpenedKey = "OpenedRecordSeries";
    public static string RecordSeriesShortcutClosedKey = "ClosedRecordSeriesShortcut";
    public static string RecordSeriesShortcutOpenedKey = "OpenedRecordSeriesShortcut";

    /// <summary>
    /// The constructor sets this to Folder by writing the field directly, so a new node has no
    /// image key until EntryType or IsShortcut is assigned or SetImage is called.
    /// </summary>
    private EntryType entryType;
    private bool isShortcut;
    /// <summary>
    /// This is a plain id with no checks. It stays 0 until set, and BrowseFoldersForm reads it back
    /// as the chosen entry.
    /// </summary>
    private int entryId;

    public BrowsableTreeNode()
    {
      this.entryType = EntryType.Folder;
    }

    public EntryType EntryType
    {
      get { return this.entryType; }
      set
      {
        this.entryType = value;
        // The icon is refreshed on every assignment, even when the same value is assigned again.
        this.SetImage();
      }
    }

    public bool IsShortcut
    {
      get { return this.isShortcut; }
      set
      {
        this.isShortcut = value;
        this.SetImage();
      }
    }

    public bool IsExpandable
    {
      // Only Document is a leaf; every other type counts as expandable, including values outside
      // the named cases.
      get { return (this.entryType != EntryType.Document); }
    }

    public bool IsClosed
    {
      // This reads TreeNode's live IsExpanded state rather than a stored flag.
      get { return !this.IsExpanded; }
    }

    public int EntryId { get => entryId; set => entryId = value; }

    /// <summary>
    /// Nothing in this class reacts to expand or collapse, so whatever expands or collapses the
    /// node must call this afterwards for the open or closed icon to appear.
    /// </summary>
    public void SetImage()
    {
      if (!this.IsShortcut)
      {
        BrowsableTreeNode.SetNormalImage(this);
      }
      else
      {
        BrowsableTreeNode.SetShortcutImage(this);
      }
    }

    /// <summary>
    /// Example: a collapsed RecordFolder shortcut takes the closed branch and gets
    /// ClosedRecordShortcut for both keys.
    /// </summary>
    private static void SetShortcutImage(BrowsableTreeNode browsableTreeNode)
    {
      if (browsableTreeNode.IsClosed)
      {
        switch (browsableTreeNode.EntryType)
        {
          case EntryType.Folder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.ShortcutClosedKey;
            // Giving SelectedImageKey the same key keeps the icon from changing when the node is
            // selected.
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.ShortcutClosedKey;
            break;

          case EntryType.RecordFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordShortcutClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordShortcutClosedKey;
            break;

          case EntryType.RecordSeriesFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordSeriesShortcutClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordSeriesShortcutClosedKey;
            break;

          case EntryType.Document:
            // Both branches use this same key, so expanding a document never changes its icon.
            browsableTreeNode.ImageKey = BrowsableTreeNode.DocumentShortcutKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.DocumentShortcutKey;
            break;

          // Any other EntryType value falls back to the plain closed shortcut icon.
          default:
            browsableTreeNode.ImageKey = BrowsableTreeNode.ShortcutClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.ShortcutClosedKey;
            break;
        }
      }
      else
      {
        switch (browsableTreeNode.EntryType)
        {
          case EntryType.Folder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.ShortcutOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.ShortcutOpenedKey;
            break;

          case EntryType.RecordFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordShortcutOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordShortcutOpenedKey;
            break;

          case EntryType.RecordSeriesFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordSeriesShortcutOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordSeriesShortcutOpenedKey;
            break;

          case EntryType.Document:
            browsableTreeNode.ImageKey = BrowsableTreeNode.DocumentShortcutKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.DocumentShortcutKey;
            break;

          default:
            browsableTreeNode.ImageKey = BrowsableTreeNode.ShortcutOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.ShortcutOpenedKey;
            break;
        }
      }
    }

    /// <summary>
    /// This mirrors SetShortcutImage but uses the non-shortcut keys. Example: an expanded
    /// RecordSeriesFolder gets OpenedRecordSeries.
    /// </summary>
    private static void SetNormalImage(BrowsableTreeNode browsableTreeNode)
    {
      if (browsableTreeNode.IsClosed)
      {
        switch (browsableTreeNode.EntryType)
        {
          case EntryType.Folder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.FolderClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.FolderClosedKey;
            break;

          case EntryType.RecordFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordClosedKey;
            break;

          case EntryType.RecordSeriesFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordSeriesClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordSeriesClosedKey;
            break;

          case EntryType.Document:
            browsableTreeNode.ImageKey = BrowsableTreeNode.DocumentKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.DocumentKey;
            break;

          // Types not listed fall back to the closed folder icon.
          default:
            browsableTreeNode.ImageKey = BrowsableTreeNode.FolderClosedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.FolderClosedKey;
            break;
        }
      }
      else
      {
        switch (browsableTreeNode.EntryType)
        {
          case EntryType.Folder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.FolderOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.FolderOpenedKey;
            break;

          case EntryType.RecordFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordOpenedKey;
            break;

          case EntryType.RecordSeriesFolder:
            browsableTreeNode.ImageKey = BrowsableTreeNode.RecordSeriesOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.RecordSeriesOpenedKey;
            break;

          case EntryType.Document:
            browsableTreeNode.ImageKey = BrowsableTreeNode.DocumentKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.DocumentKey;
            break;

          default:
            browsableTreeNode.ImageKey = BrowsableTreeNode.FolderOpenedKey;
            browsableTreeNode.SelectedImageKey = BrowsableTreeNode.FolderOpenedKey;
            break;
        }
      }
    }
  }
}
