/*
 * Wraps an X509Certificate2 with an optional associated security identifier and moves it to and
 * from a namespaced certificate XML element. ToXml writes the serial, names, thumbprint, validity,
 * raw data and the key info gathered by GetCertInfo, while FromXml reads back only the sid and
 * certificatedata elements. GetCertInfo falls back to GetCngKey when the public key can't be read
 * directly. VerifyKeyValidity builds an X509 chain under a policy taken from verification options.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
    public class LfX509Certificate
    {
        /// <summary>
        /// FromXml and ToXml both match elements by this namespace, so changing it stops previously
        /// written XML from being read.
        /// </summary>
        private const string LfNamespace = "http://obnevio.com/namespaces/cr/";

        /// <summary>
        /// Fills Certificate and LFAssociatedSid from the reader's current position; either stays
        /// null if its element is absent.
        /// </summary>
        internal LfX509Certificate(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            FromXml(reader);
        }

        /// <summary>
        /// Rejects a null certificate, which ToXml and GetCertInfo dereference; the sid starts out
        /// null.
        /// </summary>
        internal LfX509Certificate(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException("certificate");

            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; set; }

        public LFSecurityIdentifier LFAssociatedSid { get; set; }

        /// <summary>
        /// Converts to and from LFAssociatedSid on every access and keeps no value of its own.
        /// </summary>
        public SecurityIdentifier AssociatedSid
        {
            get { return LFAssociatedSid.ToSid(); }
            set { LFAssociatedSid = LFSecurityIdentifier.ToLFSid(value); }
        }

        /// <summary>
        /// Returns whether X509Chain.Build succeeds under a policy built from param: the extra
        /// store is added, time validity is ignored unless CheckSignatureDateForExpiration is set,
        /// and revocation is checked offline unless the mode is None.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static bool VerifyKeyValidity(X509Certificate2 cert, SignatureVerificationOptions param)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var policy = new X509ChainPolicy();

            policy.ExtraStore.AddRange(param.ExtraStore);

            // Without the flag, expired or not-yet-valid certificates still pass; with it, the
            // chain is judged at the given time converted to local time.
            if (!param.HasFlag(SignatureVerificationFlags.CheckSignatureDateForExpiration))
                policy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
            else
                policy.VerificationTime = param.VerificationTime.ToLocalTime();

            switch (param.RevocationCheckMode)
            {
                case X509RevocationCheckMode.None:
                    policy.RevocationMode = X509RevocationMode.NoCheck;
                    break;
                case X509RevocationCheckMode.EndCertificateOnly:
                    policy.RevocationMode = X509RevocationMode.Offline;
                    policy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;
                    break;
                case X509RevocationCheckMode.ExcludeRoot:
                    policy.RevocationMode = X509RevocationMode.Offline;
                    policy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                    break;
                // Any mode not listed above falls back to checking the whole chain offline.
                default:
                    policy.RevocationMode = X509RevocationMode.Offline;
                    policy.RevocationFlag = X509RevocationFlag.EntireChain;
                    break;
            }

            var chain = new X509Chain { ChainPolicy = policy };
            bool ret = chain.Build(cert);

            return ret;
        }

        /// <summary>
        /// Runs the same check with a freshly constructed SignatureVerificationOptions.
        /// </summary>
        internal static bool VerifyKeyValidity(X509Certificate2 cert)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return VerifyKeyValidity(cert, new SignatureVerificationOptions());
        }

        internal void FromXml(XmlReader reader)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Stops at EOF or at the closing certificate element in this namespace. Elements from
            // other namespaces or with other names are skipped, so serial, thumbprint and the rest
            // written by ToXml are not read back.
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == LfNamespace && reader.LocalName == "certificate")
                    break;

                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == LfNamespace)
                {
                    // sid text becomes a new LFSecurityIdentifier; certificatedata text is
                    // Base64-decoded into a new X509Certificate2, so malformed Base64 throws
                    // FormatException.
                    if (reader.LocalName == "sid")
                        LFAssociatedSid = new LFSecurityIdentifier(reader.ReadString());
                    else if (reader.LocalName == "certificatedata")
                        Certificate = new X509Certificate2(Convert.FromBase64String(reader.ReadString()));
                }
                reader.Read();
            }
        }

        internal void ToXml(XmlWriter writer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int keySize;
            string algorithm;

            // Runs before anything is written, so if GetCertInfo throws, the writer receives no
            // partial element. Certificate must be set; a certificate read from XML without
            // certificatedata leaves it null.
            GetCertInfo(out algorithm, out keySize);

            writer.WriteStartElement("LF", "certificate", LfNamespace);
            writer.WriteElementString("LF", "serial", LfNamespace, Certificate.GetSerialNumberString() ?? "");
            writer.WriteElementString("LF", "signaturealgorithm", LfNamespace, algorithm);
            writer.WriteElementString("LF", "issuer", LfNamespace, Certificate.GetNameInfo(X509NameType.SimpleName, true) ?? "");
            writer.WriteElementString("LF", "subject", LfNamespace, Certificate.GetNameInfo(X509NameType.SimpleName, false) ?? "");
            // The sid element is omitted when no sid is associated, and FromXml then leaves it
            // null.
            if (LFAssociatedSid != null)
                writer.WriteElementString("LF", "sid", LfNamespace, LFAssociatedSid.ToString());
            writer.WriteElementString("LF", "thumbprint", LfNamespace, Certificate.Thumbprint ?? "");
            // Both validity dates are converted to UTC and written in the invariant RFC 1123
            // pattern.
            writer.WriteElementString("LF", "validfrom", LfNamespace, Certificate.NotBefore.ToUniversalTime().ToString("r", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("LF", "validto", LfNamespace, Certificate.NotAfter.ToUniversalTime().ToString("r", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("LF", "certificatedata", LfNamespace, Convert.ToBase64String(Certificate.RawData ?? new byte[0]));
            writer.WriteElementString("LF", "keysize", LfNamespace, XmlConvert.ToString(keySize));
            writer.WriteEndElement();
        }

        internal void GetCertInfo(out string algorithm, out int keySize)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            try
            {
                // Reading PublicKey.Key can throw NotSupportedException for some key types, which
                // the catch below handles.
                keySize = Certificate.PublicKey.Key.KeySize;
                var algorithmName = Certificate.SignatureAlgorithm.FriendlyName.ToLower();
                // Tests substrings of the lowercased friendly name in this order. For example,
                // "sha256ECDSA" becomes "sha256ecdsa": it fails the rsa test, then matches ecdsa
                // before reaching the dsa test, which it would also pass. A name matching none of
                // them gives an empty string.
                if (algorithmName.Contains("rsa"))
                    algorithm = "RSA";
                else if (algorithmName.Contains("ecdsa"))
                    algorithm = "ECDSA";
                else if (algorithmName.Contains("dsa"))
                    algorithm = "DSA";
                else
                    algorithm = "";
            }
            catch (NotSupportedException)
            {//see http://support.microsoft.com/kb/2566391
                try
                {
                    // Tries to import the encoded public key as a CNG key. On success it reports
                    // ECDSA with that key's size. If the result is null or this attempt throws,
                    // the original NotSupportedException is rethrown.
                    var pk = GetCngKey(Certificate.PublicKey.EncodedKeyValue.RawData);
                    if (pk != null)
                    {
                        keySize = pk.KeySize;
                        algorithm = "ECDSA";
                        return;
                    }
                }
                catch
                {
                }
                throw;
            }
        }

        /// <summary>
        /// Prefixes rawData, minus its first byte, with each of three fixed eight-byte headers in
        /// turn. It returns the first blob that CngKey.Import accepts as EccPublicBlob, or null if
        /// all three fail with CryptographicException; other exception types propagate.
        /// </summary>
        internal static CngKey GetCngKey(byte[] rawData)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            var magics = new byte[]
            {
                (byte) 'E', (byte) 'C', (byte) 'S', (byte) '1', // magic
                32, 0, 0, 0
            };
            byte[] blob = null;
            try
            {
                blob = System.Linq.Enumerable.Concat(magics, System.Linq.Enumerable.Skip(rawData, 1)).ToArray();
                return CngKey.Import(blob, CngKeyBlobFormat.EccPublicBlob);
            }
            catch (CryptographicException)
            {
            }
            try
            {
                magics = new byte[]
                {
                    (byte) 'E', (byte) 'C', (byte) 'S', (byte) '3', // magic
                    48, 0, 0, 0
                };
                blob = System.Linq.Enumerable.Concat(magics, System.Linq.Enumerable.Skip(rawData, 1)).ToArray();
                return CngKey.Import(blob, CngKeyBlobFormat.EccPublicBlob);
            }
            catch (CryptographicException)
            {
            }
            try
            {
                magics = new byte[]
                {
                    (byte) 'E', (byte) 'C', (byte) 'S', (byte) '5', // magic
                    (byte) 'B', 0, 0, 0
                };
                blob = System.Linq.Enumerable.Concat(magics, System.Linq.Enumerable.Skip(rawData, 1)).ToArray();
                return CngKey.Import(blob, CngKeyBlobFormat.EccPublicBlob);
            }
            catch (CryptographicException)
            {
            }
            return null;
        }
    }
}
