using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// BaseObjectTypeId. 
    /// Note spec uses oasis:names:tc:cmis:ws:BaseObjectTypeIdDefinition
    /// BaseObjectTypeIdDefinition is declared as an xs:token with an enumeration for 
    /// the various type IDs.  
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverterEx<BaseObjectTypeId>))]
    public enum BaseObjectTypeId
    {
        /// <summary>
        /// Document type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:document")]
        CmisDocument,

        /// <summary>
        /// Folder type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:folder")]
        CmisFolder,

        /// <summary>
        /// Relationship type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:relationship")]
        CmisRelationship, 

        /// <summary>
        /// Policy type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:policy")]
        CmisPolicy,

        /// <summary>
        /// Item type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:item")]
        CmisItem,

        /// <summary>
        /// Secondary type
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "cmis:secondary")]
        CmisSecondary
    }
}
