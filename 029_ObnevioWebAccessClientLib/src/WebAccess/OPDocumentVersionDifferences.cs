namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocumentVersionDifferences {
        
        private int prevVersionNumberField;
        
        private int curVersionNumberField;
        
        private OPVersionChanges changesField;
        
        public int PrevVersionNumber {
            get {
                return this.prevVersionNumberField;
            }
            set {
                this.prevVersionNumberField = value;
            }
        }
        
        public int CurVersionNumber {
            get {
                return this.curVersionNumberField;
            }
            set {
                this.curVersionNumberField = value;
            }
        }
        
        public OPVersionChanges Changes {
            get {
                return this.changesField;
            }
            set {
                this.changesField = value;
            }
        }
    }
}
