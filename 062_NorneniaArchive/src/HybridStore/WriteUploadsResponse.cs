namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUploadsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class WriteUploadsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public long WriteUploadsResult;
        
        public WriteUploadsResponse() {
        }
        
        public WriteUploadsResponse(long WriteUploadsResult) {
            this.WriteUploadsResult = WriteUploadsResult;
        }
    }
}
