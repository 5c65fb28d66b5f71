/*
 * Describes one signature on a document version with its certificate, signer, comment, time, image
 * and related signature ids.
 */
using System;

namespace Obnevio.WebAccess.ClientLib
{
    public sealed class CommonDocumentSignature
    {
        public CommonCertificateInfo Certificate { get; set; }

        public string CertificateThumbprint { get; set; } = string.Empty;

        /// <summary>
        /// Related signatures are int ids in arrays that start empty, while Certificate stays null
        /// until set.
        /// </summary>
        public int[] CounterSignatures { get; set; } = new int[0];

        public int[] TargetSignature { get; set; } = new int[0];

        public int SignatureId { get; set; } = -1;

        public int DocumentId { get; set; } = -1;

        public int Version { get; set; } = -1;

        public string Comment { get; set; } = string.Empty;

        public DateTime SigingTime { get; set; } = DateTime.MinValue;

        public byte[] SigningImage { get; set; } = new byte[0];

        public string SigningImageMimeType { get; set; } = string.Empty;

        public string Signer { get; set; } = string.Empty;
    }
}
