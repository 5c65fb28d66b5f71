/*
 * Bundles inputs for signing a document: certificate, target document and version, comment, image,
 * raw certificate, manifest and signature bytes, plus signature flags.
 */
using System;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonDocSigArguments
    {
        public string CertificateThumbprint { get; set; } = string.Empty;

        /// <summary>
        /// Ids start at -1 and arrays empty, so nothing is null unless set.
        /// </summary>
        public int DocumentId { get; set; } = -1;

        public int Version { get; set; } = -1;

        public string Comment { get; set; } = string.Empty;

        public byte[] SigningImage { get; set; } = new byte[0];

        public string SigningImageMimeType { get; set; } = string.Empty;

        public byte[] PublicCertData { get; set; } = new byte[0];

        public byte[] ManifestData { get; set; } = new byte[0];

        public byte[] SigData { get; set; } = new byte[0];

        public bool NoValidCounterSignatures { get; set; }

        public bool SignExistingSignatures { get; set; }

        public bool RemoveExisingSignatures { get; set; }
    }
}
