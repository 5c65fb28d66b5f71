/*
 * Holds what WOPI discovery yields: proof keys, and a map from each file extension to its app and
 * action URL templates. WopiDiscoveryResult keeps a current and an old proof key side by side,
 * with the extension map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using WopiLogger;

namespace Obnevio.MelriZa
{
    public class ProofKey
    {
        public string Value { get; private set; }
        public string Exponent { get; private set; }
        public string Modulus { get; private set; }
        /// <summary>
        /// The parameter order is value, modulus, exponent, which differs from the property order,
        /// so callers must pass modulus before exponent.
        /// </summary>
        public ProofKey(string value, string modulus, string exponent)
        {
            Value = value;
            Modulus = modulus;
            Exponent = exponent;
        }
    }

    public class SupportedActionsForFileExt
    {
        public string Extension;
        public string AppName;
        // maps ActionName to URI template for that action
        public Dictionary<WopiActionName, string> ActionNameToUrlSrc = new Dictionary<WopiActionName, string>();

        /// <summary>
        /// Copies the action map into a new Dictionary, so adding or removing entries on the clone
        /// leaves the original untouched. Keys and string values are shared, but strings cannot be
        /// changed.
        /// </summary>
        internal SupportedActionsForFileExt Clone()
        {
            return new SupportedActionsForFileExt()
            {
                AppName = AppName,

                // clone ActionNameToUrlSrc by creating new Dictionary
                ActionNameToUrlSrc = ActionNameToUrlSrc.ToDictionary(p => p.Key, p => p.Value),

                Extension = Extension
            };
        }
    }

    public class WopiDiscoveryResult
    {
        internal ProofKey CurrentProofKey { get; private set; }
        internal ProofKey OldProofKey { get; private set; }
        /// <summary>
        /// This is a public field. The read-only interface blocks edits through this reference, but
        /// the field itself can still be reassigned.
        /// </summary>
        public IReadOnlyDictionary<string, SupportedActionsForFileExt> ExtToSupportedActionMap;

        internal WopiDiscoveryResult(
            IReadOnlyDictionary<string, SupportedActionsForFileExt> extToSupportedActionMap,
            ProofKey currentProofKey, ProofKey oldProofKey)
        {
            ExtToSupportedActionMap = extToSupportedActionMap;
            CurrentProofKey = currentProofKey;
            OldProofKey = oldProofKey;
        }
    }
}
