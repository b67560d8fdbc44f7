/*
 * Response types for placeholder replacement: a map of placeholder values, or a single
 * document-name value, each together with the AutoIdSource used. Only the data-contract attributes
 * are present.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates
{
    [DataContract]
    public class ReplacePlaceholdersResponse
    {
        [DataMember]
        public Dictionary<string, string> Placeholders { get; set; }
        
        [DataMember]
        public AutoIdSource AutoIdSource { get; set; }
    }
    
    [DataContract]
    public class ReplaceDocumentNameResponse
    {
        [DataMember]
        public string Value { get; set; }
        
        [DataMember]
        public AutoIdSource AutoIdSource { get; set; }
    }
}
