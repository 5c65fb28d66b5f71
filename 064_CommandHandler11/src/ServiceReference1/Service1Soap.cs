namespace CommandHandler_1_1.ServiceReference1 {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://licensing.normenex.com/", ConfigurationName="ServiceReference1.Service1Soap")]
    public interface Service1Soap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.normenex.com/ActivateLic", ReplyAction="*")]
        CommandHandler_1_1.ServiceReference1.ActivateLicResponse ActivateLic(CommandHandler_1_1.ServiceReference1.ActivateLicRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.normenex.com/DeactivateSN", ReplyAction="*")]
        CommandHandler_1_1.ServiceReference1.DeactivateSNResponse DeactivateSN(CommandHandler_1_1.ServiceReference1.DeactivateSNRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.normenex.com/CheckBlacklist", ReplyAction="*")]
        CommandHandler_1_1.ServiceReference1.CheckBlacklistResponse CheckBlacklist(CommandHandler_1_1.ServiceReference1.CheckBlacklistRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://licensing.normenex.com/TestConnection", ReplyAction="*")]
        CommandHandler_1_1.ServiceReference1.TestConnectionResponse TestConnection(CommandHandler_1_1.ServiceReference1.TestConnectionRequest request);
    }
}
