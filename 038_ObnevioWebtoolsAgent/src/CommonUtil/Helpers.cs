using System;

namespace Obnevio.WebtoolsAgent.CommonUtil
{
    public static class Helpers
    {
        /// <summary>
        /// Reads a setting written as "true"/"false" or as a number (0 is false); anything else gives
        /// defaultValue.
        /// </summary>
        public static bool GetBooleanValue(string value, bool defaultValue)
        {
            string trimmed = (value ?? string.Empty).Trim();
            if (bool.TryParse(trimmed, out bool result))
            {
                return result;
            }
            if (int.TryParse(trimmed, out int number))
            {
                return number != 0;
            }
            return defaultValue;
        }
    }
}
