/*
 * Lists the deletion states a breadcrumb entry can have, marked for data contract serialization so
 * each member is written by its name.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    public enum BreadcrumbDataDeletedValues
    {
        /// <summary>
        /// The first four members take implicit values 0 to 3, so UNKNOWN is the default value.
        /// </summary>
        [EnumMember]
        UNKNOWN,
        [EnumMember]
        NOT_DELETED,
        [EnumMember]
        INDIRECTLY_DELETED,
        [EnumMember]
        DIRECTLY_DELETED,
        // members cyroRel.Forms (003) names (BreadcrumbViewModel, MainViewModel)
        [EnumMember]
        Deleted_Element_Edit = 4,
        /// <summary>
        /// These explicit values continue that sequence, so inserting a member above would make its
        /// number clash with these.
        /// </summary>
        [EnumMember]
        Recycled_Element_DegradePrepared = 5,
        [EnumMember]
        DeletedFromRecycler = 6,
        // names 035 BreadcrumbBuilder (HierarchyProvider.UserResourcesAndBreadcrumb.cs) uses
    }
}
