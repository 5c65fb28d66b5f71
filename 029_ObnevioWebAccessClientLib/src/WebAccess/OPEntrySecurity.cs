namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPEntrySecurity {
        
        private int volumeRightsField;
        
        private int effectiveRightField;
        
        private OPEntrySecurityFlags flagsField;
        
        public int VolumeRights {
            get {
                return this.volumeRightsField;
            }
            set {
                this.volumeRightsField = value;
            }
        }
        
        public int EffectiveRight {
            get {
                return this.effectiveRightField;
            }
            set {
                this.effectiveRightField = value;
            }
        }
        
        public OPEntrySecurityFlags Flags {
            get {
                return this.flagsField;
            }
            set {
                this.flagsField = value;
            }
        }
    }
}
