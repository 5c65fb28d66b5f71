/*
 * Shows a fixed-size warning dialog whose Save, Retry and Cancel buttons close it with Abort,
 * Retry or Cancel, and loads its warning picture from an icon resource.
 */
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI
{
   public partial class PublishSessionErrorDialog : Form
   {
      #region Constructor

      public PublishSessionErrorDialog()
      {
         InitializeComponent();

         ModifyComponent();
      }

      #endregion

      #region Private Methods

      private void ModifyComponent()
      {
         // The icon is only needed for conversion, so it is disposed once the 32×32 bitmap has
         // been made.
         using (System.Drawing.Icon warningIcon = 
            new System.Drawing.Icon(Resources.Warning_DeleteSessionDialog, 32, 32))
         {
            uxWarning.Image = warningIcon.ToBitmap();
         }
      }

      #endregion
   }
}
