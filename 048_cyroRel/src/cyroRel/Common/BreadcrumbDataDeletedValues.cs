using System.Runtime.Serialization;

namespace cyroRel.Common
{
    /// <summary>
    /// The members have no explicit values, so they are numbered by declaration order. Reordering
    /// them changes what gets serialized.
    /// </summary>
    [DataContract]
    public enum BreadcrumbDataDeletedValues
    {
        [EnumMember]
        UNKNOWN,
        [EnumMember]
        NOT_DELETED,
        [EnumMember]
        INDIRECTLY_DELETED,
        [EnumMember]
        DIRECTLY_DELETED,
        // names 035 BreadcrumbBuilder (HierarchyProvider.11.cs) uses
    }
}
