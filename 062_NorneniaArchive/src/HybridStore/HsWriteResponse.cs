namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsWriteResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsWriteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public long Id;
        
        public HsWriteResponse() {
        }
        
        public HsWriteResponse(long Id) {
            this.Id = Id;
        }
    }
}
