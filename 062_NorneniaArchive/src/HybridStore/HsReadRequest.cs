namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsReadRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsReadRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string ClientId;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int Flags;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Id;
        
        public HsReadRequest() {
        }
        
        public HsReadRequest(string ClientId, int Flags, long Id) {
            this.ClientId = ClientId;
            this.Flags = Flags;
            this.Id = Id;
        }
    }
}
