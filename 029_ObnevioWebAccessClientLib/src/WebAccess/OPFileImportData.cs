namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPFileImportData {
        
        private string importTokenField;
        
        private string fileTokenField;
        
        private string fileNameField;
        
        private string mimeTypeField;
        
        private int dataLengthField;
        
        private byte[] dataField;
        
        private bool hasMoreDataField;
        
        public string ImportToken {
            get {
                return this.importTokenField;
            }
            set {
                this.importTokenField = value;
            }
        }
        
        public string FileToken {
            get {
                return this.fileTokenField;
            }
            set {
                this.fileTokenField = value;
            }
        }
        
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
        
        public string MimeType {
            get {
                return this.mimeTypeField;
            }
            set {
                this.mimeTypeField = value;
            }
        }
        
        public int DataLength {
            get {
                return this.dataLengthField;
            }
            set {
                this.dataLengthField = value;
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
        
        public bool HasMoreData {
            get {
                return this.hasMoreDataField;
            }
            set {
                this.hasMoreDataField = value;
            }
        }
    }
}
