/*
 * Carries a label and comment for a new version.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public class CommonNewVersionOptions
    {
        public string Label { get; set; }
        public string Comment { get; set; }
    }
}
