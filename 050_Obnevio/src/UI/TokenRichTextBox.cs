/*
 * Implements a RichTextBox that shows tokens as underlined links. In link mode, Text holds only
 * each token's label, and a list of TokenLink records tracks where each label starts and which
 * full token syntax it stands for. TokenValue, Copy and Paste convert between this display form
 * and token syntax through TokenParser. Names are resolved against a flattened AvailableTokens
 * list, and UnknownToken handlers are asked about the rest. Each editing path snapshots TokenValue
 * and the selection for undo, shifts or drops link positions with InsertCharacters and
 * RemoveCharacters, changes Text, and then rebuilds the RTF through UpdateTextRegions.
 */
using Obnevio.ComponentModel;
using Obnevio.Project;
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TokenListMenuItem = Obnevio.UI.ControlWithTokens.TokenListMenuItem;

namespace Obnevio.UI
{
  /// <summary>
  /// A rich text box where tokens are displayed as links and can be accessed programmatically.
  /// </summary>
  public class TokenRichTextBox : RichTextBox, ISupportEditMenu
  {
    // fields
    private Keyboard keyboard = new Microsoft.VisualBasic.Devices.Keyboard();
    /// <summary>
    /// Raised while text or RTF is being rewritten, so OnSelectionChanged neither snaps the
    /// selection to links nor recomputes the selected tokens partway through an update.
    /// </summary>
    private bool suspendSelectionChanged;
    /// <summary>
    /// Builds the RTF for the whole text from named styles; the style names are the RegionType
    /// names registered in the constructor.
    /// </summary>
    private RtfWriter writer;
    /// <summary>
    /// Links in link mode, with StartIndex as an absolute offset into Text. The list is appended to
    /// in insertion order, not kept sorted, so ConvertTokensToString sorts its own copy. It is
    /// emptied when link mode is turned off.
    /// </summary>
    private List<TokenLink> tokens = new List<TokenLink>();
    /// <summary>
    /// Links lying wholly inside the current selection, as last computed by UpdateSelectedTokens.
    /// </summary>
    private List<TokenLink> selectedTokens = new List<TokenLink>();
    /// <summary>
    /// Flat list of menu items with non-empty values; parsed token names are matched against the
    /// Value of these items.
    /// </summary>
    private List<TokenListMenuItem> availableTokens = new List<TokenListMenuItem>();
    private ToolStripMenuItem uxUndo;
    private ToolStripMenuItem uxRedo;
    private ToolStripSeparator uxSeparatorForUndo;
    private bool linkMode = true;
    private ToolStripMenuItem uxCut;
    private ToolStripMenuItem uxCopy;
    private ToolStripMenuItem uxPaste;
    private ToolStripMenuItem uxDelete;
    private ToolStripSeparator uxSeparatorForSelectAll;
    private ToolStripMenuItem uxSelectAll;
    /// <summary>
    /// Holds text-state snapshots; the only action registered is TextChanged, handled by
    /// UndoTextChanged.
    /// </summary>
    private UndoSystem<UndoAction> undoManager;
    /// <summary>
    /// Set while an undo or redo restores a snapshot, so the restored selection is not widened to
    /// cover links.
    /// </summary>
    private bool doingUndoOrRedo;

    // events
    public event EventHandler SelectedTokensChanged;

    public event EventHandler LinkModeChanged;

    /// <summary>
    /// Raised by ConvertStringToTokens for each parsed token whose name matches no available item.
    /// A handler that sets Handled supplies the item through Value; otherwise the link keeps the
    /// parsed name, has a null Token and is drawn in the invalid colour.
    /// </summary>
    public event EventHandler<RequestEventArgs<TokenListMenuItem, TokenParserMatch>> UnknownToken;

    // constructors

    public TokenRichTextBox()
      : base()
    {
      // Keeps the selection visible without focus; URL detection is off because all link styling
      // comes from the RTF that UpdateTextRegions writes.
      this.HideSelection = false;
      this.DetectUrls = false;

      this.CreateContextMenu();
      this.writer = new RtfWriter();
      // Colours and fonts are keyed by RegionType names because UpdateTextRegions passes
      // type.Value.ToString() as both the colour key and the font key for each range.
      this.writer.SetColor(RegionType.PlainText.ToString(), this.writer.DefaultColor);
      this.writer.SetColor(RegionType.TokenLink.ToString(), Color.Blue);
      this.writer.SetColor(RegionType.InvalidTokenLink.ToString(), Color.FromArgb(225, 0, 40));
      this.writer.SetFont(RegionType.PlainText.ToString(), this.writer.DefaultFont);
      this.writer.SetFont(RegionType.TokenLink.ToString(), new Font(this.writer.DefaultFont, FontStyle.Underline));
      this.writer.SetFont(RegionType.InvalidTokenLink.ToString(), new Font(this.writer.DefaultFont, FontStyle.Underline));
      // The writer's direction follows the control; OnRightToLeftChanged keeps it in step later.
      this.writer.RightToLeft = this.RightToLeft == RightToLeft.Yes;

      this.undoManager = new UndoSystem<UndoAction>(false);
      // An undo of a TextChanged entry calls UndoTextChanged with the TextChangedUndoData that
      // OnBeforeUndoableChange stored.
      this.undoManager.Register(UndoAction.TextChanged, new UndoHandler<TextChangedUndoData>(this.UndoTextChanged));
    }

    /// <summary>
    /// Returns the live list itself rather than a copy; UpdateAvailableTokens is the method that
    /// fills it from a nested menu tree.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<TokenListMenuItem> AvailableTokens
    {
      get { return this.availableTokens; }
    }

    /// <summary>
    /// Switching the mode rewrites Text. Turning it on parses token syntax into labels and links.
    /// Turning it off writes each link's FullText back in place of its label. Neither direction
    /// records an undo snapshot.
    /// </summary>
    public bool LinkMode
    {
      get { return this.linkMode; }
      set
      {
        if (this.linkMode != value)
        {
          this.linkMode = value;
          if (this.linkMode)
          {
            List<TokenLink> tokensToAdd;
            this.Text = ConvertStringToTokens(this, this.Text, out tokensToAdd);
            this.tokens.Clear();
            this.tokens.AddRange(tokensToAdd);
          }
          else
          {
            // Offset 0 because the whole Text is converted, so the absolute link indexes line up
            // with positions in the string.
            this.Text = ConvertTokensToString(0, this.Text, this.tokens.AsReadOnly());
            this.tokens.Clear();
          }
          // With link mode off the list is empty, so GetTextRegions yields a single PlainText
          // range over the whole text; the caret then returns to the start and the selected-token
          // set is refreshed.
          this.UpdateTextRegions();
          this.Select(0, 0);
          this.UpdateSelectedTokens();
          this.OnLinkModeChanged();
        }
      }
    }

    /// <summary>
    /// Returns a fresh array, so callers cannot change the control's own list through it.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ITokenLink[] SelectedTokens
    {
      get { return this.SelectedTokensInternal; }
    }

    /// <summary>
    /// Exclusive end of the selection; with nothing selected it equals SelectionStart.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectionEnd
    {
      get { return this.SelectionStart + this.SelectionLength; }
    }

    // properties

    /// <summary>
    /// Gets or sets the specified string of tokens.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string TokenValue
    {
      // In link mode the labels are replaced by each link's FullText to give the token string;
      // otherwise Text is already in that form.
      get
      {
        string value = string.Empty;
        if (this.LinkMode)
        {
          this.suspendSelectionChanged = true;
          value = ConvertTokensToString(0, this.Text, this.tokens.AsReadOnly());
          this.suspendSelectionChanged = false;
        }
        else
          value = this.Text;

        // The control's Text separates lines with "\n", so the result is converted to
        // Environment.NewLine; the setter reverses this so each line break counts as one character
        // in link offsets.
        value = value.Replace("\n", Environment.NewLine);
        return value;
      }

      set
      {
        if (this.LinkMode)
        {
          List<TokenLink> tokensToAdd;
          // Only the link-mode path converts Environment.NewLine back to "\n"; in plain mode the
          // value is assigned as given.
          this.Text = ConvertStringToTokens(this, value.Replace(Environment.NewLine, "\n"), out tokensToAdd);
          this.tokens.Clear();
          this.tokens.AddRange(tokensToAdd);
          this.UpdateTextRegions();
        }
        else
          this.Text = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    private TokenLink[] SelectedTokensInternal
    {
      get { return this.selectedTokens.ToArray(); }

      // A null value is ignored. The event fires only when the new array differs from the current
      // list in length or in any element by reference at the same position, so recomputing an
      // unchanged selection stays silent.
      set
      {
        if (null != value)
        {
          // For example, current [A, B] against new [A, C] has equal counts, but the second pair
          // differs, so the list is replaced and SelectedTokensChanged is raised.
          bool sameState = this.selectedTokens.Count == value.Length;
          if (sameState)
          {
            for (int i = 0; i < this.selectedTokens.Count; i++)
              sameState &= (this.selectedTokens[i] == value[i]);
          }

          if (false == sameState)
          {
            this.selectedTokens.Clear();
            this.selectedTokens.AddRange(value);
            this.OnSelectedTokensChanged();
          }
        }
      }
    }

    /// <summary>
    /// Inserts an available token at the caret, replacing any selection. In link mode with token
    /// syntax, the item's Value becomes the visible label and a new link records its position.
    /// Without token syntax the Value is plain text. Outside link mode the token syntax itself is
    /// inserted as text.
    /// </summary>
    public void InsertToken(TokenListMenuItem token)
    {
      // The snapshot is taken before anything changes, so one undo restores the text as it was
      // before the insertion.
      this.OnBeforeUndoableChange();
      int start = this.SelectionStart;
      if (this.SelectionLength > 0)
      {
        // Links inside the selection are dropped and later links are moved back before the
        // selected text is removed from Text.
        this.RemoveCharacters(this.SelectionStart, this.SelectionLength);
        this.Text = this.Text.Remove(this.SelectionStart, this.SelectionLength);
      }
      if (this.LinkMode)
      {
        if (token.IncludeTokenSyntax)
        {
          this.suspendSelectionChanged = true;
          string delimitedName = (string)token.Value;
          this.Text = this.Text.Insert(start, delimitedName);
          // Existing links at or after start are shifted by the label length before the new link
          // is added, so the new link's own start is not pushed past its label.
          this.InsertCharacters(start, delimitedName.Length);
          this.suspendSelectionChanged = false;
          // The stored FullText is built by TokenParser from the label, so writing the token back
          // out yields token syntax rather than the bare label.
          string fullText = TokenParser.CreateToken(delimitedName, true);
          this.tokens.Add(new TokenLink(this, start, token, delimitedName, fullText));
          this.UpdateTextRegions();
          // Selecting the label and refreshing the selected tokens makes the new link the current
          // selection, and SelectedTokensChanged is raised.
          this.Select(start, delimitedName.Length);
          this.UpdateSelectedTokens();
        }
        else
        {
          string text = (string)token.Value;
          // Here links are shifted before Text changes; no link is created, so the value is styled
          // as plain text.
          this.InsertCharacters(start, text.Length);
          this.Text = this.Text.Insert(start, text);
          this.UpdateTextRegions();
          this.Select(start, text.Length);
        }
      }
      else
      {
        // Outside link mode no links are tracked; the token is written straight into the text in
        // syntax form when the item asks for it.
        string text = token.IncludeTokenSyntax ? TokenParser.CreateToken((string)token.Value) : (string)token.Value;
        this.Text = this.Text.Insert(start, text);
        this.Select(start, text.Length);
      }
    }

    #region ISupportEditMenu Members

    public bool CanUndo()
    {
      return this.undoManager.CanUndo();
    }

    public bool CanRedo()
    {
      return this.undoManager.CanRedo();
    }

    public bool CanCut()
    {
      return this.SelectionLength > 0;
    }

    public bool CanCopy()
    {
      return this.SelectionLength > 0;
    }

    public bool CanPaste()
    {
      // Paste is offered when the clipboard can supply either plain or Unicode text, matching the
      // formats Paste reads.
      return this.CanPaste(DataFormats.GetFormat(DataFormats.Text)) ||
        this.CanPaste(DataFormats.GetFormat(DataFormats.UnicodeText));
    }

    public bool CanDelete()
    {
      return this.SelectionLength > 0;
    }

    public bool CanSelectAll()
    {
      // False only when the whole text is already selected.
      return this.SelectionLength < this.Text.Length;
    }

    public void Undo()
    {
      this.undoManager.Undo();
    }

    public void Redo()
    {
      this.undoManager.Redo();
    }

    public void Cut()
    {
      // Delete records the undo snapshot, so a cut undoes as a single step after the copy.
      this.Copy();
      this.Delete();
    }

    /// <summary>
    /// Copies the selection to the clipboard as plain text, under the string, text and Unicode text
    /// formats.
    /// </summary>
    public void Copy()
    {
      string text = this.SelectedText;
      if (this.LinkMode)
      {
        List<TokenLink> selected = new List<TokenLink>(this.SelectedTokensInternal);
        // In link mode the selected labels are turned back into token syntax. SelectionStart is
        // passed because link indexes are absolute, while SelectedText starts at the selection;
        // only links wholly inside the selection are replaced.
        text = ConvertTokensToString(this.SelectionStart, this.SelectedText, selected.AsReadOnly());
      }
      try
      {
        DataObject dataObj = new DataObject();
        dataObj.SetData(DataFormats.StringFormat, text);
        dataObj.SetData(DataFormats.Text, text);
        dataObj.SetData(DataFormats.UnicodeText, text);
        // Passing false means the data is not kept on the clipboard after the application exits;
        // clipboard errors are swallowed and nothing is copied.
        Clipboard.SetDataObject(dataObj, false);
      }
      catch
      { }
    }

    /// <summary>
    /// Reads string, then text, then Unicode text from the clipboard, and inserts it at the
    /// selection, replacing any selected text. Empty clipboard text changes nothing and records no
    /// undo snapshot.
    /// </summary>
    public void Paste()
    {
      try
      {
        IDataObject iData = Clipboard.GetDataObject();
        if (iData != null)
        {
          string clipboardText = null;
          if (iData.GetDataPresent(DataFormats.StringFormat))
            clipboardText = iData.GetData(DataFormats.StringFormat) as string;
          else if (iData.GetDataPresent(DataFormats.Text))
            clipboardText = iData.GetData(DataFormats.Text) as string;
          else if (iData.GetDataPresent(DataFormats.UnicodeText))
            clipboardText = iData.GetData(DataFormats.UnicodeText) as string;

          if (!string.IsNullOrEmpty(clipboardText))
          {
            this.OnBeforeUndoableChange();
            int selectionStart = this.SelectionStart;
            if (this.LinkMode)
            {
              // Links inside the replaced selection are dropped first, so the shift below only
              // moves links after it.
              this.RemoveCharacters(selectionStart, this.SelectionLength);
              clipboardText = clipboardText.Replace(Environment.NewLine, "\n");
              List<TokenLink> tokensToAdd;
              // Parsed links have offsets relative to the pasted string and are moved to absolute
              // positions by adding the selection start. For example, a token at 2 in the
              // clipboard text, pasted at 10, starts at 12.
              clipboardText = ConvertStringToTokens(this, clipboardText, out tokensToAdd);
              foreach (TokenLink link in tokensToAdd)
                link.StartIndex += this.SelectionStart;
              // Existing links are shifted by the label-converted length before the new links join
              // the list, so the new links are not shifted twice.
              this.InsertCharacters(selectionStart, clipboardText.Length);

              this.tokens.AddRange(tokensToAdd);
            }
            // The selected text is cut and the converted text inserted in both modes; afterwards
            // the caret sits just past the pasted text.
            this.Text = this.Text.Substring(0, selectionStart) + this.Text.Substring(selectionStart + this.SelectionLength);
            this.Text = this.Text.Insert(selectionStart, clipboardText);
            this.UpdateTextRegions();
            this.SelectionStart = selectionStart + clipboardText.Length;
          }
        }
      }
      catch
      {
        // unable to retrieve from Clipboard: ignore
      }
    }

    /// <summary>
    /// Deletes the current selection only; with nothing selected this does nothing, unlike the
    /// key-driven deletes.
    /// </summary>
    public void Delete()
    {
      this.Delete(DeleteSource.Selection);
    }


    #endregion

    /// <summary>
    /// Changes only the token syntax written out for a link, not its visible label. An undo
    /// snapshot is taken only when the text actually differs. The token must be a link of this
    /// control, because it is cast to the private TokenLink type.
    /// </summary>
    public void UpdateTokenValue(ITokenLink token, string fullText)
    {
      if (token.FullText != fullText)
      {
        this.OnBeforeUndoableChange();
        ((TokenLink)token).FullText = fullText;
      }
    }

    /// <summary>
    /// Flattens a nested menu tree breadth first into AvailableTokens. Items with an empty Value,
    /// such as submenu headers, are not added, but their submenus are still walked.
    /// </summary>
    public void UpdateAvailableTokens(List<TokenListMenuItem> availableTokens, bool clearExisting = true)
    {
      if (clearExisting)
        this.availableTokens.Clear();

      Queue<List<TokenListMenuItem>> queue = new Queue<List<TokenListMenuItem>>();
      queue.Enqueue(availableTokens);
      while (queue.Count > 0)
      {
        List<TokenListMenuItem> tokens = queue.Dequeue();
        foreach (TokenListMenuItem t in tokens)
        {
          if (!string.IsNullOrEmpty((string)t.Value))
            this.availableTokens.Add(t);
          if (null != t.SubMenu && t.SubMenu.Count > 0)
            queue.Enqueue(t.SubMenu);
        }
      }

      // Each existing link is rebound to an available item whose Value equals the link's current
      // item value, or its label when unresolved. There is no break, so when several items match,
      // the last one in the list wins.
      if (this.LinkMode)
      {
        // check for valid tokens
        foreach (TokenLink tL in this.tokens)
        {
          foreach (TokenListMenuItem t in this.AvailableTokens)
          {
            string linkName = (tL.Token != null) ? (string)tL.Token.Value : tL.DelimitedName;
            if (linkName == (string)t.Value)
              tL.ReplaceToken(t);
          }
        }
      }
    }

    // methods

    protected override void Dispose(bool disposing)
    {
      // On disposal, the writer's fonts and the context menu are released, and the undo handler is
      // unregistered with the history cleared.
      base.Dispose(disposing);
      if (disposing)
      {
        if (null != this.writer)
          this.writer.DisposeFonts();

        if (this.ContextMenuStrip != null)
        {
          this.ContextMenuStrip.Dispose();
          this.ContextMenuStrip = null;
        }

        this.undoManager.Unregister(UndoAction.TextChanged);
        this.undoManager.Reset();
      }
    }

    protected virtual void OnUnknownToken(RequestEventArgs<TokenListMenuItem, TokenParserMatch> e)
    {
      if (this.UnknownToken != null)
        this.UnknownToken(this, e);
    }

    /// <summary>
    /// Intercepts keys before the RichTextBox handles them. Character keys fall through to the base
    /// after link positions are adjusted, while clipboard, undo, delete and several navigation keys
    /// are handled here. Returning true stops the base from also acting on a handled key, such as
    /// its own undo, which would not know about links.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message m, Keys keyData)
    {
      // NumLock decides whether number-pad keys produce digits and so count as text input.
      bool isNumLock = this.keyboard.NumLock;
      // Shift is masked out, so shifted letters, digits and punctuation fall in the same key
      // ranges as unshifted ones.
      int key = (int)keyData & ~(int)Keys.Shift;

      if (key == (int)Keys.Space || 
          keyData == Keys.Return || keyData == (Keys.Control | Keys.Return) || (key >= (int)Keys.D0 && key <= (int)Keys.D9) || (key >= (int)Keys.A && key <= (int)Keys.Z) ||
          ((key >= (int)Keys.NumPad0 && key <= (int)Keys.NumPad9 && isNumLock) || (key >= (int)Keys.Multiply && key <= (int)Keys.Divide) || (key >= (int)Keys.Oem1 && key <= (int)Keys.Oem102)))
      {
        // text insert or delete
        this.OnBeforeUndoableChange();
        // The character is not yet inserted when this runs; the base call at the end inserts it.
        // Links are therefore moved one place ahead of time. For example, with the caret at 3, a
        // link starting at 5 moves to 6.
        if (this.LinkMode)
        {
          // ensure no existing styling is applied to new charactesr
          this.SelectionFont = this.Font;
          // The typing style is reset, so a character typed next to a link is not underlined or
          // coloured like the link.
          this.SelectionColor = SystemColors.WindowText;

          // shift token positions for characters added/removed
          if (this.SelectionLength == 0)
            this.InsertCharacters(this.SelectionStart, 1);
          else
          {
            // A typed character replaces the selection: links inside it are dropped, later ones
            // shift back by its length, then shift forward by one for the new character.
            this.RemoveCharacters(this.SelectionStart, this.SelectionLength);
            this.InsertCharacters(this.SelectionStart, 1);
          }
        }
      }
      else if (keyData == (Keys.Control | Keys.Z))
      {
        if (this.CanUndo())
          this.Undo();
        return true;
      }
      else if (keyData == (Keys.Control | Keys.Y) || keyData == (Keys.Control | Keys.Z | Keys.Shift))
      {
        if (this.CanRedo())
          this.Redo();
        return true;
      }
      else if (keyData == (Keys.Control | Keys.X))
      {
        if (this.CanCut())
          this.Cut();
        return true;
      }
      else if (keyData == (Keys.Control | Keys.C))
      {
        if (this.CanCopy())
          this.Copy();
        return true;
      }
      else if (keyData == (Keys.Control | Keys.V))
      {
        if (this.CanPaste())
          this.Paste();
        return true;
      }
      else if (keyData == Keys.Delete || keyData == (Keys.Delete | Keys.Shift))
      {
        // Delete also runs with no selection when the caret is before the end, where it removes
        // the following character or, if that is a label, the whole link.
        if (this.CanDelete() || this.SelectionStart < this.Text.Length)
          this.Delete(DeleteSource.DeleteKey);
        return true;
      }
      else if (keyData == (Keys.Control | Keys.Delete) || keyData == (Keys.Control | Keys.Delete | Keys.Shift))
      {
        if (this.CanDelete() || this.SelectionStart < this.Text.Length)
          this.Delete(DeleteSource.CtrlDeleteKey);
        return true;
      }
      else if (keyData == Keys.Back || keyData == (Keys.Back | Keys.Shift))
      {
        // Backspace needs either a selection or a character before the caret; Shift is treated the
        // same as the plain key.
        if (this.SelectionStart > 0 || this.SelectionLength > 0)
          this.Delete(DeleteSource.BackspaceKey);
        return true;
      }
      else if (keyData == (Keys.Back | Keys.Control) || keyData == (Keys.Back | Keys.Shift | Keys.Control))
      {
        if (this.SelectionStart > 0 || this.SelectionLength > 0)
          this.Delete(DeleteSource.CtrlBackspaceKey);
        return true;
      }
      else if (keyData == (Keys.Right | Keys.Shift) || keyData == (Keys.Right | Keys.Shift | Keys.Control))
      {
        // Shift+Right only gets special handling when the selection ends exactly where a link
        // starts; otherwise the base control moves one character.
        int end = this.SelectionEnd;
        TokenLink link = null;
        foreach (TokenLink tL in this.tokens)
        {
          if (end == tL.StartIndex)
          {
            link = tL;
            break;
          }
        }
        if (null != link)
        {
          if (keyData == (Keys.Right | Keys.Shift | Keys.Control))
          {
            // Measured from the absolute selection end, so the word search starts just after the
            // link.
            int endOfCurrentWord = this.SelectionEnd + link.Length;
            int nextWhiteSpace = StringExtensions.FindNext(this.Text, CharType.WhiteSpace, endOfCurrentWord, true);
            int nextWord = StringExtensions.FindNext(this.Text, CharType.NonWhiteSpace, nextWhiteSpace, true);
            nextWord = (nextWord == -1) ? this.Text.Length : nextWord;
            this.SelectionLength = nextWord - this.SelectionStart;
          }
          else
            this.SelectionLength = this.SelectionLength + link.Length;
          return true;
        }
      }
      else if (keyData == (Keys.Left | Keys.Shift) || keyData == (Keys.Left | Keys.Shift | Keys.Control))
      {
        // Shift+Left gets special handling only when the selection end sits exactly at a link's
        // end.
        int end = this.SelectionEnd;
        TokenLink link = null;
        foreach (TokenLink tL in this.tokens)
        {
          if (end == tL.EndIndex)
          {
            link = tL;
            break;
          }
        }
        if (null != link)
        {
          // With an empty selection, the whole link is selected and the key is still passed to the
          // base control, since this branch does not return. With a non-empty selection, the
          // selection shrinks by the link's length and the key is consumed.
          if (this.SelectionStart == end)
          {
            this.SelectionStart = link.StartIndex;
            this.SelectionLength = link.Length;
          }
          else
          {
            this.SelectionLength = this.SelectionLength - link.Length;
            return true;
          }
        }
      }
      else if (keyData == (Keys.Right | Keys.Control))
      {
        // Ctrl+Right moves the caret past the rest of the current word and the whitespace after
        // it. If that lands strictly inside a label, it moves on to the first non-whitespace after
        // the link. A result of -1 from FindNext means the end of the text.
        string text = this.Text;
        if (this.SelectionStart < text.Length)
        {
          int currentWhiteSpace = StringExtensions.FindNext(text, CharType.WhiteSpace, this.SelectionStart, true);
          int nextWord = StringExtensions.FindNext(text, CharType.NonWhiteSpace, currentWhiteSpace, true);
          nextWord = (nextWord == -1) ? text.Length : nextWord;
          foreach (TokenLink tL in this.tokens)
          {
            if (nextWord > tL.StartIndex && nextWord < tL.EndIndex)
            {
              nextWord = StringExtensions.FindNext(this.Text, CharType.NonWhiteSpace, tL.EndIndex, true);
              nextWord = (nextWord == -1) ? text.Length : nextWord;
              break;
            }
          }
          this.Select(nextWord, 0);
        }
        return true;
      }
      else if (keyData == (Keys.Left | Keys.Control))
      {
        // Ctrl+Left searches back for the previous non-whitespace, then for the whitespace before
        // that word, and lands one character after it, or at 0. A landing point strictly inside a
        // label snaps back to the link's start.
        string text = this.Text;
        if (this.SelectionStart > 0)
        {
          int previousWord = StringExtensions.FindNext(text, CharType.NonWhiteSpace, this.SelectionStart, false);
          int currentWord = StringExtensions.FindNext(text, CharType.WhiteSpace, previousWord, false);
          currentWord = (currentWord == -1) ? 0 : currentWord + 1;
          foreach (TokenLink tL in this.tokens)
          {
            if (currentWord > tL.StartIndex && currentWord < tL.EndIndex)
            {
              currentWord = tL.StartIndex;
              break;
            }
          }
          this.Select(currentWord, 0);
        }
        return true;
      }
      
      return base.ProcessCmdKey(ref m, keyData);
    }

    protected virtual void OnSelectedTokensChanged()
    {
      if (this.SelectedTokensChanged != null)
        this.SelectedTokensChanged(this, EventArgs.Empty);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      this.UpdateCursor();
    }

    /// <summary>
    /// After any selection change in link mode, a selection with one end strictly inside a link is
    /// widened to cover the link. Only the first such link in the list is handled. The flag stops
    /// the Select calls made here from re-entering this logic.
    /// </summary>
    protected override void OnSelectionChanged(EventArgs e)
    {
      base.OnSelectionChanged(e);

      // if the selection overlaps a link, fully select link
      if (this.LinkMode && false == this.doingUndoOrRedo && false == this.suspendSelectionChanged)
      {
        this.suspendSelectionChanged = true;

        foreach (TokenLink link in this.tokens)
        {
          // Despite the names, the first flag is true when the selection starts before the link,
          // and the second when it ends after the link.
          bool selectionAfterTokenStart = this.SelectionStart < link.StartIndex;
          bool selectionBeforeTokenEnd = this.SelectionEnd > link.EndIndex;
          if ((this.SelectionStart > link.StartIndex && this.SelectionStart < link.EndIndex)
            || (this.SelectionEnd > link.StartIndex && this.SelectionEnd < link.EndIndex))
          {
            // if this is a negative selection that contains part of this token, we need to
            // preserve the parts of the selection before and after the token
            if (selectionBeforeTokenEnd && selectionAfterTokenStart)
              break;

            // expand end of selection
            if (selectionAfterTokenStart)
            {
              // The selection starts before the link and ends inside it, so it is extended to the
              // link's end; for example, with link 5..9, selection 2..7 becomes 2..9.
              this.SelectionLength = link.EndIndex - this.SelectionStart;
              break;
            }

            // expand start of selection
            if (selectionBeforeTokenEnd)
            {
              // The selection starts inside the link and ends after it, so its start moves back to
              // the link; for example, with link 5..9, selection 7..12 becomes 5..12.
              this.Select(link.StartIndex, this.SelectionEnd - link.StartIndex);
              break;
            }

            // select full token
            this.Select(link.StartIndex, link.Length);
            break;
          }
        }
        this.suspendSelectionChanged = false;
        this.UpdateSelectedTokens();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      this.UpdateCursor();
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      // The RTF is rebuilt because the writer's text direction has changed.
      this.writer.RightToLeft = this.RightToLeft == RightToLeft.Yes;
      this.UpdateTextRegions();
      this.UpdateCursor();
    }

    protected virtual void OnLinkModeChanged()
    {
      if (this.LinkModeChanged != null)
        this.LinkModeChanged(this, EventArgs.Empty);
    }

    private static int TokenLinkComparer(TokenLink first, TokenLink second)
    {
      return first.StartIndex.CompareTo(second.StartIndex);
    }

    /// <summary>
    /// Rebuilds token syntax from text that starts at absolute offset startIndexOfText, using links
    /// with absolute indexes. The links are sorted, and for each one the plain text before its
    /// label is copied, followed by its FullText. For example, "Hi NAME!" with a link at 3 of
    /// length 4 gives "Hi ", then that link's FullText, then "!". Empty text or no links return the
    /// text unchanged.
    /// </summary>
    private static string ConvertTokensToString(int startIndexOfText, string text, ReadOnlyCollection<TokenLink> currentTokens)
    {
      List<TokenLink> tokens = new List<TokenLink>(currentTokens);
      if (false == string.IsNullOrEmpty(text) && tokens.Count > 0)
      {
        tokens.Sort(new Comparison<TokenLink>(TokenLinkComparer));
        int copyIndex = 0;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < tokens.Count; i++)
        {
          TokenLink tokenAt = tokens[i];
          sb.Append(text.Substring(copyIndex, tokenAt.StartIndex - copyIndex - startIndexOfText));
          sb.Append(tokenAt.FullText);
          if (i == (tokens.Count - 1))
          {
            try
            {
              // The tail after the last link is appended; if the link's end lies beyond the text,
              // the tail is skipped rather than failing.
              sb.Append(text.Substring(tokenAt.EndIndex - startIndexOfText));
            }
            catch (ArgumentOutOfRangeException)
            { }
          }
          copyIndex = tokenAt.EndIndex - startIndexOfText;
        }

        return sb.ToString();
      }

      return text;
    }

    /// <summary>
    /// Parses token syntax out of a string and returns the text with each token replaced by its
    /// label. The new links are returned through tokensToAdd, positioned relative to the returned
    /// string. Null, empty or token-free input comes back as given with no links.
    /// </summary>
    private static string ConvertStringToTokens(TokenRichTextBox host, string origText, out List<TokenLink> tokensToAdd)
    {
      tokensToAdd = new List<TokenLink>();
      if (string.IsNullOrEmpty(origText))
        return origText;

      StringBuilder sb = new StringBuilder();
      int copyFromIndex = 0;
      List<TokenParserMatch> tokens = TokenParser.RetrieveTokens(origText);
      if (tokens.Count == 0)
        return origText;

      for (int i = 0; i < tokens.Count; i++)
      {
        TokenParserMatch tokenAt = tokens[i];
        TokenListMenuItem usedToken = null;
        // Resolution is an exact, case-sensitive match of the parsed name against each available
        // item's Value; the first match wins.
        foreach (TokenListMenuItem token in host.AvailableTokens)
        {
          if ((string)token.Value == tokenAt.TokenName)
          {
            usedToken = token;
            break;
          }
        }

        if (null == usedToken)
        {
          RequestEventArgs<TokenListMenuItem, TokenParserMatch> request = new RequestEventArgs<TokenListMenuItem, TokenParserMatch>(null, tokenAt);
          host.OnUnknownToken(request);
          if (request.Handled)
            usedToken = request.Value;
        }
        int copyLength = tokenAt.StartIndex - copyFromIndex;
        // The position of the label in the output string is the length built so far plus the plain
        // text still to be copied before this match.
        int insertTokenAt = sb.Length + copyLength;
        string usedTokenValue = usedToken != null ? (string)usedToken.Value : tokenAt.TokenName;
        string labelValue = usedToken != null ? (string)usedToken.Value : tokenAt.TokenName;
        int newTokenLinkLength = string.IsNullOrEmpty(labelValue) ? 0 : labelValue.Length;
        int currentTokenLength = tokenAt.EndIndex - tokenAt.StartIndex;
        if (currentTokenLength > newTokenLinkLength)
          RemoveCharacters(tokensToAdd, tokenAt.StartIndex, (currentTokenLength - newTokenLinkLength));
        else if (currentTokenLength < labelValue.Length)
          InsertCharacters(tokensToAdd, tokenAt.StartIndex, (newTokenLinkLength - currentTokenLength));

        sb.Append(origText.Substring(copyFromIndex, tokenAt.StartIndex - copyFromIndex));
        sb.Append(labelValue);
        // TokenParserMatch.EndIndex is used here as the index of a token's last character, so the
        // text after a token starts at EndIndex + 1.
        if (i == (tokens.Count - 1))
          sb.Append(origText.Substring(tokenAt.EndIndex + 1));

        // FullText is rebuilt from the resolved value together with the parsed regular expression,
        // index, format and function parts, so converting back keeps those parts.
        string fullText = TokenParser.CreateToken(usedTokenValue, tokenAt.RegExpText, tokenAt.IndexText, tokenAt.FormatText, true, tokenAt.FunctionText);
        tokensToAdd.Add(new TokenLink(host, insertTokenAt, usedToken, labelValue, fullText));
        copyFromIndex = tokenAt.EndIndex + 1;
      }

      return sb.ToString();
    }

    /// <summary>
    /// Moves every link starting at or after start by count, including a link starting exactly at
    /// start, so typing just before a label pushes it along.
    /// </summary>
    private static void InsertCharacters(List<TokenLink> tokens, int start, int count)
    {
      foreach (TokenLink link in tokens)
      {
        if (link.StartIndex >= start)
          link.StartIndex += count;
      }
    }

    /// <summary>
    /// Removes the range start..start+count from link bookkeeping. Links starting at or after its
    /// end move back by count, and links wholly inside it are dropped. For example, removing 2..5
    /// moves a link at 6 to 3 and drops a link spanning 2..4, but a link spanning 1..4 is left as
    /// it is.
    /// </summary>
    private static void RemoveCharacters(List<TokenLink> tokens, int start, int count)
    {
      List<TokenLink> toRemove = new List<TokenLink>();
      foreach (TokenLink link in tokens)
      {
        if (link.StartIndex >= start + count)
          link.StartIndex -= count;
        else if (link.StartIndex >= start && link.EndIndex <= start + count)
          toRemove.Add(link);
      }
      foreach (TokenLink link in toRemove)
        tokens.Remove(link);
    }

    /// <summary>
    /// Builds the Undo, Redo, Cut, Copy, Paste, Delete and Select All menu. Each icon is converted
    /// to a 16-pixel bitmap and the Icon is then disposed by its using block. Enabled states are
    /// set each time the menu opens.
    /// </summary>
    private void CreateContextMenu()
    {
      RtlContextMenu uxContext = new RtlContextMenu();
      uxContext.RightToLeft = this.RightToLeft;
      uxContext.ShowImageMargin = true;
      uxContext.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
      uxContext.ItemClicked += new ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);

      using (Icon icon = new Icon(Obnevio.Resource.UndoIcon, 16, 16))
        this.uxUndo = new ToolStripMenuItem(Obnevio.Resource.Undo, icon.ToBitmap());
      using (Icon icon = new Icon(Obnevio.Resource.RedoIcon, 16, 16))
        this.uxRedo = new ToolStripMenuItem(Obnevio.Resource.Redo, icon.ToBitmap());
      this.uxSeparatorForUndo = new ToolStripSeparator();
      using (Icon icon = new Icon(Obnevio.Resource.CutIcon, 16, 16))
        this.uxCut = new ToolStripMenuItem(Obnevio.Resource.Cut, icon.ToBitmap());
      using (Icon icon = new Icon(Obnevio.Resource.CopyIcon, 16, 16))
        this.uxCopy = new ToolStripMenuItem(Obnevio.Resource.Copy, icon.ToBitmap());
      using (Icon icon = new Icon(Obnevio.Resource.PasteIcon, 16, 16))
        this.uxPaste = new ToolStripMenuItem(Obnevio.Resource.Paste, icon.ToBitmap());
      using (Icon icon = new Icon(Obnevio.Resource.DeleteIcon, 16, 16))
        this.uxDelete = new ToolStripMenuItem(Obnevio.Resource.Delete, icon.ToBitmap());
      this.uxSeparatorForSelectAll = new ToolStripSeparator();
      this.uxSelectAll = new ToolStripMenuItem(Obnevio.Resource.SelectAll);

      uxContext.Items.Add(this.uxUndo);
      uxContext.Items.Add(this.uxRedo);
      uxContext.Items.Add(this.uxSeparatorForUndo);
      uxContext.Items.Add(this.uxCut);
      uxContext.Items.Add(this.uxCopy);
      uxContext.Items.Add(this.uxPaste);
      uxContext.Items.Add(this.uxDelete);
      uxContext.Items.Add(this.uxSeparatorForSelectAll);
      uxContext.Items.Add(this.uxSelectAll);

      this.ContextMenuStrip = uxContext;
    }

    private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (e.ClickedItem == this.uxCut)
        this.Cut();
      else if (e.ClickedItem == this.uxCopy)
        this.Copy();
      else if (e.ClickedItem == this.uxPaste)
        this.Paste();
      else if (e.ClickedItem == this.uxDelete)
        this.Delete(DeleteSource.DeleteKey);
      else if (e.ClickedItem == this.uxUndo)
        this.Undo();
      else if (e.ClickedItem == this.uxRedo)
        this.Redo();
      else if (e.ClickedItem == this.uxSelectAll)
        this.SelectAll();
    }

    /// <summary>
    /// Each item is enabled from the matching Can method at the moment the menu opens, so the state
    /// reflects the current selection and clipboard.
    /// </summary>
    private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      foreach (ToolStripItem menuItem in this.ContextMenuStrip.Items)
      {
        if (menuItem == this.uxCut)
          menuItem.Enabled = this.CanCut();
        else if (menuItem == this.uxCopy)
          menuItem.Enabled = this.CanCopy();
        else if (menuItem == this.uxPaste)
          menuItem.Enabled = this.CanPaste();
        else if (menuItem == this.uxDelete)
          menuItem.Enabled = this.CanDelete();
        else if (menuItem == this.uxUndo)
          menuItem.Enabled = this.CanUndo();
        else if (menuItem == this.uxRedo)
          menuItem.Enabled = this.CanRedo();
        else if (menuItem == this.uxSelectAll)
          menuItem.Enabled = this.CanSelectAll();
      }
    }

    private void InsertCharacters(int start, int count)
    {
      InsertCharacters(this.tokens, start, count);
    }

    private void RemoveCharacters(int start, int count)
    {
      RemoveCharacters(this.tokens, start, count);
    }

    /// <summary>
    /// Collects links lying wholly between SelectionStart and SelectionEnd, or none outside link
    /// mode; the setter raises SelectedTokensChanged only if the set has changed.
    /// </summary>
    private void UpdateSelectedTokens()
    {
      List<TokenLink> tokenList = new List<TokenLink>();
      if (this.LinkMode)
      {
        foreach (TokenLink link in this.tokens)
        {
          if (link.StartIndex >= this.SelectionStart && link.EndIndex <= this.SelectionEnd)
            tokenList.Add(link);
        }
      }
      this.SelectedTokensInternal = tokenList.ToArray();
    }

    /// <summary>
    /// Works out the range to remove for a delete action and widens it to cover any link it
    /// touches, so labels are always deleted whole. With a selection, the selection itself is
    /// removed and the reason is ignored.
    /// </summary>
    private void Delete(DeleteSource reason)
    {
      this.OnBeforeUndoableChange();
      if (this.SelectionLength == 0)
      {
        if ((reason == DeleteSource.DeleteKey || reason == DeleteSource.CtrlDeleteKey) && this.SelectionStart < this.Text.Length
          || ((reason == DeleteSource.BackspaceKey || reason == DeleteSource.CtrlBackspaceKey) && this.SelectionStart > 0))
        {
          string text = this.Text;
          int start = this.SelectionStart;
          int end = start + 1;
          // Backspace removes the one character before the caret; Delete keeps the default range
          // of the one character after it.
          if (reason == DeleteSource.BackspaceKey)
          {
            end = start;
            start--;
          }
          if (reason == DeleteSource.CtrlBackspaceKey)
          {
            int currentWord = start;
            // The variable is true when the character before the caret is not whitespace. The
            // search then goes back to the preceding whitespace, deleting the word. Otherwise it
            // goes back to the preceding non-whitespace, deleting the whitespace run.
            bool isWhiteSpace = !char.IsWhiteSpace(text[this.SelectionStart - 1]);
            CharType c = (isWhiteSpace) ? CharType.WhiteSpace : CharType.NonWhiteSpace;
            int previousWhiteSpace = StringExtensions.FindNext(text, c, currentWord, false);
            end = this.SelectionStart;
            start = (previousWhiteSpace == -1) ? 0 : previousWhiteSpace + 1;
          }
          if (reason == DeleteSource.CtrlDeleteKey)
          {
            int currentWord = this.SelectionStart;
            // The same choice as Ctrl+Backspace, searching forward: a word is deleted up to the
            // next whitespace, or a whitespace run up to the next word, or to the end if nothing
            // is found.
            bool isWhiteSpace = !char.IsWhiteSpace(text[this.SelectionStart]);
            CharType c = (isWhiteSpace) ? CharType.WhiteSpace : CharType.NonWhiteSpace;
            int nextWhiteSpace = StringExtensions.FindNext(text, c, currentWord, true);
            end = (nextWhiteSpace == -1) ? (text).Length : nextWhiteSpace;
          }

          foreach (TokenLink link in this.tokens)
          {
            // A link that starts in the range, ends in it, or encloses it widens the range. For
            // example, Backspace at 9 just after link 5..9 starts as 8..9 and becomes 5..9.
            if ((link.StartIndex >= start && link.StartIndex < end) ||
              (link.EndIndex > start && link.EndIndex <= end) || 
              (link.StartIndex <= start && link.EndIndex >= end))
            {
              start = Math.Min(start, link.StartIndex);
              end = Math.Max(end, link.EndIndex);
            }
          }
          int length = end - start;
          // Link bookkeeping is updated before the text is cut, while the range still describes
          // the old positions.
          this.RemoveCharacters(start, length);
          this.DeleteCharacters(start, length);
        }
      }
      else
      {
        this.RemoveCharacters(this.SelectionStart, this.SelectionLength);
        this.DeleteCharacters(this.SelectionStart, this.SelectionLength);
      }
    }

    /// <summary>
    /// Cuts the text, restyles it, and puts the caret where the cut began, clamped to the new
    /// length.
    /// </summary>
    private void DeleteCharacters(int start, int length)
    {
      int oldSelectionStart = start;
      Text = Text.Remove(start, length);
      UpdateTextRegions();
      SelectionStart = Math.Min(Text.Length, oldSelectionStart);
    }

    /// <summary>
    /// Rebuilds the whole RTF. Each key of GetTextRegions is the end of a range and its value the
    /// style of the text ending there. For example, text of length 12 with a valid link 3..7 gives
    /// {3: PlainText, 7: TokenLink, 12: PlainText}, so 0..3 is plain, 3..7 a link and 7..12 plain.
    /// </summary>
    private void UpdateTextRegions()
    {
      this.suspendSelectionChanged = true;
      this.writer.Clear();

      int endOfLastType = 0;
      foreach (KeyValuePair<int, RegionType> type in this.GetTextRegions())
      {
        // get next range of text, which has a command type
        string text = this.Text.Substring(endOfLastType, type.Key - endOfLastType);

        // add this range to the RTF writer
        this.writer.Add(text, type.Value.ToString(), type.Value.ToString());
        // prepare for getting next range of text
        endOfLastType = type.Key;
      }
      this.suspendSelectionChanged = false;

      this.Rtf = this.writer.Rtf;
    }

    /// <summary>
    /// A link's start closes a plain range, unless another link already ends there, in which case
    /// that link style is kept. A link's end is always set to the link style, overwriting a plain
    /// marker. The text length closes any trailing plain text, and SortedList keeps the keys in
    /// order whatever order the links are in.
    /// </summary>
    private SortedList<int, RegionType> GetTextRegions()
    {
      SortedList<int, RegionType> regions = new SortedList<int, RegionType>();
      foreach (TokenLink link in this.tokens)
      {
        if (false == regions.ContainsKey(link.StartIndex))
          regions.Add(link.StartIndex, RegionType.PlainText);
        if (regions.ContainsKey(link.EndIndex))
          regions[link.EndIndex] = (link.Token != null) ? RegionType.TokenLink : RegionType.InvalidTokenLink;
        else
          regions.Add(link.EndIndex, (link.Token != null) ? RegionType.TokenLink : RegionType.InvalidTokenLink);
      }
      if (false == regions.ContainsKey(this.Text.Length))
        regions.Add(this.Text.Length, RegionType.PlainText);

      return regions;
    }

    private void UpdateCursor()
    {
      bool handCursor = false;

      // Empty text always qualifies; otherwise StringExtensions.HasCorrectRightToLeftness must
      // accept the text for the control's direction before the hand cursor is considered.
      bool hasCorrectRightToLeftFlow = string.IsNullOrEmpty(this.Text) || StringExtensions.HasCorrectRightToLeftness(this.Text, this.RightToLeft == RightToLeft.Yes);
      if (this.LinkMode && hasCorrectRightToLeftFlow &&
        null != this.tokens)
      {
        foreach (TokenLink tokenAt in this.tokens)
        {
          foreach (Rectangle bounds in tokenAt.Bounds)
          {
            // The mouse position is converted to client coordinates to match the rectangles, which
            // come from character positions.
            if (bounds.Contains(this.PointToClient(Control.MousePosition)))
            {
              handCursor = true;
              break;
            }
          }
        }
      }
      this.Cursor = (handCursor ? Cursors.Hand : Cursors.IBeam);
    }

    /// <summary>
    /// Restores a snapshot by assigning TokenValue, which re-parses the links. The current state is
    /// recorded first as an undoable change. The selection is restored only when the stored start
    /// is non-negative.
    /// </summary>
    private void UndoTextChanged(TextChangedUndoData data)
    {
      this.OnBeforeUndoableChange();
      this.doingUndoOrRedo = true;
      this.TokenValue = data.Value;
      this.doingUndoOrRedo = false;

      if(data.SelectionStart >= 0)
        this.Select(data.SelectionStart, data.SelectionLength);
    }

    /// <summary>
    /// The snapshot is taken in token syntax form, so a restore rebuilds fresh links instead of
    /// reusing TokenLink objects whose positions may have moved.
    /// </summary>
    private void OnBeforeUndoableChange()
    {
      this.undoManager.Add(UndoAction.TextChanged, new TextChangedUndoData(this.TokenValue, this.SelectionStart, this.SelectionLength));
    }

    #region ISupportEditMenu Members

    /// <summary>
    /// The explicit interface member forwards to the inherited SelectAll.
    /// </summary>
    void ISupportEditMenu.SelectAll()
    {
      this.SelectAll();
    }

    #endregion // ISupportEditMenu Members

    // inner classes

    public interface ITokenLink
    {
      TokenListMenuItem Token { get; }

      string FullText { get; }

      string Text { get; }

      string DelimitedName { get; }
    }

    /// <summary>
    /// Records one link: where its label starts in the host's Text, the item it resolves to (null
    /// when unresolved), the label, and the token syntax it stands for. Its length and end are
    /// derived from the label, so only StartIndex moves during edits.
    /// </summary>
    private class TokenLink : ITokenLink
    {
      // fields

      private WeakReference host;
      private int startIndex;
      private TokenListMenuItem token;
      private string delimitedName;
      private string fullText;
      /// <summary>
      /// Settings for measuring a single character without clipping, padding or size limit, used
      /// when a link's bounds wrap onto a second line.
      /// </summary>
      private static TextFormatFlags flags = TextFormatFlags.NoClipping | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
      private static Size charBounds = new Size(int.MaxValue, int.MaxValue);


      // constructors

      public TokenLink(TokenRichTextBox host, int startIndex, TokenListMenuItem token, string delimitedName, string fullText)
      {
        if (null == host)
          throw new ArgumentNullException("host");

        // The host is held weakly; Host returns null once it has been collected.
        this.host = new WeakReference(host);
        this.startIndex = startIndex;
        this.token = token;
        this.delimitedName = delimitedName;
        this.fullText = fullText;
      }

      // properties

      public int StartIndex
      {
        get { return this.startIndex; }
        set { this.startIndex = value; }
      }

      /// <summary>
      /// The label's length, or 0 when the label is null or empty; EndIndex is exclusive.
      /// </summary>
      public int Length
      {
        get
        {
          if (false == string.IsNullOrEmpty(this.delimitedName))
            return this.delimitedName.Length;
          return 0;
        }
      }

      public int EndIndex
      {
        get { return this.startIndex + this.Length; }
      }

      public string Text
      {
        get { return this.Host.Text.Substring(this.startIndex, this.Length); }
      }

      public TokenListMenuItem Token
      {
        get { return this.token; }
      }

      public string FullText
      {
        get { return this.fullText; }
        set { this.fullText = value; }
      }

      public string DelimitedName
      {
        get { return this.delimitedName; }
      }

      /// <summary>
      /// Screen areas of the label in client coordinates, used for the hand cursor. A label on one
      /// line gives one rectangle from its start to the point after its end. A label that wraps
      /// gives two rectangles: one from its start to the right edge of the last character on the
      /// first line, and one from the left margin to the label's end.
      /// </summary>
      public Rectangle[] Bounds
      {
        get
        {
          TokenRichTextBox host = this.Host;
          Point click = host.GetPositionFromCharIndex(this.StartIndex);
          Point pointAfterEndOfToken = host.GetPositionFromCharIndex(this.EndIndex);
          int startLine = host.GetLineFromCharIndex(this.StartIndex);
          int endLine = host.GetLineFromCharIndex(this.EndIndex);

          // place token bounds in a rectangle
          if (startLine == endLine)
          {
            // single line case
            Rectangle bounds = new Rectangle(click.X, click.Y, pointAfterEndOfToken.X - click.X, host.Font.Height);
            return new Rectangle[] { bounds };
          }
          
          // link crosses lines, so break bounds into two rectangles
          int lastCharOfPreviousLine = host.GetFirstCharIndexFromLine(endLine) - 1;
          int extent = host.GetPositionFromCharIndex(lastCharOfPreviousLine).X + TextRenderer.MeasureText(host.Text[lastCharOfPreviousLine].ToString(), host.Font, TokenLink.charBounds, TokenLink.flags).Width;
          Rectangle previousLine = new Rectangle(click.X, click.Y, extent - click.X, host.Font.Height);
          Rectangle nextLine = new Rectangle(0, pointAfterEndOfToken.Y, pointAfterEndOfToken.X, host.Font.Height);
          return new Rectangle[] { previousLine, nextLine };
        }
      }

      private TokenRichTextBox Host
      {
        get
        {
          if (null != this.host && this.host.IsAlive)
            return this.host.Target as TokenRichTextBox;
          return null;
        }
      }

      public override string ToString()
      {
        return string.Format("Link - Start: {0}, Length: {1}, Token: {2}",
          this.StartIndex, this.Length, token.Value);
      }

      /// <summary>
      /// Rebinds the link to another item; its label and FullText stay as they were.
      /// </summary>
      public void ReplaceToken(TokenListMenuItem token)
      {
        this.token = token;
      }
    }

    /// <summary>
    /// Immutable snapshot of the token string and selection, taken before an undoable change.
    /// </summary>
    private class TextChangedUndoData
    {
      private string value;
      private int selectionStart;
      private int selectionLength;

      public TextChangedUndoData(string value, int selectionStart, int selectionLength)
      {
        this.value = value;
        this.selectionStart = selectionStart;
        this.selectionLength = selectionLength;
      }

      public string Value
      {
        get { return this.value; }
      }

      public int SelectionStart
      {
        get { return this.selectionStart; }
      }

      public int SelectionLength
      {
        get { return this.selectionLength; }
      }
    }

    /// <summary>
    /// Style of a text range; the names double as the RTF writer's colour and font keys.
    /// </summary>
    private enum RegionType
    {
      TokenLink,
      InvalidTokenLink,
      PlainText
    }

    /// <summary>
    /// What triggered a delete; it only matters when nothing is selected, where it decides the
    /// direction and whether a character, word or whitespace run is removed.
    /// </summary>
    private enum DeleteSource
    {
      DeleteKey,
      BackspaceKey,
      CtrlDeleteKey,
      CtrlBackspaceKey,
      Selection
    }

    /// <summary>
    /// The single kind of undo entry registered, each carrying a TextChangedUndoData snapshot.
    /// </summary>
    private enum UndoAction
    {
      TextChanged
    }
  }
}
