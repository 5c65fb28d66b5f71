namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocSigArguments {
        
        private bool noValidCounterSignaturesField;
        
        private bool signExistingSignaturesField;
        
        private bool removeExisingSignaturesField;
        
        private string certificateThumbprintField;
        
        private int documentIdField;
        
        private int versionField;
        
        private string commentField;
        
        private byte[] signingImageField;
        
        private string signingImageMimeTypeField;
        
        private byte[] publicCertDataField;
        
        private byte[] manifestDataField;
        
        private byte[] sigDataField;
        
        public bool NoValidCounterSignatures {
            get {
                return this.noValidCounterSignaturesField;
            }
            set {
                this.noValidCounterSignaturesField = value;
            }
        }
        
        public bool SignExistingSignatures {
            get {
                return this.signExistingSignaturesField;
            }
            set {
                this.signExistingSignaturesField = value;
            }
        }
        
        public bool RemoveExisingSignatures {
            get {
                return this.removeExisingSignaturesField;
            }
            set {
                this.removeExisingSignaturesField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PublicCertData {
            get {
                return this.publicCertDataField;
            }
            set {
                this.publicCertDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ManifestData {
            get {
                return this.manifestDataField;
            }
            set {
                this.manifestDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SigData {
            get {
                return this.sigDataField;
            }
            set {
                this.sigDataField = value;
            }
        }
    }
}
