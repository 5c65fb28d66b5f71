using System.Windows.Forms;

namespace Obnevio
{
    /// <summary>
    /// Shows forms laid out for the reading direction of the user interface culture (or of
    /// the owner window), mirrored for right-to-left languages.
    /// </summary>
    public static class FormRtlExtensions
    {
        public static DialogResult ShowDialogRtl(this Form form, IWin32Window owner = null)
        {
            ApplyRtl(form, owner);
            return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
        }

        public static void ShowRtl(this Form form, IWin32Window owner)
        {
            ApplyRtl(form, owner);
            if (owner == null)
            {
                form.Show();
            }
            else
            {
                form.Show(owner);
            }
        }

        private static void ApplyRtl(Form form, IWin32Window owner)
        {
            Control ownerControl = owner as Control;
            bool rightToLeft = ownerControl != null
                ? ownerControl.RightToLeft == RightToLeft.Yes
                : System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
            form.RightToLeft = rightToLeft ? RightToLeft.Yes : RightToLeft.No;
            form.RightToLeftLayout = rightToLeft;
        }
    }
}
