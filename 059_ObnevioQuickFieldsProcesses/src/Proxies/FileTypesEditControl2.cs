/*
 * Edits a TextExtractionOptions value, which holds a list of file extensions and a UsePDFIFilter
 * flag. Load splits the value's extensions across three group checkboxes (doc/xls/ppt, the six x/m
 * variants, and pdf) and a grid of leftover custom extensions; Save rebuilds a new options object
 * from those controls and assigns it to Value. The extensions offered come from a static scan of
 * HKEY_CLASSES_ROOT that runs once, keeps extensions whose persistent handler is not the null
 * filter, and caches shell type names and 16x16 icons for the combo and grid. The saving and
 * loading flags stop a loop in which Save sets Value, OnValueChanged calls Load, and Load changes
 * checkboxes whose handlers call Save.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.UI;

using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

#endregion

namespace Obnevio.QuickFields.Processes.Proxies
{
  /// <summary>
  /// Edit control for selecting which file types to extract text as well as the PDF import method.
  /// Uses <see cref="TextExtractionOptions"/> as its value type.
  /// </summary>
  public class FileTypesEditControl2 : EditPanelControlBase
  {
    /// <summary>
    /// Combobox used to display list of file types
    /// </summary>
    public class FileTypesCombo : ComboBoxEx
    {
      /// <summary>
      /// Overrides DrawItem to draw the icons assoicated with the file name
      /// </summary>
      protected override void OnDrawItem(DrawItemEventArgs e)
      {
        // EndEllipsis cuts long text with "...", and NoPrefix shows '&' literally; in
        // right-to-left mode the text is right-aligned and laid out right to left.
        var flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
        if (RightToLeft == RightToLeft.Yes)
          flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

        // An index of -1 with nothing selected is the closed box showing no item, so only the
        // background and the instruction text are painted, like a placeholder.
        if (e.Index == -1 && SelectedItem == null)
        {
          var foreColor = e.ForeColor;
          var backColor = e.BackColor;
          // When disabled, gray text on the control color replaces the colors supplied by the
          // event.
          if (!Enabled)
          {
            foreColor = SystemColors.GrayText;
            backColor = SystemColors.Control;
          }
          using (var backgroundFillBrush = new SolidBrush(backColor))
            e.Graphics.FillRectangle(backgroundFillBrush, e.Bounds);

          if (!string.IsNullOrEmpty(InstructionText))
            TextRenderer.DrawText(e.Graphics, InstructionText, e.Font, e.Bounds, foreColor, flags);
        }
        else if (e.Index != -1)
        {
          e.DrawBackground();

          // Items are bare extensions without a dot, so an item "txt" with cached description D
          // draws as "D (.txt)"; with no cached description it draws as " (.txt)".
          string ext = Items[e.Index] as string;
          var text = $"{GetText(ext)} (.{ext})";
          var image = GetImage(ext);

          if (image != null)
          {
            // The icon sits at the left edge in left-to-right mode and at the right edge
            // otherwise, drawn one pixel below the item top.
            var imageX = RightToLeft == RightToLeft.No ? e.Bounds.X : e.Bounds.Right - image.Width;
            e.Graphics.DrawImage(image, new Rectangle(imageX, e.Bounds.Y + 1, image.Width, image.Height));
          }
          if (!string.IsNullOrEmpty(text))
          {
            int padding = 2;
            int imageWidth = image != null ? image.Width : 0;
            // Example: bounds X=0, width 200 and a 16px icon give a text rectangle starting at 18
            // with width 182; in right-to-left mode it starts at 0 and still stops short of the
            // icon on the right.
            var textX = RightToLeft == RightToLeft.No ? e.Bounds.X + imageWidth + padding : e.Bounds.X;
            var rect = new Rectangle(textX, e.Bounds.Y, e.Bounds.Width - imageWidth - padding, e.Bounds.Height);

            TextRenderer.DrawText(e.Graphics, text, e.Font, rect, e.ForeColor, e.BackColor, flags);
          }
        }
      }

      /// <summary>
      /// Overrides OnDelayLoadData to get the list of currently installed and supported IFilters
      /// </summary>
      protected override void OnDelayLoadData(DelayLoadEventArgs e)
      {
        // Runs when the list is first needed and fills it from the shared extension cache; the
        // instruction text is then cleared because real items exist.
        foreach (var type in GetIFiltersList())
          e.Add(type);
        e.InstructionText = string.Empty;
      }

      /// <summary>
      /// When nothing has been typed yet, a leading '.' returns false instead of going to base
      /// navigation; the items themselves carry no dot.
      /// </summary>
      protected override bool OnAdvancedKeyNavigationKeyPressed(char keyPressed)
      {
        if (string.IsNullOrEmpty(this.AdvancedKeyNavigationText) && keyPressed == '.')
        {
          return false;
        }
        return base.OnAdvancedKeyNavigationKeyPressed(keyPressed);
      }
    }


    /// <summary>
    /// Used by GetTypeInfo to get the shell type name and icon for an extension such as ".txt".
    /// </summary>
    [DllImport("shell32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern int SHGetFileInfo(string pszPath, int dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

    /// <summary>
    /// SHGFI_LARGEICON is zero, so a large icon is what the shell returns whenever SHGFI_SMALLICON
    /// is absent.
    /// </summary>
    [Flags]
    public enum SHGetFileInfoConstants
    {
      SHGFI_ICON = 0x000000100,     // get icon
      SHGFI_DISPLAYNAME = 0x000000200,     // get display name
      SHGFI_TYPENAME = 0x000000400,     // get type name
      SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
      SHGFI_EXETYPE = 0x000002000,     // return exe type
      SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
      SHGFI_SELECTED = 0x000010000,     // show icon in selected state
      SHGFI_LARGEICON = 0x000000000,     // get large icon
      SHGFI_SMALLICON = 0x000000001,     // get small icon
      SHGFI_OPENICON = 0x000000002,     // get open icon
      SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
      SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
      SHGFI_ADDOVERLAYS = 0x000000020,     // apply the appropriate overlays
    }

    /// <summary>
    /// Sequential layout with Auto charset matches the native structure; the two strings are fixed
    /// inline buffers of 260 and 80 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct SHFILEINFO
    {
      public IntPtr hIcon;
      public int iIcon;
      public int dwAttributes;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      public string szDisplayName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
      public string szTypeName;
    };

    private const int MaxPathLength = 260;
    /// <summary>
    /// IsNullFilter compares a handler's registered add-in value against this text, ignoring case.
    /// </summary>
    private const string NullFilterCLSID = "{c3278e90-bea7-11cd-b579-08002b30bfeb}";

    /// <summary>
    /// These static caches are shared by every instance and filled only once, by GetIFiltersList;
    /// keys are extensions without the leading dot.
    /// </summary>
    private static List<string> extensions = new List<string>();
    private static Dictionary<string, string> descriptions = new Dictionary<string, string>();
    private static Dictionary<string, Image> images = new Dictionary<string, Image>();

    /// <summary>
    /// Once set to true, the registry is not scanned again for the rest of the process.
    /// </summary>
    private static bool isInitialized = false;
    private bool saving;
    private bool loading;
    /// <summary>
    /// Refreshed by each Load; uxPDF_CheckedChanged reads it to decide whether uxUsePDFIFilter may
    /// be enabled.
    /// </summary>
    private bool hasPDFIfilter;

    private System.ComponentModel.IContainer components;
    private CheckBox uxOffice2003;
    private CheckBox uxOffice2007;
    private CheckBox uxPDF;
    private CheckBox uxCustom;
    private DataGridView uxAppliedFileTypes;
    private DataGridViewImageColumn uxImageColumn;
    private DataGridViewTextBoxColumn uxExtensionColumn;
    private DataGridViewTextBoxColumn uxDescriptionColumn;
    private Button uxRemove;
    private Button uxAdd;
    private FileTypesCombo uxFileTypesList;
    private Panel uxCustomExtensions;
    private CheckBox uxUsePDFIFilter;

    public FileTypesEditControl2()
    {
		  InitializeComponent();
      uxFileTypesList.ItemHeight = 18;
      uxFileTypesList.ShouldDelayLoad = true;
      // The drop-down spans from the panel's near edge to 13 pixels past the control, e.g. Width
      // 300 and indent 20 give 293; the WidthChanged handler keeps it updated.
      uxFileTypesList.DropDownWidth = this.Width - FileTypesListIndent + 13;
      this.WidthChanged += FileTypesEditControl2_WidthChanged;
	  }

    public override Type ExpectedValueType
    {
      get { return typeof (List<string>); }
    }

    /// <summary>
    /// The distance from the control's near edge to the custom-extensions panel, mirrored for
    /// right-to-left; e.g. Width 300, panel width 250 at Left 20 gives 20 normally and 30 in
    /// right-to-left mode.
    /// </summary>
    private int FileTypesListIndent
    {
      get
      {
        return RightToLeft == RightToLeft.No
          ? uxCustomExtensions.Left
          : Width - uxCustomExtensions.Width - uxCustomExtensions.Left;
      }
    }

    /// <summary>
    /// Opens the list and subscribes a handler that moves to the next property once it closes; that
    /// handler unsubscribes itself, so each call advances only once.
    /// </summary>
    public override void EditValue()
    {
      if (uxFileTypesList.DropDownStyle == ComboBoxStyle.DropDownList)
      {
        uxFileTypesList.DroppedDown = true;
        uxFileTypesList.DropDownClosed += FileTypesList_DropDownClosed;
      }
      else
        SelectNextProperty();
    }

    /// <summary>
    /// Opens the list or focuses it, but unlike EditValue it does not move on to the next property.
    /// </summary>
    public override void EditProperty()
    {
      if (uxFileTypesList.DropDownStyle == ComboBoxStyle.DropDownList)
        uxFileTypesList.DroppedDown = true;
      else
        uxFileTypesList.Focus();
    }

    public override void Load()
    {
      // Save assigns Value, which raises OnValueChanged and calls back here; returning early keeps
      // the controls from being rebuilt in the middle of a save.
      if (this.saving) return;

      // While loading is true, the checkbox handlers still call Save, but Save returns at once, so
      // resetting the controls does not write a half-built value.
      loading = true;
      uxPDF.Checked = false;
      uxOffice2003.Checked = false;
      uxOffice2007.Checked = false;
      uxAppliedFileTypes.Rows.Clear();

      var options = Value as TextExtractionOptions;
      // A copy is used so that removing grouped extensions leaves options.FileTypes untouched;
      // whatever remains at the end becomes custom grid rows.
      var optionExtensions = new List<string>(options.FileTypes);

      var availableExtensions = GetIFiltersList();
      var disabledFilters = new List<string>();

      // check the office checkbox if all the office filters are specified in the options
      if (availableExtensions.Contains("doc") || availableExtensions.Contains("xls") || availableExtensions.Contains("ppt"))
      {
        // The group is enabled when at least one of its three extensions has a filter, unless the
        // control is read-only.
        uxOffice2003.Enabled = !ReadOnly;

        // The checkbox is ticked only when all three are present; e.g. options {doc, xls, txt}
        // leave it unticked, and doc and xls stay in the list as custom extensions.
        if (optionExtensions.Contains("doc") && optionExtensions.Contains("xls") && optionExtensions.Contains("ppt"))
        {
          optionExtensions.Remove("doc");
          optionExtensions.Remove("xls");
          optionExtensions.Remove("ppt");
          uxOffice2003.Checked = true;
        }
        else
        {
          // For a partial set, each listed extension that has no installed filter is recorded in
          // disabledFilters for the warning shown at the end.
          if (optionExtensions.Contains("doc"))
            CheckAvailability(availableExtensions, disabledFilters, "doc");
          if (optionExtensions.Contains("xls"))
            CheckAvailability(availableExtensions, disabledFilters, "xls");
          if (optionExtensions.Contains("ppt"))
            CheckAvailability(availableExtensions, disabledFilters, "ppt");
          uxOffice2003.Checked = false;
        }
      }
      else
        uxOffice2003.Enabled = false;

      if (availableExtensions.Contains("docx") || availableExtensions.Contains("xlsx") || availableExtensions.Contains("pptx") || 
        availableExtensions.Contains("docm") || availableExtensions.Contains("xlsm") || availableExtensions.Contains("pptm"))
      {
        uxOffice2007.Enabled = !ReadOnly;

        // The same all-or-nothing rule as above, applied to all six extensions.
        if (optionExtensions.Contains("docx") && optionExtensions.Contains("xlsx") && optionExtensions.Contains("pptx")
          && optionExtensions.Contains("docm") && optionExtensions.Contains("xlsm") && optionExtensions.Contains("pptm"))
        {
          optionExtensions.Remove("docx");
          optionExtensions.Remove("xlsx");
          optionExtensions.Remove("pptx");
          optionExtensions.Remove("docm");
          optionExtensions.Remove("xlsm");
          optionExtensions.Remove("pptm");
          uxOffice2007.Checked = true;
        }
        else
        {
          if (optionExtensions.Contains("docx"))
            CheckAvailability(availableExtensions, disabledFilters, "docx");
          if (optionExtensions.Contains("docm"))
            CheckAvailability(availableExtensions, disabledFilters, "docm");
          if (optionExtensions.Contains("xlsx"))
            CheckAvailability(availableExtensions, disabledFilters, "xlsx");
          if (optionExtensions.Contains("xlsm"))
            CheckAvailability(availableExtensions, disabledFilters, "xlsm");
          if (optionExtensions.Contains("pptx"))
            CheckAvailability(availableExtensions, disabledFilters, "pptx");
          if (optionExtensions.Contains("pptm"))
            CheckAvailability(availableExtensions, disabledFilters, "pptm");
          uxOffice2007.Checked = false;
        }
      }
      else
        uxOffice2007.Enabled = false;

      // The .pdf key is checked directly, because the shared scan skips .pdf.
      hasPDFIfilter = IsPdfFilterInstalled();
      if (hasPDFIfilter)
      {
        uxPDF.Enabled = !ReadOnly;

        if (optionExtensions.Contains("pdf"))
        {
          optionExtensions.Remove("pdf");
          uxUsePDFIFilter.Checked = options.UsePDFIFilter;
          uxPDF.Checked = true;
        }
        else
        {
          uxPDF.Checked = false;
          uxUsePDFIFilter.Checked = false;
        }
      }
      else
      {
        // Without a PDF filter, a listed pdf still ticks uxPDF; an error naming the current
        // process is shown only when the options also asked to use the filter.
        if (optionExtensions.Contains("pdf"))
        {
          if(options.UsePDFIFilter)
          {
            var process = BPManager.Instance.CurrentItem as ProcessProxy;
            DisplayMissingFilterError(string.Format(Errors.TextExtractionPDFIFilterDisabled, process.Name));
          }
          optionExtensions.Remove("pdf");
          uxPDF.Checked = true;
        }
        uxUsePDFIFilter.Enabled = false;
      }
      // add whatever's left
      if (optionExtensions.Count > 0)
      {
        // A leftover extension becomes a grid row only if a filter is installed for it; otherwise
        // it is recorded as disabled, and uxCustom is ticked once any row exists.
        foreach (string ext in optionExtensions)
        {
          if (CheckAvailability(availableExtensions, disabledFilters, ext))
            AddFileType(ext);

          if (uxAppliedFileTypes.Rows.Count > 0)
            uxCustom.Checked = true;
        }
      }
      else
        uxCustom.Checked = false;

      // Selecting index 0 raises SelectedIndexChanged, which sets uxAdd; when an item is already
      // selected, uxAdd is enabled here instead.
      if (uxFileTypesList.Items.Count > 0)
      {
        if (uxFileTypesList.SelectedIndex == -1)
          uxFileTypesList.SelectedIndex = 0;
        else
          uxAdd.Enabled = !ReadOnly;
      }

      // All missing extensions are reported together in one message, joined with ", ".
      if (disabledFilters.Count > 0)
      {
        var process = BPManager.Instance.CurrentItem as ProcessProxy;
        var error = string.Format(Errors.TextExtractionIFiltersDisabled, process.Name, string.Join(", " ,disabledFilters.ToArray()));

        DisplayMissingFilterError(error);
      }

      loading = false;
    }

    /// <summary>
    /// Shows a dialog and, when an output viewer exists, also logs the same text as a warning.
    /// </summary>
    private void DisplayMissingFilterError(string disabledFilterString)
    {
      BaseProject.ShowErrorMessage(disabledFilterString);

      if (BPManager.Instance.OutputViewer != null)
      {
        var message = new OutputMessage(disabledFilterString, OutputMessageType.Warning);
        ((IOutputMessageView)BPManager.Instance.OutputViewer).AddMessage(message);
      }
    }

    /// <summary>
    /// Returns false when HKEY_CLASSES_ROOT has no .pdf key; otherwise the same handler test as the
    /// scan is used.
    /// </summary>
    private static bool IsPdfFilterInstalled()
    {
      RegistryKey pdfKey = Registry.ClassesRoot.OpenSubKey(".pdf");
      return pdfKey != null && CanExtractText(pdfKey);
    }

    /// <summary>
    /// Returns true when the extension has a filter; otherwise it appends the extension to
    /// disabledFilters and returns false. An empty extension returns false without being recorded.
    /// </summary>
    private bool CheckAvailability(List<string> availableExtensions, List<string> disabledFilters, string ext)
    {
      if (string.IsNullOrEmpty(ext)) return false;

      if (availableExtensions.Contains(ext))
        return true;
 
      disabledFilters.Add(ext);
      return false;
    }

    public override void Save()
    {
      // Checkbox changes made by Load land here and are ignored, so loading a value never writes
      // it back.
      if (loading)
        return;

      // The list is built in a fixed order: the three-extension group, then the six, then pdf,
      // then grid rows in their sorted order with duplicates skipped. The order matters because
      // AreValuesEqual compares by position.
      var fileTypes = new List<string>();

      if (uxOffice2003.Checked)
      {
        fileTypes.Add("doc");
        fileTypes.Add("xls");
        fileTypes.Add("ppt");
      }

      if (uxOffice2007.Checked)
      {
        fileTypes.Add("docx");
        fileTypes.Add("xlsx");
        fileTypes.Add("pptx");
        fileTypes.Add("docm");
        fileTypes.Add("xlsm");
        fileTypes.Add("pptm");
      }

      if (uxPDF.Checked)
        fileTypes.Add("pdf");

      if (uxCustom.Checked)
      {
        foreach (DataGridViewRow row in uxAppliedFileTypes.Rows)
        {
          var extension = row.Tag as string;
          if (!fileTypes.Contains(extension))
            fileTypes.Add(extension);
        }
      }

      // The flag stays set during the Value assignment so that the re-entrant Load returns early
      // rather than resetting the controls from the value just written.
      saving = true;

      var options = new TextExtractionOptions();
      options.FileTypes = fileTypes;
      options.UsePDFIFilter = uxUsePDFIFilter.Checked;

      Value = options;

      saving = false;
    }

    protected override void OnValueChanged(PropertyValueChangedEventArgs e)
    {
      base.OnValueChanged(e);
      // Any change to Value from outside re-runs Load so the controls match it.
      Load();
    }

    protected override void OnReadOnlyChanged()
    {
      base.OnReadOnlyChanged();

      // Enabled states are rebuilt from the cached filter list; a group stays disabled when none
      // of its extensions has a filter, even when the control is editable.
      var availableExtensions = GetIFiltersList();
      uxOffice2003.Enabled = !ReadOnly && (availableExtensions.Contains("doc") || availableExtensions.Contains("xls") || availableExtensions.Contains("ppt"));
      uxOffice2007.Enabled = !ReadOnly && (availableExtensions.Contains("docx") || availableExtensions.Contains("xlsx") || availableExtensions.Contains("pptx") ||
                             availableExtensions.Contains("docm") || availableExtensions.Contains("xlsm") || availableExtensions.Contains("pptm"));
      uxPDF.Enabled = !ReadOnly;
      uxUsePDFIFilter.Enabled = uxPDF.Enabled && IsPdfFilterInstalled();
      uxCustom.Enabled = !ReadOnly;
      uxCustomExtensions.Enabled = uxCustom.Checked && !ReadOnly;

      // enable / disable appearance-related things
      uxFileTypesList.BackColor = ReadOnly ? SystemColors.ControlLight : SystemColors.Window;
      uxAppliedFileTypes.BackgroundColor = ReadOnly ? SystemColors.ControlLight : SystemColors.Window;
      uxAppliedFileTypes.DefaultCellStyle.BackColor = ReadOnly ? SystemColors.ControlLight : SystemColors.Window;
      // A read-only grid keeps no highlighted row.
      if (ReadOnly)
        uxAppliedFileTypes.ClearSelection();
    }

    /// <summary>
    /// Equal only when both values are TextExtractionOptions with the same flag and the same
    /// extensions in the same order; e.g. {doc, xls} and {xls, doc} differ. Every other pair of
    /// values, including two nulls, counts as unequal.
    /// </summary>
    protected override bool AreValuesEqual(object oldValue, object newValue)
    {
      if (oldValue is TextExtractionOptions && newValue is TextExtractionOptions)
      {
        var oldOptions = (TextExtractionOptions)oldValue;
        var newOptions = (TextExtractionOptions)newValue;

        if (oldOptions.UsePDFIFilter != newOptions.UsePDFIFilter) return false;

        if (oldOptions.FileTypes.Count == newOptions.FileTypes.Count)
        {
          for (int i = 0; i < oldOptions.FileTypes.Count; i++)
          {
            if (oldOptions.FileTypes[i] != newOptions.FileTypes[i])
              return false;
          }
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Retrieves a text description representing the file type of the passed in extension
    /// </summary>
    /// <returns>Text representing the file type.  Returns null if no text description is found</returns>
    private static string GetText(string extension)
    {
      // Returns null for extensions the scan did not cache, including any name asked for before
      // the scan has run.
      if (descriptions.ContainsKey(extension))
        return descriptions[extension];

      return null;
    }

    /// <summary>
    /// Retrieves an image icon representing the file type of the passed in extension
    /// </summary>
    /// <returns>Icon representing the file type.  Returns null if no icon is found</returns>
    private static Image GetImage(string extension)
    {
      // Returns null for extensions that had no shell icon when the scan ran.
      if (images.ContainsKey(extension))
        return images[extension];

      return null;
    }

    /// <summary>
    /// On the first call it walks every subkey of HKEY_CLASSES_ROOT, keeping those that start with
    /// '.', are not .pdf and pass CanExtractText, and shows the wait cursor meanwhile. Every call
    /// returns the same shared list instance.
    /// </summary>
    private static List<string> GetIFiltersList()
    {
      if (!isInitialized)
      {
        Cursor.Current = Cursors.WaitCursor;

        RegistryKey root = Registry.ClassesRoot;
        string[] keys = root.GetSubKeyNames();

        foreach (string key in keys)
        {
          // Ignore .pdf file type since we might handle it differently
          // Check for IFilter support
          if (key.Length > 0 && key[0] == '.' && key != ".pdf" && CanExtractText(root.OpenSubKey(key)))
          {
            Pair<Icon, string> typeInfo = GetTypeInfo(key);
            // ".txt" becomes "txt", the key form used by all three caches.
            string ext = key.Remove(0, 1);
            string description = typeInfo.Second;

            descriptions.Add(ext, description);

            if (typeInfo.First != null)
            {
              // A 16x16 copy of the shell icon is converted to a bitmap for caching; the sized
              // copy is disposed right after.
              using (Icon icon = new Icon(typeInfo.First, new Size(16, 16)))
                images.Add(ext, icon.ToBitmap());
            }

            extensions.Add(ext);
          }
        }

        Cursor.Current = Cursors.Default;

        isInitialized = true;
      }

      return extensions;
    }

    /// <summary>
    /// SHGFI_USEFILEATTRIBUTES lets the shell answer from the extension string alone, without any
    /// real file. When the call returns 0, the result is a null icon and an empty type name.
    /// </summary>
    private static Pair<Icon, string> GetTypeInfo(string type)
    {

      SHFILEINFO shfi = new SHFILEINFO();
      uint cbFileInfo = (uint)Marshal.SizeOf(shfi.GetType());
      Icon icon = null;
      String typeName = string.Empty;

      SHGetFileInfoConstants flags = SHGetFileInfoConstants.SHGFI_ICON
                                        | SHGetFileInfoConstants.SHGFI_DISPLAYNAME
                                        | SHGetFileInfoConstants.SHGFI_TYPENAME
                                        | SHGetFileInfoConstants.SHGFI_ATTRIBUTES
                                        | SHGetFileInfoConstants.SHGFI_EXETYPE
                                        | SHGetFileInfoConstants.SHGFI_SMALLICON
                                        | SHGetFileInfoConstants.SHGFI_USEFILEATTRIBUTES;

      if (SHGetFileInfo(type, 0, ref shfi, cbFileInfo, (uint)flags) != 0)
      {
        if (shfi.hIcon != IntPtr.Zero)
          icon = Icon.FromHandle(shfi.hIcon);
        typeName = shfi.szTypeName;
      }
      return new Pair<Icon, string>(icon, typeName);
    }

    /// <summary>
    /// A handler is found on one of two routes: the extension key's own PersistentHandler default
    /// value, or, only when that subkey is absent, the class named by the extension's default
    /// value. The result is true only if a handler was found and it is not the null filter.
    /// </summary>
    private static bool CanExtractText(RegistryKey key)
    {
      string handlerClsid = string.Empty;

      // Check for extension specific filter
      RegistryKey persistentHandler = key.OpenSubKey("PersistentHandler");
      if (persistentHandler != null)
      {
        object defaultValue = persistentHandler.GetValue(string.Empty);
        if (defaultValue != null)
          handlerClsid = defaultValue.ToString();
      }
      // Check for filter assigned by file type
      else
      {
        object defaultValue = key.GetValue(string.Empty);
        if (defaultValue != null)
          handlerClsid = CheckForHandlerByClass(defaultValue.ToString());
      }

      return handlerClsid != string.Empty && !IsNullFilter(handlerClsid);
    }

    /// <summary>
    /// Follows HKEY_CLASSES_ROOT\&lt;class&gt;\CLSID to
    /// HKEY_CLASSES_ROOT\CLSID\&lt;clsid&gt;\PersistentHandler and returns its default value; any
    /// missing step returns an empty string.
    /// </summary>
    private static string CheckForHandlerByClass(string type)
    {
      string handlerClsid = string.Empty;

      RegistryKey root = Registry.ClassesRoot;
      RegistryKey fileType = root.OpenSubKey(type);

      if (fileType != null)
      {
        fileType = fileType.OpenSubKey("CLSID");
        if (fileType != null)
        {
          object defaultValue = fileType.GetValue(string.Empty);
          if (defaultValue != null)
          {
            string clsid = defaultValue.ToString();

            fileType = root.OpenSubKey("CLSID");
            if (fileType != null)
            {
              fileType = fileType.OpenSubKey(clsid);
              if (fileType != null)
              {
                fileType = fileType.OpenSubKey("PersistentHandler");
                if (fileType != null)
                {
                  defaultValue = fileType.GetValue(string.Empty);
                  if (defaultValue != null)
                    handlerClsid = defaultValue.ToString();
                }
              }
            }
          }
        }
      }

      return handlerClsid;
    }

    /// <summary>
    /// Reads the default value of the fixed-GUID subkey under the handler's
    /// PersistentAddinsRegistered key. Any missing key or value counts as not the null filter.
    /// </summary>
    private static bool IsNullFilter(string clsid)
    {
      RegistryKey root = Registry.ClassesRoot.OpenSubKey("CLSID");
      if (root != null)
      {
        root = root.OpenSubKey(clsid);
        if (root != null)
        {
          root = root.OpenSubKey("PersistentAddinsRegistered");
          if (root != null)
          {
            root = root.OpenSubKey("{89BCB740-6119-101A-BCB7-00DD010655AF}");
            if (root != null)
            {
              object defaultValue = root.GetValue(string.Empty);
              if (defaultValue != null)
                return string.Equals(defaultValue.ToString(), NullFilterCLSID, StringComparison.InvariantCultureIgnoreCase);
            }
          }
        }
      }

      return false;
    }

    private DataGridViewRow AddFileType(string extension)
    {
      var row = new DataGridViewRow();
      // The Tag holds the bare extension, which Save, Remove_Click and the Add-button check read
      // back; the second cell shows it with a leading dot.
      row.CreateCells(uxAppliedFileTypes, GetImage(extension), "." + extension, GetText(extension));
      row.Tag = extension;

      uxAppliedFileTypes.Rows.Add(row);
      // The grid is re-sorted after each add, so rows and the custom part of the saved list follow
      // ascending ".ext" order.
      uxAppliedFileTypes.Sort(uxExtensionColumn, System.ComponentModel.ListSortDirection.Ascending);

      return row;
    }

    private void FileTypesList_DropDownClosed(object sender, EventArgs e)
    {
      // The handler unsubscribes itself so it fires once per EditValue, and it advances only while
      // the control is hosted in a container context.
      uxFileTypesList.DropDownClosed -= FileTypesList_DropDownClosed;

      if (Context != null && Context.Container != null)
        SelectNextProperty();
    }

    #region Event Handlers

    private void Add_Click(object sender, EventArgs e)
    {
      var selected = uxFileTypesList.SelectedItem as string;
      if (!string.IsNullOrEmpty(selected))
      {
        var newRow = AddFileType(selected);
        uxAppliedFileTypes.ClearSelection();
        newRow.Selected = true;
        uxAppliedFileTypes.CurrentCell = newRow.Cells[0];
        uxAppliedFileTypes.Focus();
      }
      // The selected item is now in the grid, so adding it again is blocked, just as
      // FileTypesList_SelectedIndexChanged would do.
      uxAdd.Enabled = false; // should have just added it to the list
      Save();
    }

    private void Remove_Click(object sender, EventArgs e)
    {
      // The index is remembered so the selection can move to a nearby row after removal.
      int index = uxAppliedFileTypes.CurrentRow.Index;

      // The selected rows are copied to an array first, because removing rows changes the
      // SelectedRows collection during the loop.
      var toRemove = new DataGridViewRow[uxAppliedFileTypes.SelectedRows.Count];
      uxAppliedFileTypes.SelectedRows.CopyTo(toRemove, 0);

      foreach (DataGridViewRow row in toRemove)
      {
        uxAppliedFileTypes.Rows.Remove(row);
        // Removing the extension that the combo currently shows makes it addable again.
        if (uxFileTypesList.SelectedItem as string == (string)row.Tag)
          uxAdd.Enabled = true;
      }

      // Clamps to the new last row; e.g. removing row 2 of 3 gives 1, and an emptied grid gives
      // -1, so nothing is selected.
      index = Math.Min(index, uxAppliedFileTypes.Rows.Count - 1);
      if (index >= 0)
      {
        uxAppliedFileTypes.Rows[index].Selected = true;
        uxAppliedFileTypes.CurrentCell = uxAppliedFileTypes.Rows[index].Cells[0];
      }

      Save();
    }

    private void FileTypesList_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (uxFileTypesList.SelectedItem is string)
      {
        // Add is enabled only if no grid row's Tag equals the selected extension and the control
        // is not read-only.
        bool enable = true;
        foreach (DataGridViewRow row in uxAppliedFileTypes.Rows)
          enable &= row.Tag as string != uxFileTypesList.SelectedItem as string;
        uxAdd.Enabled = enable && !ReadOnly;
      }
      else
        uxAdd.Enabled = uxFileTypesList.SelectedIndex != -1 && !ReadOnly;
    }

    private void AppliedFileTypes_SelectionChanged(object sender, EventArgs e)
    {
      uxRemove.Enabled = uxAppliedFileTypes.SelectedRows.Count > 0 && !ReadOnly;
      // A read-only grid clears any selection the user makes, matching OnReadOnlyChanged.
      if (ReadOnly)
        uxAppliedFileTypes.ClearSelection();
    }

    private void uxCustom_CheckedChanged(object sender, EventArgs e)
    {
      // The add/remove panel is usable only while custom extensions are ticked; toggling also
      // saves, so untick drops the grid rows from the value.
      uxCustomExtensions.Enabled = uxCustom.Checked && !ReadOnly;
      Save();
    }

    private void FileTypesEditControl2_WidthChanged(object sender, ChangedEventArgs<int> e)
    {
      // Skips widths that would make the drop-down width zero or negative.
      if (this.Width - FileTypesListIndent + 13 > 0)
        uxFileTypesList.DropDownWidth = this.Width - FileTypesListIndent + 13;
    }
    private void uxOffice2003_CheckedChanged(object sender, EventArgs e)
    {
      Save();
    }

    private void uxOffice2007_CheckedChanged(object sender, EventArgs e)
    {
      Save();
    }

    private void uxPDF_CheckedChanged(object sender, EventArgs e)
    {
      // The filter option is available only when pdf is ticked and a PDF filter was found by the
      // last Load.
      uxUsePDFIFilter.Enabled = uxPDF.Checked && hasPDFIfilter;

      // The tip appears only for a user's tick, not during Load, and only when the current engine
      // supports PDF import with PDF text import turned on.
      if (uxPDF.Checked && !loading)
      {
        var sp = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
        if (sp.SupportsPDFImport && sp.ImportPDF && sp.ImportPDFText)
          BPManager.Instance.TipManager.ShowTip(Resources.TextExtractionPDFTextImporting);
      }

      Save();
    }

    private void uxUsePDFIFilter_CheckedChanged(object sender, EventArgs e)
    {
      Save();
    }

    #endregion

    #region Designer

    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container holding this control's components before the base cleanup.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the child controls, applies their layout and text from resources, and wires each
    /// checkbox and button to the handlers above. The combo starts with IsDataLoaded false, and
    /// with ShouldDelayLoad set in the constructor, OnDelayLoadData fills it.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(FileTypesEditControl2));
      uxOffice2003 = new CheckBox();
      uxOffice2007 = new CheckBox();
      uxPDF = new CheckBox();
      uxCustom = new CheckBox();
      uxAppliedFileTypes = new DataGridView();
      uxImageColumn = new DataGridViewImageColumn();
      uxExtensionColumn = new DataGridViewTextBoxColumn();
      uxDescriptionColumn = new DataGridViewTextBoxColumn();
      uxRemove = new Button();
      uxAdd = new Button();
      uxFileTypesList = new FileTypesCombo();
      uxCustomExtensions = new Panel();
      uxUsePDFIFilter = new CheckBox();
      ((System.ComponentModel.ISupportInitialize)uxAppliedFileTypes).BeginInit();
      uxCustomExtensions.SuspendLayout();
      SuspendLayout();
      // 
      // uxOffice2003
      // 
      resources.ApplyResources(uxOffice2003, "uxOffice2003");
      uxOffice2003.AutoEllipsis = true;
      uxOffice2003.Name = "uxOffice2003";
      uxOffice2003.UseVisualStyleBackColor = true;
      uxOffice2003.CheckedChanged += uxOffice2003_CheckedChanged;
      // 
      // uxOffice2007
      // 
      resources.ApplyResources(uxOffice2007, "uxOffice2007");
      uxOffice2007.AutoEllipsis = true;
      uxOffice2007.Name = "uxOffice2007";
      uxOffice2007.UseVisualStyleBackColor = true;
      uxOffice2007.CheckedChanged += uxOffice2007_CheckedChanged;
      // 
      // uxPDF
      // 
      resources.ApplyResources(uxPDF, "uxPDF");
      uxPDF.AutoEllipsis = true;
      uxPDF.Name = "uxPDF";
      uxPDF.UseVisualStyleBackColor = true;
      uxPDF.CheckedChanged += uxPDF_CheckedChanged;
      // 
      // uxCustom
      // 
      resources.ApplyResources(uxCustom, "uxCustom");
      uxCustom.AutoEllipsis = true;
      uxCustom.Name = "uxCustom";
      uxCustom.UseVisualStyleBackColor = true;
      uxCustom.CheckedChanged += uxCustom_CheckedChanged;
      // 
      // uxAppliedFileTypes
      // 
      uxAppliedFileTypes.AllowUserToAddRows = false;
      uxAppliedFileTypes.AllowUserToDeleteRows = false;
      uxAppliedFileTypes.AllowUserToResizeColumns = false;
      uxAppliedFileTypes.AllowUserToResizeRows = false;
      resources.ApplyResources(uxAppliedFileTypes, "uxAppliedFileTypes");
      uxAppliedFileTypes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
      uxAppliedFileTypes.BackgroundColor = SystemColors.Window;
      uxAppliedFileTypes.BorderStyle = BorderStyle.Fixed3D;
      uxAppliedFileTypes.CellBorderStyle = DataGridViewCellBorderStyle.None;
      uxAppliedFileTypes.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
      uxAppliedFileTypes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      uxAppliedFileTypes.ColumnHeadersVisible = false;
      uxAppliedFileTypes.Columns.AddRange(new DataGridViewColumn[] { uxImageColumn, uxExtensionColumn, uxDescriptionColumn });
      uxAppliedFileTypes.EditMode = DataGridViewEditMode.EditProgrammatically;
      uxAppliedFileTypes.GridColor = SystemColors.Window;
      uxAppliedFileTypes.Name = "uxAppliedFileTypes";
      uxAppliedFileTypes.ReadOnly = true;
      uxAppliedFileTypes.RowHeadersVisible = false;
      uxAppliedFileTypes.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      uxAppliedFileTypes.StandardTab = true;
      uxAppliedFileTypes.SelectionChanged += AppliedFileTypes_SelectionChanged;
      // 
      // uxImageColumn
      // 
      resources.ApplyResources(uxImageColumn, "uxImageColumn");
      uxImageColumn.Name = "uxImageColumn";
      uxImageColumn.ReadOnly = true;
      // 
      // uxExtensionColumn
      // 
      resources.ApplyResources(uxExtensionColumn, "uxExtensionColumn");
      uxExtensionColumn.Name = "uxExtensionColumn";
      uxExtensionColumn.ReadOnly = true;
      // 
      // uxDescriptionColumn
      // 
      uxDescriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(uxDescriptionColumn, "uxDescriptionColumn");
      uxDescriptionColumn.Name = "uxDescriptionColumn";
      uxDescriptionColumn.ReadOnly = true;
      uxDescriptionColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
      // 
      // uxRemove
      // 
      resources.ApplyResources(uxRemove, "uxRemove");
      uxRemove.Name = "uxRemove";
      uxRemove.UseVisualStyleBackColor = true;
      uxRemove.Click += Remove_Click;
      // 
      // uxAdd
      // 
      resources.ApplyResources(uxAdd, "uxAdd");
      uxAdd.Name = "uxAdd";
      uxAdd.UseVisualStyleBackColor = true;
      uxAdd.Click += Add_Click;
      // 
      // uxFileTypesList
      // 
      resources.ApplyResources(uxFileTypesList, "uxFileTypesList");
      uxFileTypesList.DropDownHeight = 200;
      uxFileTypesList.DropDownStyle = ComboBoxStyle.DropDownList;
      uxFileTypesList.DropDownWidth = 205;
      uxFileTypesList.FormattingEnabled = true;
      uxFileTypesList.InstructionTextColor = SystemColors.GrayText;
      uxFileTypesList.IsDataLoaded = false;
      uxFileTypesList.Name = "uxFileTypesList";
      uxFileTypesList.UseInternalContextMenu = false;
      uxFileTypesList.UserDelayLoadData = null;
      uxFileTypesList.SelectedIndexChanged += FileTypesList_SelectedIndexChanged;
      // 
      // uxCustomExtensions
      // 
      resources.ApplyResources(uxCustomExtensions, "uxCustomExtensions");
      uxCustomExtensions.Controls.Add(uxFileTypesList);
      uxCustomExtensions.Controls.Add(uxAdd);
      uxCustomExtensions.Controls.Add(uxRemove);
      uxCustomExtensions.Name = "uxCustomExtensions";
      // 
      // uxUsePDFIFilter
      // 
      resources.ApplyResources(uxUsePDFIFilter, "uxUsePDFIFilter");
      uxUsePDFIFilter.AutoEllipsis = true;
      uxUsePDFIFilter.Name = "uxUsePDFIFilter";
      uxUsePDFIFilter.UseVisualStyleBackColor = true;
      uxUsePDFIFilter.CheckedChanged += uxUsePDFIFilter_CheckedChanged;
      // 
      // FileTypesEditControl2
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(uxUsePDFIFilter);
      Controls.Add(uxAppliedFileTypes);
      Controls.Add(uxCustomExtensions);
      Controls.Add(uxCustom);
      Controls.Add(uxPDF);
      Controls.Add(uxOffice2007);
      Controls.Add(uxOffice2003);
      Name = "FileTypesEditControl2";
      ((System.ComponentModel.ISupportInitialize)uxAppliedFileTypes).EndInit();
      uxCustomExtensions.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion
  }
}
