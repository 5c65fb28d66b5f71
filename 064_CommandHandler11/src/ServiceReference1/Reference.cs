// The generated half of the licence server's service reference (its interface Service1Soap is in
// Service1Soap.cs): client, message contracts and data contracts, for the four operations called.
namespace CommandHandler_1_1.ServiceReference1 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfString", Namespace="http://licensing.normenex.com/", ItemName="string")]
    public class ArrayOfString : System.Collections.Generic.List<string> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActivationResult", Namespace="http://licensing.normenex.com/")]
    public partial class ActivationResult : object {
        
        private int iRetField;
        
        private string licField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int iRet {
            get { return this.iRetField; }
            set { this.iRetField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string lic {
            get { return this.licField; }
            set { this.licField = value; }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ActivateLicRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ActivateLic", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.ActivateLicRequestBody Body;
        
        public ActivateLicRequest() {
        }
        
        public ActivateLicRequest(CommandHandler_1_1.ServiceReference1.ActivateLicRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class ActivateLicRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string lic;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string hwfp;
        
        public ActivateLicRequestBody() {
        }
        
        public ActivateLicRequestBody(string lic, string hwfp) {
            this.lic = lic;
            this.hwfp = hwfp;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ActivateLicResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ActivateLicResponse", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.ActivateLicResponseBody Body;
        
        public ActivateLicResponse() {
        }
        
        public ActivateLicResponse(CommandHandler_1_1.ServiceReference1.ActivateLicResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class ActivateLicResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CommandHandler_1_1.ServiceReference1.ActivationResult ActivateLicResult;
        
        public ActivateLicResponseBody() {
        }
        
        public ActivateLicResponseBody(CommandHandler_1_1.ServiceReference1.ActivationResult ActivateLicResult) {
            this.ActivateLicResult = ActivateLicResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeactivateSNRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeactivateSN", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.DeactivateSNRequestBody Body;
        
        public DeactivateSNRequest() {
        }
        
        public DeactivateSNRequest(CommandHandler_1_1.ServiceReference1.DeactivateSNRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class DeactivateSNRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string sn;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string hwfp;
        
        public DeactivateSNRequestBody() {
        }
        
        public DeactivateSNRequestBody(string sn, string hwfp) {
            this.sn = sn;
            this.hwfp = hwfp;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class DeactivateSNResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="DeactivateSNResponse", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.DeactivateSNResponseBody Body;
        
        public DeactivateSNResponse() {
        }
        
        public DeactivateSNResponse(CommandHandler_1_1.ServiceReference1.DeactivateSNResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class DeactivateSNResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool DeactivateSNResult;
        
        public DeactivateSNResponseBody() {
        }
        
        public DeactivateSNResponseBody(bool DeactivateSNResult) {
            this.DeactivateSNResult = DeactivateSNResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckBlacklistRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckBlacklist", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.CheckBlacklistRequestBody Body;
        
        public CheckBlacklistRequest() {
        }
        
        public CheckBlacklistRequest(CommandHandler_1_1.ServiceReference1.CheckBlacklistRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class CheckBlacklistRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public CommandHandler_1_1.ServiceReference1.ArrayOfString serials;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string hwfp;
        
        public CheckBlacklistRequestBody() {
        }
        
        public CheckBlacklistRequestBody(CommandHandler_1_1.ServiceReference1.ArrayOfString serials, string hwfp) {
            this.serials = serials;
            this.hwfp = hwfp;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CheckBlacklistResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckBlacklistResponse", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.CheckBlacklistResponseBody Body;
        
        public CheckBlacklistResponse() {
        }
        
        public CheckBlacklistResponse(CommandHandler_1_1.ServiceReference1.CheckBlacklistResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class CheckBlacklistResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string CheckBlacklistResult;
        
        public CheckBlacklistResponseBody() {
        }
        
        public CheckBlacklistResponseBody(string CheckBlacklistResult) {
            this.CheckBlacklistResult = CheckBlacklistResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestConnectionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestConnection", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.TestConnectionRequestBody Body;
        
        public TestConnectionRequest() {
        }
        
        public TestConnectionRequest(CommandHandler_1_1.ServiceReference1.TestConnectionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class TestConnectionRequestBody {
        
        public TestConnectionRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class TestConnectionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="TestConnectionResponse", Namespace="http://licensing.normenex.com/", Order=0)]
        public CommandHandler_1_1.ServiceReference1.TestConnectionResponseBody Body;
        
        public TestConnectionResponse() {
        }
        
        public TestConnectionResponse(CommandHandler_1_1.ServiceReference1.TestConnectionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://licensing.normenex.com/")]
    public partial class TestConnectionResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string TestConnectionResult;
        
        public TestConnectionResponseBody() {
        }
        
        public TestConnectionResponseBody(string TestConnectionResult) {
            this.TestConnectionResult = TestConnectionResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface Service1SoapChannel : CommandHandler_1_1.ServiceReference1.Service1Soap, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class Service1SoapClient : System.ServiceModel.ClientBase<CommandHandler_1_1.ServiceReference1.Service1Soap>, CommandHandler_1_1.ServiceReference1.Service1Soap {
        
        public Service1SoapClient() {
        }
        
        public Service1SoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public Service1SoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1SoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public Service1SoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CommandHandler_1_1.ServiceReference1.ActivateLicResponse CommandHandler_1_1.ServiceReference1.Service1Soap.ActivateLic(CommandHandler_1_1.ServiceReference1.ActivateLicRequest request) {
            return base.Channel.ActivateLic(request);
        }
        
        public CommandHandler_1_1.ServiceReference1.ActivationResult ActivateLic(string lic, string hwfp) {
            CommandHandler_1_1.ServiceReference1.ActivateLicRequest inValue = new CommandHandler_1_1.ServiceReference1.ActivateLicRequest();
            inValue.Body = new CommandHandler_1_1.ServiceReference1.ActivateLicRequestBody(lic, hwfp);
            CommandHandler_1_1.ServiceReference1.ActivateLicResponse retVal = ((CommandHandler_1_1.ServiceReference1.Service1Soap)(this)).ActivateLic(inValue);
            return retVal.Body.ActivateLicResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CommandHandler_1_1.ServiceReference1.DeactivateSNResponse CommandHandler_1_1.ServiceReference1.Service1Soap.DeactivateSN(CommandHandler_1_1.ServiceReference1.DeactivateSNRequest request) {
            return base.Channel.DeactivateSN(request);
        }
        
        public bool DeactivateSN(string sn, string hwfp) {
            CommandHandler_1_1.ServiceReference1.DeactivateSNRequest inValue = new CommandHandler_1_1.ServiceReference1.DeactivateSNRequest();
            inValue.Body = new CommandHandler_1_1.ServiceReference1.DeactivateSNRequestBody(sn, hwfp);
            CommandHandler_1_1.ServiceReference1.DeactivateSNResponse retVal = ((CommandHandler_1_1.ServiceReference1.Service1Soap)(this)).DeactivateSN(inValue);
            return retVal.Body.DeactivateSNResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CommandHandler_1_1.ServiceReference1.CheckBlacklistResponse CommandHandler_1_1.ServiceReference1.Service1Soap.CheckBlacklist(CommandHandler_1_1.ServiceReference1.CheckBlacklistRequest request) {
            return base.Channel.CheckBlacklist(request);
        }
        
        public string CheckBlacklist(CommandHandler_1_1.ServiceReference1.ArrayOfString serials, string hwfp) {
            CommandHandler_1_1.ServiceReference1.CheckBlacklistRequest inValue = new CommandHandler_1_1.ServiceReference1.CheckBlacklistRequest();
            inValue.Body = new CommandHandler_1_1.ServiceReference1.CheckBlacklistRequestBody(serials, hwfp);
            CommandHandler_1_1.ServiceReference1.CheckBlacklistResponse retVal = ((CommandHandler_1_1.ServiceReference1.Service1Soap)(this)).CheckBlacklist(inValue);
            return retVal.Body.CheckBlacklistResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CommandHandler_1_1.ServiceReference1.TestConnectionResponse CommandHandler_1_1.ServiceReference1.Service1Soap.TestConnection(CommandHandler_1_1.ServiceReference1.TestConnectionRequest request) {
            return base.Channel.TestConnection(request);
        }
        
        public string TestConnection() {
            CommandHandler_1_1.ServiceReference1.TestConnectionRequest inValue = new CommandHandler_1_1.ServiceReference1.TestConnectionRequest();
            inValue.Body = new CommandHandler_1_1.ServiceReference1.TestConnectionRequestBody();
            CommandHandler_1_1.ServiceReference1.TestConnectionResponse retVal = ((CommandHandler_1_1.ServiceReference1.Service1Soap)(this)).TestConnection(inValue);
            return retVal.Body.TestConnectionResult;
        }
    }
}
