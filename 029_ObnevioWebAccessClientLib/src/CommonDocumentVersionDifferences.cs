/*
 * Flags the changes between two version numbers.
 */
namespace Obnevio.WebAccess.ClientLib
{
    using Metadata.ComponentModel;

    public class CommonDocumentVersionDifferences
    {
        public int PrevVersionNumber { get; set; }

        public int CurVersionNumber { get; set; }

        public ObnevioVersionChanges Changes { get; set; }

        /// <summary>
        /// Requires every bit of change to be set; a zero argument returns true.
        /// </summary>
        public bool HasChange(ObnevioVersionChanges change)
        {
            return (Changes & change) == change;
        }
    }
}
