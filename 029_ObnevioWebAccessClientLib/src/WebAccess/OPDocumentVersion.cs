namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocumentVersion {
        
        private OPDocumentVersionDifferences changeStatField;
        
        private int versionNumberField;
        
        private string creatorField;
        
        private System.DateTime creationDateTimeField;
        
        private string commentField;
        
        private string[] labelField;
        
        private string[] signaturesField;
        
        private string extensionField;
        
        private string creatorSIDField;
        
        public OPDocumentVersionDifferences ChangeStat {
            get {
                return this.changeStatField;
            }
            set {
                this.changeStatField = value;
            }
        }
        
        public int VersionNumber {
            get {
                return this.versionNumberField;
            }
            set {
                this.versionNumberField = value;
            }
        }
        
        public string Creator {
            get {
                return this.creatorField;
            }
            set {
                this.creatorField = value;
            }
        }
        
        public System.DateTime CreationDateTime {
            get {
                return this.creationDateTimeField;
            }
            set {
                this.creationDateTimeField = value;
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
        
        public string[] Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        public string[] Signatures {
            get {
                return this.signaturesField;
            }
            set {
                this.signaturesField = value;
            }
        }
        
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        public string CreatorSID {
            get {
                return this.creatorSIDField;
            }
            set {
                this.creatorSIDField = value;
            }
        }
    }
}
