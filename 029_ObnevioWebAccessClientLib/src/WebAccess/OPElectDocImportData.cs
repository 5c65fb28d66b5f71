namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPElectDocImportData {
        
        private string extensionField;
        
        private bool autoGenerateTextField;
        
        private string electFileTokenField;
        
        private string textTokenField;
        
        private byte[] textDataField;
        
        private int textLengthField;
        
        private int electDadaLengthField;
        
        private byte[] dataField;
        
        private bool hasTextField;
        
        private bool hasMoreTextField;
        
        private bool hasMoreElectField;
        
        public string Extension {
            get {
                return this.extensionField;
            }
            set {
                this.extensionField = value;
            }
        }
        
        public bool AutoGenerateText {
            get {
                return this.autoGenerateTextField;
            }
            set {
                this.autoGenerateTextField = value;
            }
        }
        
        public string ElectFileToken {
            get {
                return this.electFileTokenField;
            }
            set {
                this.electFileTokenField = value;
            }
        }
        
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
        
        public int ElectDadaLength {
            get {
                return this.electDadaLengthField;
            }
            set {
                this.electDadaLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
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
        
        public bool HasMoreElect {
            get {
                return this.hasMoreElectField;
            }
            set {
                this.hasMoreElectField = value;
            }
        }
    }
}
