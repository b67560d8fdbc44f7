namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadPartResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class UploadPartResponse {
        
        public UploadPartResponse() {
        }
    }
}
