namespace Obnevio.OfficePlugin.WebAccess.Monitor.OfficeIntegrationServiceWsdl {
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPOCRedDocImportData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string textTokenField;
        
        private string locationTokenField;
        
        private bool hasMoreTextField;
        
        private bool hasMoreLocationField;
        
        private byte[] textDataField;
        
        private byte[] locationDataField;
        
        private int textLengthField;
        
        private int locationLengthField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
                this.RaisePropertyChanged("TextToken");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string LocationToken {
            get {
                return this.locationTokenField;
            }
            set {
                this.locationTokenField = value;
                this.RaisePropertyChanged("LocationToken");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HasMoreText {
            get {
                return this.hasMoreTextField;
            }
            set {
                this.hasMoreTextField = value;
                this.RaisePropertyChanged("HasMoreText");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool HasMoreLocation {
            get {
                return this.hasMoreLocationField;
            }
            set {
                this.hasMoreLocationField = value;
                this.RaisePropertyChanged("HasMoreLocation");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=4)]
        public byte[] TextData {
            get {
                return this.textDataField;
            }
            set {
                this.textDataField = value;
                this.RaisePropertyChanged("TextData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=5)]
        public byte[] LocationData {
            get {
                return this.locationDataField;
            }
            set {
                this.locationDataField = value;
                this.RaisePropertyChanged("LocationData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int TextLength {
            get {
                return this.textLengthField;
            }
            set {
                this.textLengthField = value;
                this.RaisePropertyChanged("TextLength");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int LocationLength {
            get {
                return this.locationLengthField;
            }
            set {
                this.locationLengthField = value;
                this.RaisePropertyChanged("LocationLength");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPDocImportData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string docTokenField;
        
        private int dataLengthField;
        
        private byte[] dataField;
        
        private bool hasMoreDataField;
        
        private int fileTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DocToken {
            get {
                return this.docTokenField;
            }
            set {
                this.docTokenField = value;
                this.RaisePropertyChanged("DocToken");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int DataLength {
            get {
                return this.dataLengthField;
            }
            set {
                this.dataLengthField = value;
                this.RaisePropertyChanged("DataLength");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
                this.RaisePropertyChanged("Data");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool HasMoreData {
            get {
                return this.hasMoreDataField;
            }
            set {
                this.hasMoreDataField = value;
                this.RaisePropertyChanged("HasMoreData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int FileType {
            get {
                return this.fileTypeField;
            }
            set {
                this.fileTypeField = value;
                this.RaisePropertyChanged("FileType");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.obnevio.com/webservices/webaccess8/")]
    public partial class OPTextExtractionData : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string textTokenField;
        
        private byte[] textDataField;
        
        private int textLengthField;
        
        private bool hasTextField;
        
        private bool hasMoreTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string TextToken {
            get {
                return this.textTokenField;
            }
            set {
                this.textTokenField = value;
                this.RaisePropertyChanged("TextToken");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public byte[] TextData {
            get {
                return this.textDataField;
            }
            set {
                this.textDataField = value;
                this.RaisePropertyChanged("TextData");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int TextLength {
            get {
                return this.textLengthField;
            }
            set {
                this.textLengthField = value;
                this.RaisePropertyChanged("TextLength");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool HasText {
            get {
                return this.hasTextField;
            }
            set {
                this.hasTextField = value;
                this.RaisePropertyChanged("HasText");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool HasMoreText {
            get {
                return this.hasMoreTextField;
            }
            set {
                this.hasMoreTextField = value;
                this.RaisePropertyChanged("HasMoreText");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
