namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Xml.Serialization;
    using System.Diagnostics;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPPDFImportData {
        
        private string pDFTokenField;
        
        private bool hasMorePDFField;
        
        private byte[] pDFDataField;
        
        private int pDFLengthField;
        
        private string passwordField;
        
        private bool importPDFPagesField;
        
        private bool importPDFEdocField;
        
        private bool importTextField;
        
        private bool convertPDFAnnotsField;
        
        private bool includePDFAnnotsField;
        
        private bool monochromeField;
        
        private int resolutionField;
        
        public string PDFToken {
            get {
                return this.pDFTokenField;
            }
            set {
                this.pDFTokenField = value;
            }
        }
        
        public bool HasMorePDF {
            get {
                return this.hasMorePDFField;
            }
            set {
                this.hasMorePDFField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PDFData {
            get {
                return this.pDFDataField;
            }
            set {
                this.pDFDataField = value;
            }
        }
        
        public int PDFLength {
            get {
                return this.pDFLengthField;
            }
            set {
                this.pDFLengthField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public bool ImportPDFPages {
            get {
                return this.importPDFPagesField;
            }
            set {
                this.importPDFPagesField = value;
            }
        }
        
        public bool ImportPDFEdoc {
            get {
                return this.importPDFEdocField;
            }
            set {
                this.importPDFEdocField = value;
            }
        }
        
        public bool ImportText {
            get {
                return this.importTextField;
            }
            set {
                this.importTextField = value;
            }
        }
        
        public bool ConvertPDFAnnots {
            get {
                return this.convertPDFAnnotsField;
            }
            set {
                this.convertPDFAnnotsField = value;
            }
        }
        
        public bool IncludePDFAnnots {
            get {
                return this.includePDFAnnotsField;
            }
            set {
                this.includePDFAnnotsField = value;
            }
        }
        
        public bool Monochrome {
            get {
                return this.monochromeField;
            }
            set {
                this.monochromeField = value;
            }
        }
        
        public int Resolution {
            get {
                return this.resolutionField;
            }
            set {
                this.resolutionField = value;
            }
        }
    }
}
