/*
 * Extends the scanner toolbar with paper size, paper source and color format combos for a WIA
 * engine and keeps their selections valid when the engine asks for a toolbar refresh. The
 * Initialize methods build each non-editable combo, load its choices at once and select the
 * engine's current value. While RefreshToolbar is set, UpdateCommand reloads each combo once,
 * keeping the engine's value if still offered or falling back to a default. Once all three are
 * refreshed it calls ClearRefresh and resets the flags for the next round.
 */
using System;
using System.Windows.Forms;
using Obnevio;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  public partial class WIAScannerToolbar : ScannerToolbar 
  {
    /// <summary>
    /// Fallback preference order for paper size: Letter is tried before A4.
    /// </summary>
    protected PaperSizes[] defaultPaperSizes = { Obnevio.BatchProcessor.ComponentModel.PaperSizes.Letter, Obnevio.BatchProcessor.ComponentModel.PaperSizes.A4 };
    /// <summary>
    /// Fallback preference order for color depth: black and white, then grayscale, then color.
    /// </summary>
    protected ScanColorDepths[] defaultColorDepths = { Obnevio.BatchProcessor.ComponentModel.ScanColorDepths.BlackWhite, Obnevio.BatchProcessor.ComponentModel.ScanColorDepths.Grayscale, Obnevio.BatchProcessor.ComponentModel.ScanColorDepths.Color };
    protected LfToolbarComboBoxItem paperSizesComboBox;
    protected LfToolbarComboBoxItem paperSourcesComboBox;
    /// <summary>
    /// UpdateCommand calls RequestDelayLoad on these, so they must hold the combos built by the
    /// Initialize methods before a refresh reaches it.
    /// </summary>
    protected LfToolbarComboBoxItem colorFormatsComboBox;

    protected LfToolbarComboBoxItem InitializePaperSizesComboBox()
    {
      LfToolbarComboBoxItem cbi = new LfToolbarComboBoxItem(EnginePaperSize);
      cbi.TextChanged += new EventHandler(paperSize_TextChanged);
      cbi.AllowUserEdit = false;
      cbi.DelayLoadChoices += new EventHandler(paperSize_DelayLoadRequested);

      UpdatePaperSizeChoices(cbi);

      cbi.CommandChoice.SelectedText = Engine.PaperSize;

      return cbi;
    }

    protected LfToolbarComboBoxItem InitializePaperSourcesComboBox()
    {
      LfToolbarComboBoxItem cbi = new LfToolbarComboBoxItem(EnginePaperSource);
      cbi.TextChanged += new EventHandler(paperSources_TextChanged);
      cbi.AllowUserEdit = false;
      cbi.DelayLoadChoices += new EventHandler(paperSources_DelayLoadRequested);

      UpdatePaperSourceChoices(cbi);

      cbi.CommandChoice.SelectedText = Engine.PaperSource;

      return cbi;
    }

    protected LfToolbarComboBoxItem InitializeColorFormatsComboBox()
    {
      LfToolbarComboBoxItem cbi = new LfToolbarComboBoxItem(EngineColorFormat);
      cbi.TextChanged += new EventHandler(colorFormats_TextChanged);
      cbi.AllowUserEdit = false;
      cbi.DelayLoadChoices += new EventHandler(colorFormats_DelayLoadRequested);

      UpdateColorFormatChoices(cbi);

      cbi.CommandChoice.SelectedText = Engine.ColorFormat;

      return cbi;
    }

    protected void ChooseDefaultPaperSize(CommandChoice paperSizes)
    {
      // The preference list drives the outer loop, so its order wins over the order of the
      // choices: with A4's display name listed but not Letter's, A4 is chosen; with neither, the
      // first choice; an empty list leaves the selection alone.
      foreach (PaperSizes defaultPaperSize in defaultPaperSizes)
      {
        string defaultPaperSizeDisplayName = AttributeHelper.GetEnumDisplayName(defaultPaperSize);
        foreach (object item in paperSizes.Choices)
        {
          string paperSizeDisplayName = item as string;
          if (paperSizeDisplayName != null && paperSizeDisplayName == defaultPaperSizeDisplayName)
          {
            paperSizes.SelectedText = paperSizeDisplayName;
            return;
          }
        }
      }

      if (paperSizes.Choices.Count > 0)
        paperSizes.SelectedText = paperSizes.Choices[0] as string;
    }

    protected void ChooseDefaultPaperSource(CommandChoice paperSources)
    {
      if (paperSources.Choices.Count > 0)
      {
        paperSources.SelectedText = paperSources.Choices[0] as string;
        // Unlike the other two fallbacks, this sets the selected object as well as the text.
        paperSources.SelectedObject = paperSources.Choices[0];
      }
    }

    protected void ChooseDefaultColorDepth(CommandChoice colorDepths)
    {
      foreach (ScanColorDepths defaultColorDepth in defaultColorDepths)
      {
        string defaultColorDepthDisplayName = AttributeHelper.GetEnumDisplayName(defaultColorDepth);
        foreach (object item in colorDepths.Choices)
        {
          string colorDepthDisplayName = item as string;
          if (colorDepthDisplayName != null && colorDepthDisplayName == defaultColorDepthDisplayName)
          {
            colorDepths.SelectedText = colorDepthDisplayName;
            return;
          }
        }
      }

      if (colorDepths.Choices.Count > 0)
        colorDepths.SelectedText = colorDepths.Choices[0] as string;
    }

    protected override void UpdateCommand(Command e)
    {
      try
      {
        // Runs for every command, whether or not a refresh is pending.
        e.Enabled = Engine.IsValid && !IsScanning;
        if (e.Enabled && Engine.RefreshToolbar)
        {
          CommandChoice CommandChoiceE = (e as CommandChoice);

          // Each flag lets its command be refreshed once per round, even if Update fires on it
          // many times.
          if (this.PaperSizeCommandID == e.ID && !paperSizeRefreshed)
          {
            // The choices are reloaded before being checked, and the selection cleared so a value
            // missing from the new list does not linger.
            paperSizesComboBox.RequestDelayLoad();
            CommandChoiceE.SelectedText = string.Empty;
            if (CommandChoiceE.Choices.Contains(Engine.PaperSize))
              CommandChoiceE.SelectedText = Engine.PaperSize;
            else
              ChooseDefaultPaperSize(CommandChoiceE);
            paperSizeRefreshed = true;
          }
          else if (this.PaperSourceCommandID == e.ID && !paperSourceRefreshed)
          {
            paperSourcesComboBox.RequestDelayLoad();
            CommandChoiceE.SelectedText = string.Empty;
            if (CommandChoiceE.Choices.Contains(Engine.PaperSource))
              CommandChoiceE.SelectedText = Engine.PaperSource;
            else
              ChooseDefaultPaperSource(CommandChoiceE);
            paperSourceRefreshed = true;
          }
          else if (this.ColorFormatCommandID == e.ID && !colorFormatRefreshed)
          {
            colorFormatsComboBox.RequestDelayLoad();
            CommandChoiceE.SelectedText = string.Empty;
            if (CommandChoiceE.Choices.Contains(Engine.ColorFormat))
              CommandChoiceE.SelectedText = Engine.ColorFormat;
            else
              ChooseDefaultColorDepth(CommandChoiceE);
            colorFormatRefreshed = true;
          }
        }
        // The round ends only after all three commands are refreshed; clearing the engine's flag
        // and the local flags lets a later RefreshToolbar start a new round.
        if (paperSizeRefreshed && paperSourceRefreshed && colorFormatRefreshed)
        {
          Engine.ClearRefresh();
          paperSourceRefreshed = false;
          paperSizeRefreshed = false;
          colorFormatRefreshed = false;
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
