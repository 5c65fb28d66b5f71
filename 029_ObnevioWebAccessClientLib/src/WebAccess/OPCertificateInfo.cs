namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPCertificateInfo {
        
        private string subjectField;
        
        private string issuedByField;
        
        private System.DateTime issuedOnField;
        
        private System.DateTime expirationOnField;
        
        private string algorithmField;
        
        private int keySizeField;
        
        private string thumbprintField;
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string IssuedBy {
            get {
                return this.issuedByField;
            }
            set {
                this.issuedByField = value;
            }
        }
        
        public System.DateTime IssuedOn {
            get {
                return this.issuedOnField;
            }
            set {
                this.issuedOnField = value;
            }
        }
        
        public System.DateTime ExpirationOn {
            get {
                return this.expirationOnField;
            }
            set {
                this.expirationOnField = value;
            }
        }
        
        public string Algorithm {
            get {
                return this.algorithmField;
            }
            set {
                this.algorithmField = value;
            }
        }
        
        public int KeySize {
            get {
                return this.keySizeField;
            }
            set {
                this.keySizeField = value;
            }
        }
        
        public string Thumbprint {
            get {
                return this.thumbprintField;
            }
            set {
                this.thumbprintField = value;
            }
        }
    }
}
