namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPDocImportData {
        
        private string docTokenField;
        
        private int dataLengthField;
        
        private byte[] dataField;
        
        private bool hasMoreDataField;
        
        private int fileTypeField;
        
        public string DocToken {
            get {
                return this.docTokenField;
            }
            set {
                this.docTokenField = value;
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
        
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
            }
        }
    }
}
