namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocumentSignature {
        
        private OPCertificateInfo certificateField;
        
        private string certificateThumbprintField;
        
        private int signatureIdField;
        
        private int documentIdField;
        
        private int versionField;
        
        private string commentField;
        
        private System.DateTime sigingTimeField;
        
        private byte[] signingImageField;
        
        private string signingImageMimeTypeField;
        
        private int[] counterSignaturesField;
        
        private int[] targetSignatureField;
        
        private string signerField;
        
        public OPCertificateInfo Certificate {
            get {
                return this.certificateField;
            }
            set {
                this.certificateField = value;
            }
        }
        
        public string CertificateThumbprint {
            get {
                return this.certificateThumbprintField;
            }
            set {
                this.certificateThumbprintField = value;
            }
        }
        
        public int SignatureId {
            get {
                return this.signatureIdField;
            }
            set {
                this.signatureIdField = value;
            }
        }
        
        public int DocumentId {
            get {
                return this.documentIdField;
            }
            set {
                this.documentIdField = value;
            }
        }
        
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
            }
        }
        
        public System.DateTime SigingTime {
            get {
                return this.sigingTimeField;
            }
            set {
                this.sigingTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SigningImage {
            get {
                return this.signingImageField;
            }
            set {
                this.signingImageField = value;
            }
        }
        
        public string SigningImageMimeType {
            get {
                return this.signingImageMimeTypeField;
            }
            set {
                this.signingImageMimeTypeField = value;
            }
        }
        
        public int[] CounterSignatures {
            get {
                return this.counterSignaturesField;
            }
            set {
                this.counterSignaturesField = value;
            }
        }
        
        public int[] TargetSignature {
            get {
                return this.targetSignatureField;
            }
            set {
                this.targetSignatureField = value;
            }
        }
        
        public string Signer {
            get {
                return this.signerField;
            }
            set {
                this.signerField = value;
            }
        }
    }
}
