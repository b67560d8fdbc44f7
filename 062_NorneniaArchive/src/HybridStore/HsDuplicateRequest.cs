namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsDuplicateRequest", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsDuplicateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string ClientId;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long ExistingId;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string Name;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public System.DateTime RetentionDate;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int Scheme;
        
        public HsDuplicateRequest() {
        }
        
        public HsDuplicateRequest(string ClientId, long ExistingId, string Name, System.DateTime RetentionDate, int Scheme) {
            this.ClientId = ClientId;
            this.ExistingId = ExistingId;
            this.Name = Name;
            this.RetentionDate = RetentionDate;
            this.Scheme = Scheme;
        }
    }
}
