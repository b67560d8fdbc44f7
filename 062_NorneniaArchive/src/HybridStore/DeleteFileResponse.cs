namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteFileResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class DeleteFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool DeleteFileResult;
        
        public DeleteFileResponse() {
        }
        
        public DeleteFileResponse(bool DeleteFileResult) {
            this.DeleteFileResult = DeleteFileResult;
        }
    }
}
