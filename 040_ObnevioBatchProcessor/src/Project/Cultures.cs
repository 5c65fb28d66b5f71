using System;
using System.Globalization;
using System.IO;

namespace Obnevio.Project
{
    /// <summary>Finds files that ship beside the program in a folder per culture (for example de-DE\Sample.tif).</summary>
    public static class Cultures
    {
        /// <summary>
        /// Returns the path of a resource file for the current UI culture: the culture's folder, then
        /// its parent culture's, then the program folder. Null when the file is nowhere.
        /// </summary>
        public static string FindExternalResourceFile(string fileName)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            for (CultureInfo culture = CultureInfo.CurrentUICulture; !String.IsNullOrEmpty(culture.Name); culture = culture.Parent)
            {
                string path = Path.Combine(Path.Combine(folder, culture.Name), fileName);
                if (File.Exists(path))
                    return path;
            }
            string plain = Path.Combine(folder, fileName);
            return File.Exists(plain) ? plain : null;
        }
    }
}
