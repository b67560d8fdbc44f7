namespace Nornenia.Archive.HybridStore
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsVerificationResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsVerificationResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string CheckSum;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public System.DateTime CreationDate;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public HsFileType FileType;
        
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/HybridStore.API")]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public HsFileVerification[] FileVerify;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string Name;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public System.DateTime RetentionDate;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int Scheme;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Size;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Info;
        
        public HsVerificationResponse() {
        }
        
        public HsVerificationResponse(string CheckSum, System.DateTime CreationDate, HsFileType FileType, HsFileVerification[] FileVerify, string Name, System.DateTime RetentionDate, int Scheme, long Size, string Info) {
            this.CheckSum = CheckSum;
            this.CreationDate = CreationDate;
            this.FileType = FileType;
            this.FileVerify = FileVerify;
            this.Name = Name;
            this.RetentionDate = RetentionDate;
            this.Scheme = Scheme;
            this.Size = Size;
            this.Info = Info;
        }
    }
}
