namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPOCRedDocImportData {
        
        private string textTokenField;
        
        private string locationTokenField;
        
        private bool hasMoreTextField;
        
        private bool hasMoreLocationField;
        
        private byte[] textDataField;
        
        private byte[] locationDataField;
        
        private int textLengthField;
        
        private int locationLengthField;
        
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
            }
        }
        
        public string LocationToken {
            get {
                return this.locationTokenField;
            }
            set {
                this.locationTokenField = value;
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
        
        public bool HasMoreLocation {
            get {
                return this.hasMoreLocationField;
            }
            set {
                this.hasMoreLocationField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] LocationData {
            get {
                return this.locationDataField;
            }
            set {
                this.locationDataField = value;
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
        
        public int LocationLength {
            get {
                return this.locationLengthField;
            }
            set {
                this.locationLengthField = value;
            }
        }
    }
}
