namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocImagesExportRange {
        
        private int currentPageIdField;
        
        private int nextPageIdField;
        
        private int pageLeftField;
        
        private string tokenField;
        
        private long startField;
        
        private long endField;
        
        public int CurrentPageId {
            get {
                return this.currentPageIdField;
            }
            set {
                this.currentPageIdField = value;
            }
        }
        
        public int NextPageId {
            get {
                return this.nextPageIdField;
            }
            set {
                this.nextPageIdField = value;
            }
        }
        
        public int PageLeft {
            get {
                return this.pageLeftField;
            }
            set {
                this.pageLeftField = value;
            }
        }
        
        public string Token {
            get {
                return this.tokenField;
            }
            set {
                this.tokenField = value;
            }
        }
        
        public long Start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
            }
        }
        
        public long End {
            get {
                return this.endField;
            }
            set {
                this.endField = value;
            }
        }
    }
}
