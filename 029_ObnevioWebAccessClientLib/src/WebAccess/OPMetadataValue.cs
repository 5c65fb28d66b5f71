namespace Obnevio.WebAccess.ClientLib.WebAccess {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public class OPMetadataValue {
        
        private bool emptyTemplateField;
        
        private string templateNameField;
        
        private int templateIdField;
        
        private bool fromExistEntryField;
        
        private OPFieldValue[] fieldValuesField;
        
        private OPFieldRowNumber[] rowNumbersField;
        
        private OPTagValue[] tagValuesField;
        
        private OPMetadataOptions optionsField;
        
        public bool EmptyTemplate {
            get {
                return this.emptyTemplateField;
            }
            set {
                this.emptyTemplateField = value;
            }
        }
        
        public string TemplateName {
            get {
                return this.templateNameField;
            }
            set {
                this.templateNameField = value;
            }
        }
        
        public int TemplateId {
            get {
                return this.templateIdField;
            }
            set {
                this.templateIdField = value;
            }
        }
        
        public bool FromExistEntry {
            get {
                return this.fromExistEntryField;
            }
            set {
                this.fromExistEntryField = value;
            }
        }
        
        public OPFieldValue[] FieldValues {
            get {
                return this.fieldValuesField;
            }
            set {
                this.fieldValuesField = value;
            }
        }
        
        public OPFieldRowNumber[] RowNumbers {
            get {
                return this.rowNumbersField;
            }
            set {
                this.rowNumbersField = value;
            }
        }
        
        public OPTagValue[] TagValues {
            get {
                return this.tagValuesField;
            }
            set {
                this.tagValuesField = value;
            }
        }
        
        public OPMetadataOptions Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
    }
}
