namespace Nornenia.Archive.HybridStore
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="HsReadRangeResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    internal class HsReadRangeResponse {
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string CheckSum;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public System.DateTime CreationDate;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public HsFileType FileType;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string Name;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long RangeSize;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public System.DateTime RetentionDate;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public int Scheme;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public long Size;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream Data;
        
        public HsReadRangeResponse() {
        }
        
        public HsReadRangeResponse(string CheckSum, System.DateTime CreationDate, HsFileType FileType, string Name, long RangeSize, System.DateTime RetentionDate, int Scheme, long Size, System.IO.Stream Data) {
            this.CheckSum = CheckSum;
            this.CreationDate = CreationDate;
            this.FileType = FileType;
            this.Name = Name;
            this.RangeSize = RangeSize;
            this.RetentionDate = RetentionDate;
            this.Scheme = Scheme;
            this.Size = Size;
            this.Data = Data;
        }
    }
}
