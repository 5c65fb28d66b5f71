/*
 * Carries a version comment, whether to save it, and labels to add and delete.
 */
namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonVersionDetails
    {
        public bool SaveComment { get; set; }

        public string Comment { get; set; } = string.Empty;

        public string[] AddedLabels { get; set; } = new string[0];

        public string[] DeletedLabels { get; set; } = new string[0];
    }
}
