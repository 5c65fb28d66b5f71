/*
 * Describes the check-in operations offered for a document, the default choice, and whether a new
 * version is always saved or local changes exist.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    public sealed class SupportedCheckinOptions
    {
        public Base.OperationType[] AllOperations { get; set; }

        public int Default { get; set; }

        public bool AlwaysSaveNewVersion { get; set; }

        public string FileName { get; set; }

        public bool HasLocalChanges { get; set; }

        /// <summary>
        /// Searches AllOperations in order and returns true on the first exact match.
        /// </summary>
        public bool HasOperation(Base.OperationType type)
        {
            foreach(var op in this.AllOperations )
            {
                if(op == type )
                {
                    return true;
                }
            }

            return false;
        }
    }
}
