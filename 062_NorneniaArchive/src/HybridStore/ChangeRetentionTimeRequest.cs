namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangeRetentionTime", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class ChangeRetentionTimeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string clientId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public long fileId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public System.DateTime retTime;
        
        public ChangeRetentionTimeRequest() {
        }
        
        public ChangeRetentionTimeRequest(string clientId, long fileId, System.DateTime retTime) {
            this.clientId = clientId;
            this.fileId = fileId;
            this.retTime = retTime;
        }
    }
}
