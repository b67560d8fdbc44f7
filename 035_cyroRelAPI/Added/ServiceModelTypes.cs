// Model types that the NorneniaWCF/UnifyWCF contracts (059 proxies) and the gRPC client name in the
// Nornenia.* namespaces but that no part declares. Written here for cyroRel.API; they belong with the
// shared model (048 cyroRel.Common) and can move there.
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

namespace Nornenia.API
{
    [DataContract, ProtoContract]
    public class PagingOptions
    {
        [DataMember, ProtoMember(1)] public int? PageNum { get; set; }
        [DataMember, ProtoMember(2)] public int? PageSize { get; set; }
    }
}

namespace Nornenia.API.Result
{
    [DataContract, ProtoContract]
    public class DavHierarchyItem
    {
        [DataMember, ProtoMember(1)] public string Uri { get; set; }
        [DataMember, ProtoMember(2)] public string WebDavName { get; set; }
    }

    [DataContract, ProtoContract]
    public class WebDavDocument
    {
        [DataMember, ProtoMember(1)] public int ContentCount { get; set; }
        [DataMember, ProtoMember(2)] public short DeletedState { get; set; }
        [DataMember, ProtoMember(3)] public string DocumentName { get; set; }
        [DataMember, ProtoMember(4)] public string Eid { get; set; }
    }
}
