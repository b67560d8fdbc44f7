// Model types that the NorneniaWCF/UnifyWCF contracts (059 proxies) and the gRPC client name in the
// Nornenia.* namespaces but that no part declares. Written here for cyroRel.API; they belong with the
// shared model (048 cyroRel.Common) and can move there. (Nornenia.API.PagingOptions and Nornenia.API.Result.*
// are in 048_cyroRel/src/Added035/, because 048's gRPC contract names them.)
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A right of one principal on an item (SecurityGetRights / SecuritySetRights).</summary>
    [DataContract, ProtoContract]
    public class ItemRight
    {
        [DataMember, ProtoMember(1)] public string PrincipalName { get; set; }
        [DataMember, ProtoMember(2)] public int PrincipalId { get; set; }
        [DataMember, ProtoMember(3)] public bool IsGroup { get; set; }
        [DataMember, ProtoMember(4)] public int Rights { get; set; }
    }

    /// <summary>A document shared with the current user (GetSharedDocuments).</summary>
    [DataContract, ProtoContract]
    public class DocumentWithShareInfo
    {
        [DataMember, ProtoMember(1)] public HierarchyDocument Document { get; set; }
        [DataMember, ProtoMember(2)] public DocumentShareInfo ShareInfo { get; set; }
    }

    /// <summary>A document of a workflow (Workflow_GetDocuments).</summary>
    [DataContract, ProtoContract]
    public class WFDocument
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public List<Nornenia.Unify.CommonItemURI.NameValueType> Attributes { get; set; }
    }
}

namespace Nornenia.Unify.CommonItemURI
{
    /// <summary>An attribute value together with its type name (Attribute_*Type operations).</summary>
    [DataContract, ProtoContract]
    public class NameValueType
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string Value { get; set; }
        [DataMember, ProtoMember(3)] public string Type { get; set; }
    }
}
