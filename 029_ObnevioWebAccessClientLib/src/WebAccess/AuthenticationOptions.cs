namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class AuthenticationOptions {
        
        private string sharingKeyField;
        
        private string lastUserField;
        
        private bool reconnectField;
        
        public string SharingKey {
            get {
                return this.sharingKeyField;
            }
            set {
                this.sharingKeyField = value;
            }
        }
        
        public string LastUser {
            get {
                return this.lastUserField;
            }
            set {
                this.lastUserField = value;
            }
        }
        
        public bool Reconnect {
            get {
                return this.reconnectField;
            }
            set {
                this.reconnectField = value;
            }
        }
    }
}
