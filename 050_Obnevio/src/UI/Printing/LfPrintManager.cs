using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Wrapper;

namespace Obnevio.UI.Printing
{

  /// <summary>
  /// Provides a basis for all print managers.
  /// The classes inheriting from the <see cref="LfPrintManager"/> class are able to print diffrent object types.
  /// </summary>
  public abstract class LfPrintManager
  {
    protected LfPrintManager()
    {
    }

    /// <summary>
    /// Converts hundredths of an inch to device pixels. int.MaxValue and int.MinValue pass through
    /// unchanged so callers can use them as "no limit" markers. Math.Ceiling rounds any fraction
    /// up: 100 at 600 dpi gives 600, while 33 at 96 dpi gives 31.68, which becomes 32.
    /// </summary>
    public static int ConvertToPixels(int value, float dpi)
    {
      if (value == int.MaxValue || value == int.MinValue)
        return value;

      return (int)Math.Ceiling(value / 100f * dpi);
    }

    /// <summary>
    /// Width and Height convert with their own axis resolution. A component equal to int.MaxValue
    /// is left as is.
    /// </summary>
    public static System.Drawing.Size ConvertToPixels(System.Drawing.Size size, float dpiX, float dpiY)
    {
      if (size.Width < int.MaxValue)
        size.Width = ConvertToPixels(size.Width, dpiX);
      if (size.Height < int.MaxValue)
        size.Height = ConvertToPixels(size.Height, dpiY);
      return size;
    }

    /// <summary>
    /// X and Width use dpiX, and Y and Height use dpiY. Any component equal to int.MaxValue is kept
    /// as a marker.
    /// </summary>
    public static System.Drawing.Rectangle ConvertToPixels(System.Drawing.Rectangle rect, float dpiX, float dpiY)
    {
      if (rect.X < int.MaxValue)
        rect.X = ConvertToPixels(rect.X, dpiX);
      if (rect.Y < int.MaxValue)
        rect.Y = ConvertToPixels(rect.Y, dpiY);
      if (rect.Width < int.MaxValue)
        rect.Width = ConvertToPixels(rect.Width, dpiX);
      if (rect.Height < int.MaxValue)
        rect.Height = ConvertToPixels(rect.Height, dpiY);
      return rect;
    }

    /// <summary>
    /// Left and Right use dpiX, and Top and Bottom use dpiY. Components equal to int.MaxValue are
    /// not converted.
    /// </summary>
    public static Padding ConvertToPixels(Padding padding, float dpiX, float dpiY)
    {
      if (padding.Left < int.MaxValue)
        padding.Left = ConvertToPixels(padding.Left, dpiX);
      if (padding.Top < int.MaxValue)
        padding.Top = ConvertToPixels(padding.Top, dpiY);
      if (padding.Right < int.MaxValue)
        padding.Right = ConvertToPixels(padding.Right, dpiX);
      if (padding.Bottom < int.MaxValue)
        padding.Bottom = ConvertToPixels(padding.Bottom, dpiY);

      return padding;
    }

    /// <summary>
    /// This is the inverse of ConvertToPixels, from device pixels to hundredths of an inch, also
    /// rounding up. For example, 600 pixels at 600 dpi gives 100, and 601 gives 101. Unlike
    /// ConvertToPixels, it has no marker check.
    /// </summary>
    public static int ConvertToInches(int value, float dpi)
    {
      return (int)Math.Ceiling(value * 100f / dpi);
    }

    public static System.Drawing.Size ConvertToInches(System.Drawing.Size size, float dpiX, float dpiY)
    {
      if (size.Width < int.MaxValue)
        size.Width = ConvertToInches(size.Width, dpiX);
      if (size.Height < int.MaxValue)
        size.Height = ConvertToInches(size.Height, dpiY);
      return size;
    }

    /// <summary>
    /// Unlike the Size and Padding overloads, this one converts only components greater than zero.
    /// Zero or negative values are returned unchanged.
    /// </summary>
    public static System.Drawing.Rectangle ConvertToInches(System.Drawing.Rectangle rect, float dpiX, float dpiY)
    {
      if (rect.X > 0 && rect.X < int.MaxValue)
        rect.X = ConvertToInches(rect.X, dpiX);
      if (rect.Y > 0 && rect.Y < int.MaxValue)
        rect.Y = ConvertToInches(rect.Y, dpiY);
      if (rect.Width > 0 && rect.Width < int.MaxValue)
        rect.Width = ConvertToInches(rect.Width, dpiX);
      if (rect.Height > 0 && rect.Height < int.MaxValue)
        rect.Height = ConvertToInches(rect.Height, dpiY);

      return rect;
    }

    public static Padding ConvertToInches(Padding padding, float dpiX, float dpiY)
    {
      if (padding.Left < int.MaxValue)
        padding.Left = ConvertToInches(padding.Left, dpiX);
      if (padding.Top < int.MaxValue)
        padding.Top = ConvertToInches(padding.Top, dpiY);
      if (padding.Right < int.MaxValue)
        padding.Right = ConvertToInches(padding.Right, dpiX);
      if (padding.Bottom < int.MaxValue)
        padding.Bottom = ConvertToInches(padding.Bottom, dpiY);

      return padding;
    }

    /// <summary>
    /// Displays the default print preview dialog box (<see cref="LfPrintPreviewDialog"/>) with default settings for the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>. <see cref="LfPrintDocument"/> created by calling the <see cref="LfPrintManager.CreatePrintDocument"/> method.</param>
    /// <returns>A <see cref="DialogResult"/> value indicating whether printing was cancelled.</returns>
    /// <remarks>This process uses the <see cref="LfPrintManager.CreatePrintDocument"/>, <see cref="LfPrintManager.GetOwnerWindow"/>.</remarks>
    public DialogResult ShowPrintPreviewDialog(ISupportPrinting objectToPrint)
    {
      DialogResult result;
      // Creates the preview document with -1 as the current page, meaning the page is not known.
      // If creation fails, null is returned and the method falls through to Cancel.
      using (LfPrintDocument previewDocument = this.CreatePrintDocumentSafely(objectToPrint, -1))
      {
        if (previewDocument != null)
        {
          using (LfPrintPreviewDialog previewDialog = this.CreatePrintPreviewDialog())
          {
            IWin32Window owningWindow = this.GetOwnerWindow(objectToPrint);

            previewDialog.Bounds = this.GetPrintPreviewBounds(objectToPrint, owningWindow);
            previewDialog.RightToLeft = (this.IsRightToLeft(objectToPrint)) ? RightToLeft.Yes : RightToLeft.No;
            previewDialog.Document = previewDocument;

            // The preview's Print button prints a separate document and passes on the page
            // currently shown in the preview.
            previewDialog.ShowPrintDialog += delegate(object sender, RequestEventArgs<DialogResult> e)
            {
              e.Value = this.ShowPrintDialog(objectToPrint, previewDialog.CurrentPage);
            };

            previewDialog.ShowPageSetupDialog += delegate(object sender, RequestEventArgs<DialogResult> e)
            {
              PageSettings pageSettings;
              e.Value = this.ShowPageSetupDialog(objectToPrint, out pageSettings);
              // Copies the confirmed page settings into the open preview document so the preview
              // reflects them. On cancel, the preview is left unchanged.
              if (e.Value == DialogResult.OK && pageSettings != null)
              {
                //Allow to update preview object.
                previewDocument.DefaultPageSettings = pageSettings;
                previewDocument.PrinterSettings = pageSettings.PrinterSettings;
              }
            };

            this.OnBeforeShowingPrintPreviewDialog(previewDialog, objectToPrint);
            result = DialogResult.OK;
            try
            {
              // A failure while showing the preview is reported and treated as Cancel, so the
              // after-hook still runs.
              result = previewDialog.ShowDialogRtl(owningWindow);
            }
            catch (Exception ex)
            {
              BaseProject.ShowErrorMessage(ER.NewException(302, ex, this.GetDisplayName(objectToPrint)));
              result = DialogResult.Cancel;
            }

            this.OnAfterShowingPrintPreviewDialog(previewDialog, objectToPrint, result);

            return result;
          }
        }
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Displays the default print dialog box (<see cref="PrintDialog"/>) for the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>. <see cref="LfPrintDocument"/> created by calling the <see cref="LfPrintManager.CreatePrintDocument"/> method.</param>
    /// <returns>A <see cref="DialogResult"/> value indicating whether printing was cancelled.</returns>
    /// <remarks>This process uses the <see cref="LfPrintManager.CreatePrintDocument"/>, <see cref="LfPrintManager.GetOwnerWindow"/>.</remarks>
    public DialogResult ShowPrintDialog(ISupportPrinting objectToPrint)
    {
      return this.ShowPrintDialog(objectToPrint, -1);
    }

    /// <summary>
    /// Displays the default print dialog box (<see cref="PrintDialog"/>) for the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>. <see cref="LfPrintDocument"/> created by calling the <see cref="LfPrintManager.CreatePrintDocument"/> method.</param>
    /// <param name="currentPage">The current page.</param>
    /// <returns>A <see cref="DialogResult"/> value indicating whether printing was cancelled.</returns>
    /// <remarks>This process uses the <see cref="LfPrintManager.CreatePrintDocument"/>, <see cref="LfPrintManager.GetOwnerWindow"/>.</remarks>
    public DialogResult ShowPrintDialog(ISupportPrinting objectToPrint, int currentPage)
    {
      using (LfPrintDocument document = this.CreatePrintDocumentSafely(objectToPrint, currentPage))
      {
        if (document != null)
        {
          using (PrintDialog printDialog = new PrintDialog())
          {
            printDialog.AllowPrintToFile = false;
            printDialog.AllowSomePages = true;
            // The "current page" option is offered only for a known page. Callers pass -1 when the
            // page is unknown.
            printDialog.AllowCurrentPage = currentPage > 0;
            printDialog.Document = document;
            printDialog.UseEXDialog = true;

            IWin32Window owningWindow = this.GetOwnerWindow(objectToPrint);
            DialogResult result = DialogResult.OK;

            this.OnBeforeShowingPrintDialog(printDialog, objectToPrint, currentPage);
            try
            {
              result = printDialog.ShowDialog(owningWindow);
              if (result == DialogResult.OK)
              {
                try
                {
                  // A printing failure is reported and turns the result into Cancel. The printer
                  // chosen by the user is still saved below.
                  document.Print();
                }
                catch (Exception ex)
                {
                  BaseProject.ShowErrorMessage(ER.NewException(ER.PrintManager_CannotPrintObject, ex, this.GetDisplayName(objectToPrint)));
                  result = DialogResult.Cancel;
                }

                //Update the page settings

                try
                {
                  // The object's page settings are cloned and then replaced, not edited in place.
                  // Any failure here is ignored and leaves the previous settings on the object.
                  PageSettings newPageSettings = (PageSettings)objectToPrint.PageSettings.Clone();
                  newPageSettings.PrinterSettings = printDialog.PrinterSettings;
                  objectToPrint.PageSettings = newPageSettings;
                }
                catch
                {
                }
              }
            }
            catch (Exception ex)
            {
              // Errors from showing the dialog itself are reported with the same message as
              // printing errors.
              BaseProject.ShowErrorMessage(ER.NewException(ER.PrintManager_CannotPrintObject, ex, this.GetDisplayName(objectToPrint)));
              result = DialogResult.Cancel;
            }

            this.OnAfterShowingPrintDialog(printDialog, objectToPrint, currentPage, result);

            return result;
          }
        }
      }
      return DialogResult.Cancel;
    }

    /// <summary>
    /// Displays the default Page Setup dialog box (<see cref="PageSetupDialog"/>) for the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>. <see cref="LfPrintDocument"/> created by calling the <see cref="LfPrintManager.CreatePrintDocument"/> method.</param>
    /// <returns>A <see cref="DialogResult"/> value indicating whether the dialog was cancelled.</returns>
    /// <remarks>This process uses the <see cref="LfPrintManager.CreatePrintDocument"/>, <see cref="LfPrintManager.GetOwnerWindow"/>.</remarks>
    public DialogResult ShowPageSetupDialog(ISupportPrinting objectToPrint)
    {
      PageSettings pageSettings;
      return this.ShowPageSetupDialog(objectToPrint, out pageSettings);
    }

    /// <summary>
    /// Displays the default Page Setup dialog box (<see cref="PageSetupDialog"/>) for the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>. <see cref="LfPrintDocument"/> created by calling the <see cref="LfPrintManager.CreatePrintDocument"/> method.</param>
    /// <param name="pageSettings">The resulting page settings. Null if the dialog is cancelled.</param>
    /// <returns>A <see cref="DialogResult"/> value indicating whether the dialog was cancelled.</returns>
    /// <remarks>This process uses the <see cref="LfPrintManager.CreatePrintDocument"/>, <see cref="LfPrintManager.GetOwnerWindow"/>.</remarks>
    protected DialogResult ShowPageSetupDialog(ISupportPrinting objectToPrint, out PageSettings pageSettings)
    {
      using (LfPrintDocument document = this.CreatePrintDocumentSafely(objectToPrint, -1))
      {
        if (document != null)
        {
          using (PageSetupDialog pageSetupDialog = new PageSetupDialog())
          {
            IWin32Window owningWindow = this.GetOwnerWindow(objectToPrint);
            pageSetupDialog.Document = document;
            pageSetupDialog.HelpRequest += new EventHandler(this.HandlePageSetupHelpRequest);
            pageSetupDialog.ShowHelp = true;
            try
            {
              // The printer settings are cloned so that edits made in the dialog do not change the
              // document's settings before the user confirms. If reading them fails, the error is
              // shown and the dialog keeps its own settings.
              PageSettings defaultPageSettings = document.DefaultPageSettings;
              pageSetupDialog.PrinterSettings = (PrinterSettings)defaultPageSettings.PrinterSettings.Clone();
              pageSetupDialog.PageSettings = defaultPageSettings;
            }
            catch (Exception ex)
            {
              BaseProject.ShowErrorMessage(ER.NewException(ER.PrinterNotFoundByDocument, ex, this.GetDisplayName(objectToPrint)));
            }

            {
              //The PageSetupDialog dialog will crash if there was a printer selected and was remove or disabled.
              //In this case change the selected printer to an available printer
              string anotherSystemPrinterName = string.Empty;
              bool printerIsAvailable = false;
              // Keeps the first installed printer as a fallback while looking for the selected
              // one. The search stops as soon as the selected name is found.
              foreach (string systemPrinterName in PrinterSettings.InstalledPrinters)
              {
                if (string.Equals(pageSetupDialog.PrinterSettings.PrinterName, systemPrinterName))
                {
                  printerIsAvailable = true;
                  break;
                }
                else if (string.IsNullOrWhiteSpace(anotherSystemPrinterName))
                  anotherSystemPrinterName = systemPrinterName;
              }
              // When the selected printer is no longer installed, the fallback found above is used
              // instead.
              if (!printerIsAvailable)
                pageSetupDialog.PrinterSettings.PrinterName = anotherSystemPrinterName;
            }

            if (pageSetupDialog.PageSettings.PrinterSettings.IsValid)
            {
              try
              {
                //The default page setup dialog wants the minimum Margins to not be smeller than the page's HardMargin (non printable area on a page in currrent printer).
                //Save the corresponding margins as the minimum allowed
                int hardMarginX = (int)Math.Ceiling(pageSetupDialog.PageSettings.HardMarginX);
                int hardMarginY = (int)Math.Ceiling(pageSetupDialog.PageSettings.HardMarginY);
                // The default of 50 hundredths, half an inch, is used when the page number font
                // cannot be measured. It is reset in the catch so a partial result is never kept.
                int pageNumberSize = 50;
                try
                {
                  //Page footer is font height
                  using (Font font = document.CreatePageNumberFont(pageSetupDialog.PageSettings.PrinterResolution.Y))
                  {
                    // Font height is in printer pixels, so it is turned back into hundredths of an
                    // inch. For example, a 50 pixel font at 300 dpi gives ceil(5000 / 300) = 17.
                    pageNumberSize = (int)Math.Ceiling(font.Height * 100f / pageSetupDialog.PageSettings.PrinterResolution.Y);
                  }
                }
                catch (Exception ex)
                {
                  BaseProject.ShowErrorMessage(ex);
                  pageNumberSize = 50;
                }

                // Only the bottom minimum margin includes the page number height, so the footer
                // always fits above the hard margin. The Margins order is left, right, top,
                // bottom.
                pageSetupDialog.MinMargins = new Margins(hardMarginX, hardMarginX, hardMarginY, hardMarginY + pageNumberSize);
              }
              catch (Exception ex)
              {
                BaseProject.ShowErrorMessage(ER.NewException(ER.PrinterIsNotValid, ex, pageSetupDialog.PrinterSettings.PrinterName));
              }
            }
            else
              BaseProject.ShowErrorMessage(ER.NewException(ER.PrinterIsNotValid, pageSetupDialog.PrinterSettings.PrinterName));
            // The out parameter is assigned before the dialog is shown. This way it holds a value
            // on every path through this branch, including when ShowDialog throws.
            pageSettings = pageSetupDialog.PageSettings;



            DialogResult result;

            this.OnBeforeShowingPageSetupDialog(pageSetupDialog, objectToPrint);
            result = DialogResult.OK;
            try
            {
              result = pageSetupDialog.ShowDialog(owningWindow);
              if (result == DialogResult.OK)
              {
                // Only an OK result writes the settings back to the printed object. The printer
                // chosen in the dialog is attached to the page settings first.
                pageSettings = pageSetupDialog.PageSettings;
                pageSettings.PrinterSettings = pageSetupDialog.PrinterSettings;
                objectToPrint.PageSettings = pageSettings;
              }
            }
            catch (Exception ex)
            {
              BaseProject.ShowErrorMessage(ER.NewException(ER.PrintManager_CannotShowPageSetupDialog, ex, this.GetDisplayName(objectToPrint)));
              result = DialogResult.Cancel;
            }
            finally
            {
              // The handler is removed in finally, so this manager is released from the dialog
              // even when showing it fails.
              pageSetupDialog.HelpRequest -= new EventHandler(this.HandlePageSetupHelpRequest);
            }

            this.OnAfterShowingPageSetupDialog(pageSetupDialog, objectToPrint, result);

            return result;
          }
        }
        // Reached only when the document could not be created. The error has already been reported
        // by CreatePrintDocumentSafely.
        pageSettings = null;
        return DialogResult.Cancel;
      }
    }

    /// <summary>
    /// Create print page setting according to printer settings.
    /// </summary>
    /// <returns>A <see cref="PageSettings"/> based on printer settings.</returns>
    /// <remarks>Derived classes are resposible of implementing the process.</remarks>
    public abstract PageSettings CreateDefaultPageSettings();

    /// <summary>
    /// Creates a new<see cref="LfPrintDocument"/> for the specified object.<para>The returned object needs to be disposed.</para>
    /// </summary>
    /// <param name="objectToPrint">The object that should be printed by the newly created <see cref="LfPrintDocument"/>.</param>
    /// <param name="currentPage">The current page number. If the current page number is not known pass -1.</param>
    /// <returns>A new instance of <see cref="LfPrintDocument"/> that will print only the provied object.</returns>
    /// <remarks>Derived classes are resposible of implementing the process.</remarks>
    protected abstract LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint, int currentPage, bool rightToLeft);

    protected abstract bool IsRightToLeft(ISupportPrinting objectToPrint);

    private void HandlePageSetupHelpRequest(object sender, EventArgs e)
    {
      DordaRio.ShowHelp(null, System.Windows.Forms.HelpNavigator.Topic, "Page Setup");
    }

    /// <summary>
    /// Gets the owner window of the specified object.
    /// </summary>
    /// <param name="objectToPrint">The object whose owner window will be returned.</param>
    /// <returns>The owning window of the objectToPrint.</returns>
    protected abstract IWin32Window GetOwnerWindow(ISupportPrinting objectToPrint);
    protected abstract string GetDisplayName(ISupportPrinting objectToPrint);

    /// <summary>
    /// Creates a new print preview dialog(<see cref="LfPrintPreviewDialog"/>).
    /// </summary>
    /// <returns>A new instance of <see cref="LfPrintPreviewDialog"/>.</returns>
    protected virtual LfPrintPreviewDialog CreatePrintPreviewDialog()
    {
      return new LfPrintPreviewDialog();
    }

    /// <summary>
    /// Gets the desired bounds of the print preview dialog.
    /// </summary>
    /// <param name="objectToPrint">The object whose preview dialog will be displayed.</param>
    /// <param name="owner">The owner of the print preview dialog.</param>
    /// <returns>A <see cref="Rectangle"/> that defines the desied bounds of the print preview dialog.</returns>
    protected virtual Rectangle GetPrintPreviewBounds(ISupportPrinting objectToPrint, IWin32Window owner)
    {
      //Set preview window to be 50 (upper and lower part) units less from the main window

      if (owner is Form && ((Form)owner).Width > 200 && ((Form)owner).Height > 250)
      {
        Form ownerForm = (Form)owner;
        return new Rectangle(ownerForm.Left + 50, ownerForm.Top + 50, ownerForm.Width - 100, ownerForm.Height - 100);
      }

      return new Rectangle(0, 0, 800, 600);
    }

    protected virtual void OnBeforeShowingPrintDialog(PrintDialog dialog, ISupportPrinting objectToPrint, int currentPage) { }
    protected virtual void OnAfterShowingPrintDialog(PrintDialog dialog, ISupportPrinting objectToPrint, int currentPage, DialogResult result) { }
    protected virtual void OnBeforeShowingPrintPreviewDialog(LfPrintPreviewDialog dialog, ISupportPrinting objectToPrint) { }
    protected virtual void OnAfterShowingPrintPreviewDialog(LfPrintPreviewDialog dialog, ISupportPrinting objectToPrint, DialogResult result) { }
    protected virtual void OnBeforeShowingPageSetupDialog(PageSetupDialog dialog, ISupportPrinting objectToPrint) { }
    protected virtual void OnAfterShowingPageSetupDialog(PageSetupDialog dialog, ISupportPrinting objectToPrint, DialogResult result) { }


    /// <summary>
    /// Wraps CreatePrintDocument so that any exception is shown to the user and returned as null.
    /// Every caller checks for null and returns Cancel. The right-to-left flag is read here so that
    /// all documents get it the same way.
    /// </summary>
    private LfPrintDocument CreatePrintDocumentSafely(ISupportPrinting objectToPrint, int currentPage)
    {
      try
      {
        return this.CreatePrintDocument(objectToPrint, currentPage, this.IsRightToLeft(objectToPrint));
      }
      catch (Exception ex)
      {
        BaseProject.ShowErrorMessage(ER.NewException(ER.PrintManager_InvalidPrintObject, ex, this.GetDisplayName(objectToPrint)));
      }
      return null;
    }
  }
}
