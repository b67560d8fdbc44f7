namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ChangeRetentionTimeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class ChangeRetentionTimeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool ChangeRetentionTimeResult;
        
        public ChangeRetentionTimeResponse() {
        }
        
        public ChangeRetentionTimeResponse(bool ChangeRetentionTimeResult) {
            this.ChangeRetentionTimeResult = ChangeRetentionTimeResult;
        }
    }
}
