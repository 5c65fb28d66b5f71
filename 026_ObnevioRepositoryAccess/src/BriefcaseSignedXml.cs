/*
 * Builds and checks an enveloped XML signature over up to three hash values: briefcase data, image
 * and comment. Build writes the hashes into a BriefcaseSignature element through DigestContent and
 * digests that text into a SignedContent reference. It then signs the canonical SignedInfo with
 * the certificate's private key through FrameworkCoreSignatureDescription, and appends a
 * ds:Signature holding SignatureValue and the certificate chain. Verify reverses this: it rereads
 * hashes and signature parts, compares the hashes with this instance's properties, recomputes the
 * digest, and tries each embedded certificate. CheckedLoad only parses and extracts certificates.
 * The hash properties must be set before Build or Verify.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    internal class BriefcaseSignedXml
    {
        /// <summary>
        /// These element names are shared by DigestContent's writer and reader and by the root
        /// checks in CheckedLoad and Verify, so changing one makes existing documents unreadable.
        /// </summary>
        private const string ELEMENT_BRIEFCASE_SIGNATURE    = "BriefcaseSignature";
        private const string ELEMENT_BRIEFCASE_DATA_HASH    = "BriefcaseDataHash";
        private const string ELEMENT_BRIEFCASE_IMAGE_HASH   = "BriefcaseImageHash";
        private const string ELEMENT_BRIEFCASE_COMMENT_HASH = "BriefcaseCommentHash";

        public BriefcaseSignedXml()
        {
        }

        /// <summary>
        /// Build signs this value, and Verify requires the document's BriefcaseDataHash to equal
        /// it. A null or empty value is left out of the XML, and AreArraysEqual treats null and
        /// empty as equal.
        /// </summary>
        public Byte[] BriefcaseHash { get; set; }

        public Byte[] ImageHash { get; set; }

        public Byte[] CommentHash { get; set; }

        /// <summary>
        /// Returns UTF-8 bytes of the BriefcaseSignature document with an XML declaration and the
        /// appended ds:Signature. A private key that is null, or is neither RSA nor DSA, ends in
        /// NotSupportedException.
        /// </summary>
        public Byte[] Build(X509Certificate2 cert)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            DigestContent sourceDigestInfo = new DigestContent();
            sourceDigestInfo.BriefcaseHash = BriefcaseHash;
            sourceDigestInfo.CommentHash = CommentHash;
            sourceDigestInfo.ImageHash = ImageHash;

            String strBcSig = null;

            // The hash element is read back as text so that the same string both becomes the
            // document and gets digested. CRLF is turned into LF because Verify applies the same
            // replacement before recomputing the digest.
            using (StreamReader reader = new StreamReader(sourceDigestInfo.GetStream()))
            {
                strBcSig = reader.ReadToEnd();
                strBcSig = strBcSig.Replace("\r\n", "\n"); // normalize carriage returns in a similar manner to SHA hash.
            }

            XmlDocument sigXml = new XmlDocument();
            sigXml.LoadXml(strBcSig);

            AsymmetricAlgorithm privKey = cert.PrivateKey;
            SignedContent signContent = new SignedContent();

            // The method URI chosen here is what FrameworkCoreSignatureDescription resolves
            // through CryptoConfig, so it decides the digest and formatter used for the signature
            // below.
            if (privKey is RSA)
            {
                signContent.SignatureMethod = SignedXml.XmlDsigRSASHA1Url;
            }
            else if (privKey is DSA)
            {
                signContent.SignatureMethod = SignedXml.XmlDsigDSAUrl;
            }
            else
            {
                throw new NotSupportedException("signing key");
            }

            // The hash element is hashed with the algorithm named by SignedContent.DigestMethod.
            // Verify recreates that algorithm from the same URI through CryptoConfig, so both
            // sides must resolve it to the same hash.
            using (HashHelper hashHelper = new HashHelper())
            {
                hashHelper.Initialize(signContent.DigestMethod);
                // The digest covers only the normalized hash element text, not the signature
                // appended later; this matches the enveloped-signature transform that
                // ConstructSignedInfo puts on the reference.
                Byte[] data = System.Text.Encoding.UTF8.GetBytes(strBcSig);
                signContent.DigestValue = hashHelper.ComputeHash(data);
            }

            // DigestValue is already set at this point. That order matters because SignedContent
            // builds its SignedInfo once, on the first call to GetCanonicalBlock or GetXml, and
            // ignores later property changes.
            SignatureDescription sigDesc = new FrameworkCoreSignatureDescription(signContent);
            Byte[] signature = null;
            using (HashAlgorithm hashAlgo = sigDesc.CreateDigest())
            {
                // The returned hash is discarded because CreateSignature reads the finished hash
                // held inside hashAlgo.
                hashAlgo.ComputeHash(signContent.GetCanonicalBlock());
                signature = sigDesc.CreateFormatter(privKey).CreateSignature(hashAlgo);
            }

            KeyInfo keyInfo = new KeyInfo();
            // WholeChain embeds the signer certificate together with its chain. Verify can then
            // try each certificate and pass all of them as the extra store for the key validity
            // check.
            KeyInfoX509Data certData = new KeyInfoX509Data(cert, X509IncludeOption.WholeChain);
            keyInfo.AddClause(certData);

            // Add the signature to Xml.
            XmlElement sigElement = sigXml.CreateElement("", "Signature", SignedXml.XmlDsigNamespaceUrl);
            XmlElement root = sigXml.DocumentElement;

            // Children are added in the order SignedInfo, SignatureValue, KeyInfo. Verify looks
            // each one up by name, so it does not depend on this order.
            sigElement.AppendChild(sigXml.ImportNode(signContent.GetXml(), true)); // Add signed info.

            XmlElement sigValue = sigXml.CreateElement("", "SignatureValue", SignedXml.XmlDsigNamespaceUrl);
            sigValue.InnerText = Convert.ToBase64String(signature);
            sigElement.AppendChild(sigValue);

            sigElement.AppendChild(sigXml.ImportNode(keyInfo.GetXml(), true)); // Add key info.

            // The signature becomes a child of the BriefcaseSignature root, which is where
            // CheckedLoad and Verify search for ds:Signature.
            root.AppendChild(sigElement);

            MemoryStream destStream = new MemoryStream(256);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CheckCharacters = true;
            settings.CloseOutput = false;
            // The encoding has no byte order mark and indentation is off, so the output is a
            // single compact line apart from the declaration.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = false;
            settings.OmitXmlDeclaration = false;

            using (XmlWriter writer = XmlWriter.Create(destStream, settings))
            {
                sigXml.WriteContentTo(writer);
            }

            destStream.Seek(0, SeekOrigin.Begin);

            return destStream.ToArray();
        }

        /// <summary>
        /// Parses sigXml with whitespace preserved and returns null only when the root is not
        /// BriefcaseSignature. Nothing is verified. An XmlException is caught and the document
        /// object is returned as it stands. certificates stays null when ds:Signature or KeyInfo is
        /// absent, or when KeyInfo does not load successfully.
        /// </summary>
        public XmlDocument CheckedLoad(String sigXml, out X509Certificate2Collection certificates)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            XmlDocument bcSig = new XmlDocument();
            bcSig.PreserveWhitespace = true;
            certificates = null;

            try
            {
                bcSig.LoadXml(sigXml);

                XmlNamespaceManager mgr = new XmlNamespaceManager(bcSig.NameTable);
                mgr.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

                if (bcSig.DocumentElement.LocalName != ELEMENT_BRIEFCASE_SIGNATURE)
                    return null;

                XmlNode sigElement = bcSig.DocumentElement.SelectSingleNode("ds:Signature", mgr);

                if (sigElement == null)
                    return bcSig;

                XmlElement infoElement = sigElement.SelectSingleNode("ds:KeyInfo", mgr) as XmlElement;

                // When KeyInfo has clauses but none of them is X509Data, certificates ends up as
                // an empty collection instead of null.
                if (infoElement != null)
                {
                    X509KeyInfo info = new X509KeyInfo();

                    if (info.Load(infoElement) == VerificationStatus.Success)
                        certificates = info.Certificates;
                }
            }
            catch (XmlException)
            {
                return bcSig;
            }

            return bcSig;
        }

        /// <summary>
        /// Gathers the certificates from every X509Data clause of a KeyInfo element into one
        /// collection and skips other clause kinds. Each Load call adds to the same collection.
        /// </summary>
        private class X509KeyInfo
        {
            private X509Certificate2Collection x509Collection = new X509Certificate2Collection();

            public X509Certificate2Collection Certificates
            {
                get { return x509Collection; }
            }

            public VerificationStatus Load(XmlElement elKeyInfo)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                if (elKeyInfo == null)
                    return VerificationStatus.Malformed;

                KeyInfo keyInfo = new KeyInfo();
                keyInfo.LoadXml(elKeyInfo);

                // An empty KeyInfo is Malformed. One with clauses but no certificates still
                // returns Success with an empty collection, and Verify then falls through to
                // Invalid.
                if (keyInfo.Count == 0)
                    return VerificationStatus.Malformed;

                foreach (KeyInfoClause clause in keyInfo)
                {
                    KeyInfoX509Data x509Data = clause as KeyInfoX509Data;

                    if (x509Data != null && x509Data.Certificates != null)
                    {
                        foreach (X509Certificate2 cert in x509Data.Certificates)
                        {
                            x509Collection.Add(cert);
                        }
                    }
                }

                return VerificationStatus.Success;
            }
        }

        /// <summary>
        /// Carries the SignatureMethod, DigestMethod and DigestValue of a SignedInfo with one
        /// reference. For signing, ConstructSignedInfo builds it from these properties; for
        /// verifying, Load parses an existing SignedInfo and copies its values into them.
        /// </summary>
        private class SignedContent
        {
            /// <summary>
            /// When nothing sets DigestMethod, the XML-DSig SHA-1 URI is used, as happens in Build.
            /// </summary>
            private String digestMethod = SignedXml.XmlDsigSHA1Url;

            /// <summary>
            /// Holds the SignedInfo once it has been built or loaded. After that, GetStream,
            /// GetCanonicalBlock and GetXml all work from this object, not from the properties.
            /// </summary>
            private SignedInfo signedInfo;

            // http://www.w3.org/2000/09/xmldsig#dsa-sha1 (required)
            // http://www.w3.org/2000/09/xmldsig#rsa-sha1 (recommended)
            public String SignatureMethod { get; set; }

            // http://www.w3.org/2000/09/xmldsig#sha1 (required)
            public String DigestMethod
            {
                get
                {
                    return digestMethod;
                }
                set
                {
                    digestMethod = value;
                }
            }

            public Byte[] DigestValue { get; set; }

            /// <summary>
            /// Accepts only a SignedInfo with exactly one reference whose transform chain is the
            /// single enveloped-signature transform; any other shape is Malformed. SignatureMethod
            /// is copied before the shape checks, so it is set even when Load fails.
            /// </summary>
            public VerificationStatus Load(XmlElement elSignedInfo)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                if (elSignedInfo == null)
                    return VerificationStatus.Malformed;

                signedInfo = new SignedInfo();
                signedInfo.LoadXml(elSignedInfo);

                SignatureMethod = signedInfo.SignatureMethod;

                if (signedInfo.References.Count != 1)
                    return VerificationStatus.Malformed;

                Reference reference = (Reference)signedInfo.References[0];

                if (reference.TransformChain.Count != 1)
                    return VerificationStatus.Malformed;
                
                if (!(reference.TransformChain[0] is XmlDsigEnvelopedSignatureTransform))
                    return VerificationStatus.Malformed;

                DigestValue = reference.DigestValue;
                DigestMethod = reference.DigestMethod;

                return VerificationStatus.Success;
            }

            /// <summary>
            /// Runs the serialized SignedInfo through Canonical XML without comments so that signer
            /// and verifier hash the same bytes regardless of formatting.
            /// </summary>
            public Stream GetCanonicalBlock()
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                XmlDsigC14NTransform transform = new XmlDsigC14NTransform();
                transform.LoadInput(GetStream());

                return (Stream)transform.GetOutput(typeof(Stream));
            }

            public Stream GetStream()
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                ConstructSignedInfo();

                return new MemoryStream(Encoding.UTF8.GetBytes(signedInfo.GetXml().OuterXml));
            }

            public XmlElement GetXml()
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                ConstructSignedInfo();

                return signedInfo.GetXml();
            }

            // helper to keep state consistent;
            private void ConstructSignedInfo()
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                // Only the first call builds. A SignedInfo already set by Load or by an earlier
                // call is kept, so the properties must be final before the first GetStream,
                // GetCanonicalBlock or GetXml.
                if (signedInfo == null)
                {
                    signedInfo = new SignedInfo();
                    signedInfo.SignatureMethod = SignatureMethod;

                    Reference myref = new Reference();
                    myref.DigestMethod = DigestMethod;
                    myref.DigestValue = DigestValue;

                    XmlDsigEnvelopedSignatureTransform sigTransform = new XmlDsigEnvelopedSignatureTransform();

                    myref.AddTransform(sigTransform);
                    signedInfo.AddReference(myref);
                }
            }
        }

        /// <summary>
        /// Converts the three hashes to and from a flat BriefcaseSignature element whose children
        /// hold Base64 text.
        /// </summary>
        private class DigestContent
        {
            public Byte[] BriefcaseHash { get; set; }

            public Byte[] ImageHash { get; set; }

            public Byte[] CommentHash { get; set; }

            /// <summary>
            /// Each child element is optional, and a missing one leaves its property null. Bad
            /// Base64 throws FormatException to the caller. The manager defines no prefixes, so
            /// names match only elements in no namespace.
            /// </summary>
            public VerificationStatus Load(XmlElement bcSig)
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                if (bcSig == null)
                    return VerificationStatus.Malformed;

                XmlNamespaceManager nsMgr = new XmlNamespaceManager(bcSig.OwnerDocument.NameTable);

                XmlElement elHash = bcSig.SelectSingleNode(ELEMENT_BRIEFCASE_DATA_HASH, nsMgr) as XmlElement;

                if (elHash != null)
                {
                    BriefcaseHash = Convert.FromBase64String(elHash.InnerText);
                }

                XmlElement elImageHash = bcSig.SelectSingleNode(ELEMENT_BRIEFCASE_IMAGE_HASH, nsMgr) as XmlElement;

                if (elImageHash != null)
                {
                    ImageHash = Convert.FromBase64String(elImageHash.InnerText);
                }

                XmlElement elCommentHash = bcSig.SelectSingleNode(ELEMENT_BRIEFCASE_COMMENT_HASH, nsMgr) as XmlElement;

                if (elCommentHash != null)
                {
                    CommentHash = Convert.FromBase64String(elCommentHash.InnerText);
                }

                return VerificationStatus.Success;
            }

            /// <summary>
            /// Writes the hashes in the fixed order data, image, comment and leaves out null or
            /// empty ones, so null and empty produce identical text. The signed digest covers this
            /// exact text, so changing the order or format breaks existing signatures. The stream
            /// is rewound before it is returned.
            /// </summary>
            public Stream GetStream()
            {
                MethodTracer.GetMethodTracer().TraceMethod();

                MemoryStream destStream = new MemoryStream(256);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.CheckCharacters = true;
                settings.CloseOutput = false;
                settings.Indent = false;
                settings.OmitXmlDeclaration = true;

                using (XmlWriter writer = XmlWriter.Create(destStream, settings))
                {
                    writer.WriteStartElement(ELEMENT_BRIEFCASE_SIGNATURE);

                    if ((BriefcaseHash != null) && (BriefcaseHash.Length > 0))
                    {
                        writer.WriteElementString(ELEMENT_BRIEFCASE_DATA_HASH, Convert.ToBase64String(BriefcaseHash));
                    }

                    if ((ImageHash != null) && (ImageHash.Length > 0))
                    {
                        writer.WriteElementString(ELEMENT_BRIEFCASE_IMAGE_HASH, Convert.ToBase64String(ImageHash));
                    }

                    if ((CommentHash != null) && (CommentHash.Length > 0))
                    {
                        writer.WriteElementString(ELEMENT_BRIEFCASE_COMMENT_HASH, Convert.ToBase64String(CommentHash));
                    }

                    writer.WriteEndElement();
                }

                destStream.Seek(0, SeekOrigin.Begin);
                return destStream;
            }
        }

        /// <summary>
        /// Returns Malformed for structural faults. It returns Invalid when the stored hashes
        /// differ from this instance's, when the recomputed digest differs, or when no certificate
        /// tried verifies the signature. It returns Untrusted when a certificate verifies the
        /// signature but fails the key validity check. Checks run in this order: structure, hash
        /// comparison, digest, then public-key verification.
        /// </summary>
        public VerificationStatus Verify(XmlDocument bcSig, DateTime timeStamp, SignatureVerificationFlags flags)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            XmlNamespaceManager mgr = new XmlNamespaceManager(bcSig.NameTable);
            mgr.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);

            if (bcSig.DocumentElement.LocalName != ELEMENT_BRIEFCASE_SIGNATURE)
                return VerificationStatus.Malformed;

            VerificationStatus status = VerificationStatus.Success;
            DigestContent digestInfo = new DigestContent();

            // A non-null root is passed here, so Load can only fail through a FormatException, not
            // through a returned status.
            if ((status = digestInfo.Load(bcSig.DocumentElement)) != VerificationStatus.Success)
                return status;

            XmlNode sigElement = bcSig.DocumentElement.SelectSingleNode("ds:Signature", mgr);

            if (sigElement == null)
                return VerificationStatus.Malformed;

            XmlElement elSignedInfo = sigElement.SelectSingleNode("ds:SignedInfo", mgr) as XmlElement;
            XmlElement elKeyInfo = sigElement.SelectSingleNode("ds:KeyInfo", mgr) as XmlElement;
            XmlElement elSigValue = sigElement.SelectSingleNode("ds:SignatureValue", mgr) as XmlElement;

            if ((elSignedInfo == null) || (elSigValue == null) || (elKeyInfo == null))
                return VerificationStatus.Malformed;

            X509KeyInfo keyInfo = new X509KeyInfo();

            if ((status = keyInfo.Load(elKeyInfo)) != VerificationStatus.Success)
                return status;

            SignedContent signedInfo = new SignedContent();

            if ((status = signedInfo.Load(elSignedInfo)) != VerificationStatus.Success)
                return status;

            // Bad Base64 in SignatureValue throws FormatException instead of returning a status.
            byte[] sigValue = Convert.FromBase64String(elSigValue.InnerText);

            // For example, a briefcase without a comment has no BriefcaseCommentHash element, so
            // digestInfo.CommentHash is null. If this instance's CommentHash is an empty array,
            // the two still compare equal.
            if (!AreArraysEqual(BriefcaseHash, digestInfo.BriefcaseHash))
                return VerificationStatus.Invalid;

            if (!AreArraysEqual(ImageHash, digestInfo.ImageHash))
                return VerificationStatus.Invalid;

            if (!AreArraysEqual(CommentHash, digestInfo.CommentHash))
                return VerificationStatus.Invalid;

            // The digest is recomputed by reserializing the parsed hashes through
            // DigestContent.GetStream with the same CRLF replacement as Build, not by hashing the
            // stored element. Formatting differences in the document therefore do not affect the
            // result.
            using (HashAlgorithm hashAlgo = CryptoConfig.CreateFromName(signedInfo.DigestMethod) as HashAlgorithm)
            {
                using (StreamReader reader = new StreamReader(digestInfo.GetStream()))
                {
                    String strBcSig = reader.ReadToEnd();
                    strBcSig = strBcSig.Replace("\r\n", "\n"); // normalize carriage returns in a similar manner to SHA hash.
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(strBcSig);
                    if (!AreArraysEqual(hashAlgo.ComputeHash(data), signedInfo.DigestValue))
                        return VerificationStatus.Invalid;
                }
            }

            // The description is chosen from the SignatureMethod read from the document, and the
            // canonical block is the loaded SignedInfo.
            SignatureDescription sigDesc = new FrameworkCoreSignatureDescription(signedInfo);

            Stream stream = signedInfo.GetCanonicalBlock();

            using (HashAlgorithm hashAlgo = sigDesc.CreateDigest())
            {
                // The SignedInfo hash is computed once and reused for every certificate tried.
                hashAlgo.ComputeHash(stream);

                foreach (X509Certificate2 cert in keyInfo.Certificates)
                {
                    // Might throw an exception here if the signing certificate was
                    // not generated by a registered Provider
                    if (cert.PublicKey == null)
                        continue;

                    AsymmetricAlgorithm key = cert.PublicKey.Key;

                    // A certificate whose key comes back null ends the loop, so later certificates
                    // are not tried and the result is Invalid.
                    if (key == null)
                        break;

                    // This is the point where we verify the signature.
                    if (sigDesc.CreateDeformatter(key).VerifySignature(hashAlgo, sigValue))
                    {
                        // The first certificate that verifies the signature decides the result.
                        // Its validity is checked with the embedded certificates as the extra
                        // store, no revocation checking, and timeStamp converted to local time.
                        SignatureVerificationOptions options = new SignatureVerificationOptions();
                        options.VerificationFlags = flags;
                        options.ExtraStore.AddRange(keyInfo.Certificates);
                        options.RevocationCheckMode = X509RevocationCheckMode.None;
                        options.VerificationTime = timeStamp.ToLocalTime();

                        // With IgnoreKeyValidity set, a verified signature is enough and the
                        // certificate's validity is never checked.
                        if (options.HasFlag(SignatureVerificationFlags.IgnoreKeyValidity))
                        {
                            return VerificationStatus.Success;
                        }
                        else
                        {
                            if (LfX509Certificate.VerifyKeyValidity(cert, options))
                            {
                                return VerificationStatus.Success;
                            }
                            else
                            {
                                return VerificationStatus.Untrusted;
                            }
                        }
                    }
                }
            }

            return VerificationStatus.Invalid; //failed to verify with any cert
        }

        /// <summary>
        /// Compares by length and then byte by byte, stopping at the first difference. A null and a
        /// zero-length array count as equal in either order. Examples: (null, empty) is true;
        /// (null, {1}) is false; ({1,2}, {1,3}) is false at index 1.
        /// </summary>
        private static Boolean AreArraysEqual(Byte[] byte1, Byte[] byte2)
        {
            // Empty byte arrays will sometime be converted to null, and this throws off the comparison

            // account for nulls and empty arrays
            if ((byte1 == null && byte2 == null) || (byte1 == null && byte2.Length == 0) || (byte2 == null && byte1.Length == 0))
                return true;

            if (byte1 == null || byte2 == null)
                return false;

            if (byte1.Length != byte2.Length)
                return false;

            for (int i = 0; i < byte1.Length; i++)
            {
                if (byte1[i] != byte2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the SignatureDescription that CryptoConfig gives for the signature method URI when
        /// one exists. Otherwise it picks the digest from the URI text and an RSA PKCS#1 or DSA
        /// formatter or deformatter based on the key's type.
        /// </summary>
        private class FrameworkCoreSignatureDescription : SignatureDescription
        {
            private SignatureDescription description;
            private SignedContent signedInfo;

            public FrameworkCoreSignatureDescription(SignedContent signedInfo)
            {
                this.signedInfo = signedInfo;
                this.description = CryptoConfig.CreateFromName(signedInfo.SignatureMethod) as SignatureDescription;
            }

            public override HashAlgorithm CreateDigest()
            {
                if (description == null)
                    return SelectAlgo();
                else
                    return description.CreateDigest();
            }

            public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm signingKey)
            {
                if (description == null)
                {
                    if (signingKey is RSACng || signingKey is RSACryptoServiceProvider)
                        return new RSAPKCS1SignatureFormatter(signingKey);
                    else
                        return new DSASignatureFormatter(signingKey);
                }
                else
                    return description.CreateFormatter(signingKey);
            }

            public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm publicKey)
            {
                if (description == null)
                {
                    if (publicKey is RSA || publicKey is RSACng || publicKey is RSACryptoServiceProvider)
                        return new RSAPKCS1SignatureDeformatter(publicKey);
                    else
                        return new DSASignatureDeformatter(publicKey);
                }
                else
                    return description.CreateDeformatter(publicKey);
            }

            /// <summary>
            /// Matches substrings of the method URI in the order sha1, sha256, sha384 and falls
            /// back to SHA-512 for anything else. For example, a URI ending in rsa-sha256 gets
            /// SHA-256.
            /// </summary>
            private HashAlgorithm SelectAlgo()
            {
                if (signedInfo.SignatureMethod.Contains("sha1"))
                    return new SHA1CryptoServiceProvider();
                else if (signedInfo.SignatureMethod.Contains("sha256"))
                    return new SHA256CryptoServiceProvider();
                else if (signedInfo.SignatureMethod.Contains("sha384"))
                    return new SHA384CryptoServiceProvider();
                else
                    return new SHA512CryptoServiceProvider();
            }
        }
    }
}
