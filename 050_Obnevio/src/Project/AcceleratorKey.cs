using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;

using Obnevio.Util;

namespace Obnevio.Project
{
    /// <summary>
    /// Provides methods to format keys.
    /// </summary>
	public static class AcceleratorKey
	{
        /// <summary>
        /// Return a formated string representing a key given shift key, alt key and ctrl key state.
        /// </summary>
        /// <param name="key">the prime key</param>
        /// <param name="shift">state of shift key</param>
        /// <param name="alt">state of alt key</param>
        /// <param name="ctrl">state of ctrl key</param>
        /// <returns>A formated string representing the key.</returns>
        public static string FormatKey(Keys key, bool shift, bool alt, bool ctrl)
        {
			// Keys.None gives an empty label rather than the text "None".
			if( key == Keys.None )
				return string.Empty;
			// A modifier key pressed alone has no prime key yet, so no label is produced until a
			// real key arrives.
			if( key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu )
				return string.Empty;			// modifier only... initializing key

            // Modifiers are always written in the fixed order Ctrl, Alt, Shift, joined by the plus
            // resource, e.g. Ctrl and Shift with key A gives Ctrl, plus, Shift, plus, A.
            StringBuilder sb = new StringBuilder();
            if (ctrl)
            {
				sb.Append(Obnevio.Resource.Accel_Modifier_Ctrl);
            }
            if (alt)
            {
                // A plus goes in only when something precedes it, so a lone modifier never starts
                // with a separator.
                if (sb.Length > 0)
					sb.Append(Obnevio.Resource.Accel_Modifier_Plus);
				sb.Append(Obnevio.Resource.Accel_Modifier_Alt);
            }
            if (shift)
            {
                if (sb.Length > 0)
					sb.Append(Obnevio.Resource.Accel_Modifier_Plus);
				sb.Append(Obnevio.Resource.Accel_Modifier_Shift);
            }
            // One trailing plus separates the modifier run from the prime key; with no modifiers
            // none is written.
            if (sb.Length > 0)
				sb.Append(Obnevio.Resource.Accel_Modifier_Plus);

            // OEM punctuation keys get resource labels instead of enum names; every key listed
            // here must also be listed in NeedsFormat, or FormatKey(Keys) will never route it
            // here.
            switch (key)
            {
                case Keys.Oemtilde: 			// OEM 3, accelerator key of ~, `
					sb.Append(Obnevio.Resource.Accel_Key_Tilde);
					break;
                case Keys.OemQuestion: 				// OEM ?/
					sb.Append(Obnevio.Resource.Accel_Key_OemQuestion);
					break;
                case Keys.Oemplus: 			// OEM +
					sb.Append(Obnevio.Resource.Accel_Key_OemPlus);
					break;
                case Keys.OemPeriod: 				// OEM .
					sb.Append(Obnevio.Resource.Accel_Key_OemPeriod);
					break;
                case Keys.OemOpenBrackets: 			// OEM [
					sb.Append(Obnevio.Resource.Accel_Key_OemOpenBracket);
					break;
                case Keys.OemMinus: 				// OEM -
					sb.Append(Obnevio.Resource.Accel_Key_OemMinus);
					break;
                case Keys.Oemcomma: 				// OEM ,
					sb.Append(Obnevio.Resource.Accel_Key_OemComma);
					break;
                case Keys.OemClear: 				// OEM Clear
					sb.Append(Obnevio.Resource.Accel_Key_OemClear);
					break;
                case Keys.OemBackslash: 			// OEM Backslash \
					sb.Append(Obnevio.Resource.Accel_Key_Backslash);
					break;
                case Keys.OemSemicolon: 			// OEM ;
					sb.Append(Obnevio.Resource.Accel_Key_Oem1);
					break;
                case Keys.OemPipe: 				// OEM |
					sb.Append(Obnevio.Resource.Accel_Key_Oem5);
					break;
                case Keys.OemCloseBrackets: 			// OEM ]
					sb.Append(Obnevio.Resource.Accel_Key_Oem6);
					break;
                case Keys.OemQuotes: 				// OEM '
					sb.Append(Obnevio.Resource.Accel_Key_Oem7);
					break;
                default:
                    // Other keys fall back to the enum name, so this text is not localized.
                    sb.Append(key.ToString());
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Format the given key data to a string.
        /// </summary>
        /// <param name="keyData">a bit-filed of keys</param>
        /// <returns>A string representing the key data.</returns>
        public static string FormatKey(Keys keyData)
        {
			Keys key = keyData;
			// Keys packs modifiers as high flag bits over the key code, so each is tested and then
			// masked off to leave the prime key.
			bool shift = (key & Keys.Shift) == Keys.Shift; 
			bool ctrl = (key & Keys.Control) == Keys.Control; 
			bool alt = (key & Keys.Alt) == Keys.Alt;

			// remove modifier flags
			if( shift )
				key &= ~Keys.Shift; 
			if( ctrl )
				key &= ~Keys.Control; 
			if( alt )
				key &= ~Keys.Alt;

			// Only OEM keys take the custom path; other keys use the framework converter on the
			// original value, modifiers included.
			if( AcceleratorKey.NeedsFormat( key, shift, alt, ctrl ) )
			{
				return AcceleratorKey.FormatKey( key, shift, alt, ctrl );
			}
			else
			{
				return TypeDescriptor.GetConverter( typeof( Keys ) ).ConvertToString( keyData );
			}
        }

		/// <summary>
		/// Return whether the given keys need custom formatting.
		/// </summary>
		/// <param name="key">the prime key</param>
		/// <param name="shift">shift key state</param>
		/// <param name="alt">alt key state</param>
		/// <param name="ctrl">ctrl key state</param>
		/// <returns>True if the keys need custom formatting. False if .Net class API will do a good job.</returns>
		public static bool NeedsFormat(Keys key, bool shift, bool alt, bool ctrl)
		{
			// The modifier states are not used; the decision rests on the prime key alone.
			switch (key)
			{
				case Keys.OemSemicolon: 			// OEM ;
				case Keys.Oemplus: 				// OEM +
				case Keys.Oemcomma: 				// OEM ,
				case Keys.OemMinus: 				// OEM -
				case Keys.OemPeriod: 				// OEM .
				case Keys.OemQuestion: 				// OEM ?/
				case Keys.Oemtilde: 			// OEM 3, accelerator key of ~, `
				case Keys.OemOpenBrackets: 			// OEM [
				case Keys.OemPipe: 				// OEM |,
				case Keys.OemCloseBrackets: 			// OEM ]
				case Keys.OemQuotes: 				// OEM '
				case Keys.OemBackslash: 			// OEM Backslash \
				case Keys.OemClear: 				// OEM Clear
					return true;
				default:
                    return false;
			}
		}
	}
}
