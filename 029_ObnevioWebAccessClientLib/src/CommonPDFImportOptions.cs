/*
 * Carries PDF import choices: password, whether to import pages, edoc and text, annotation
 * handling, monochrome and resolution.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonPDFImportOptions
    {
        public bool IsNewEntry { get; set; }

        public string Password { get; set; }

        public bool ImportPDFPages { get; set; }

        public bool ImportPDFEdoc { get; set; }

        public bool ImportText { get; set; }

        public bool ConvertPDFAnnots { get; set; }

        public bool IncludePDFAnnots { get; set; }

        public bool Monochrome { get; set; }

        public int Resolution { get; set; }
    }
}
