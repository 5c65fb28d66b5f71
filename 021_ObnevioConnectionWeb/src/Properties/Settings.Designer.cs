namespace Obnevio.Connection.Web.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16" +
        ".7.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/WebAccess/App_Services/ScanningService.asmx")]
        public string Obnevio_Connection_Web_WebAccess_ScanningService {
            get {
                return ((string)(this["Obnevio_Connection_Web_WebAccess_ScanningService"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection TrustedDomains {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["TrustedDomains"]));
            }
            set {
                this["TrustedDomains"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckTrustedDomains {
            get {
                return ((bool)(this["CheckTrustedDomains"]));
            }
            set {
                this["CheckTrustedDomains"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool OptimizeForInternetConnections {
            get {
                return ((bool)(this["OptimizeForInternetConnections"]));
            }
            set {
                this["OptimizeForInternetConnections"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AskedToOptimizeForInternet {
            get {
                return ((bool)(this["AskedToOptimizeForInternet"]));
            }
            set {
                this["AskedToOptimizeForInternet"] = value;
            }
        }
    }
}
