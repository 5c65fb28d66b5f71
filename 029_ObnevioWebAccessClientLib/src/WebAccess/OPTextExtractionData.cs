namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPTextExtractionData {
        
        private string textTokenField;
        
        private byte[] textDataField;
        
        private int textLengthField;
        
        private bool hasTextField;
        
        private bool hasMoreTextField;
        
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] TextData {
            get {
                return this.textDataField;
            }
            set {
                this.textDataField = value;
            }
        }
        
        public int TextLength {
            get {
                return this.textLengthField;
            }
            set {
                this.textLengthField = value;
            }
        }
        
        public bool HasText {
            get {
                return this.hasTextField;
            }
            set {
                this.hasTextField = value;
            }
        }
        
        public bool HasMoreText {
            get {
                return this.hasMoreTextField;
            }
            set {
                this.hasMoreTextField = value;
            }
        }
    }
}
