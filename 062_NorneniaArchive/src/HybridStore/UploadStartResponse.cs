namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadStartResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class UploadStartResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string UploadStartResult;
        
        public UploadStartResponse() {
        }
        
        public UploadStartResponse(string UploadStartResult) {
            this.UploadStartResult = UploadStartResult;
        }
    }
}
