/*
 * Describes an electronic file: extension, file and text paths, and text flags; HasText starts
 * true.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonElectFile
    {
        public string Extension { get; set; } = string.Empty;

        public string ElectFilePath { get; set; } = string.Empty;

        public string TextPath { get; set; } = string.Empty;

        public bool AutoGenerateText { get; set; }

        public bool HasText { get; set; } = true;
    }
}
