/*
 * Base form for localized dialogs. The constructor records whether the current culture's language
 * is Arabic. SetRightToLeftLayout, which derived constructors call after building their controls,
 * first runs the LoadLocalizedStrings hook and then mirrors the form when that flag is set.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Resources;

namespace Obnevio.OfficePlugin.Base
{
    public class FormWithLocalizer : Form
    {
        private bool rtl = false;
        protected FormWithLocalizer()
        {
            rtl = (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName == "ar");
        }

        protected virtual void LoadLocalizedStrings()
        { }

        protected virtual void SetRightToLeftLayout()
        {
            LoadLocalizedStrings();
            if(rtl)
            {
                this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                this.RightToLeftLayout = true;
            }
        }

        /// <summary>
        /// Checks each screen's working area, which leaves out taskbars.
        /// </summary>
        protected bool IsOnScreen(System.Drawing.Point location)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(location))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
