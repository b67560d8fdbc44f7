namespace cyroRel.API.Service {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CellAlign", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.WCF.DTO.Hierarchy")]
    public enum CellAlign : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSet = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Left = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Center = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Right = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Justify = 4,
    }
}
