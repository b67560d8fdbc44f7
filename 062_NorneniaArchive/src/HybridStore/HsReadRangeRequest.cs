namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsReadRangeRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsReadRangeRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string ClientId;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int Flags;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Id;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Length;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Position;
        
        public HsReadRangeRequest() {
        }
        
        public HsReadRangeRequest(string ClientId, int Flags, long Id, long Length, long Position) {
            this.ClientId = ClientId;
            this.Flags = Flags;
            this.Id = Id;
            this.Length = Length;
            this.Position = Position;
        }
    }
}
