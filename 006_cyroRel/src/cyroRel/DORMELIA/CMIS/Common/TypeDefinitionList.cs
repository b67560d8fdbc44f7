using System.Collections.Generic;

namespace cyroRel.DORMELIA.CMIS.Common
{
    /// <summary>
    /// A list of property definitions. Used to return a list of types from the 
    /// CmisRepositoryServices.GetTypesChilden method.
    /// </summary>
    public class TypeDefinitionList
    {
        /// <summary>
        /// A list of TypeDefinition objects (defined in CmisTypeDefinitionType)
        /// </summary>
        public IList<TypeDefinition> Types
        {
            get;
            set;
        }

        /// <summary>
        /// True if there are more types that meet the getTypesChildren request that have not
        /// been included in this list. False otherwise.
        /// </summary>
        public bool? HasMoreItems
        {
            // Nullable so that "not reported" (null, the constructor default) stays apart from
            // false; read null as unknown, not as "no more items".
            get;
            set;
        }

        /// <summary>
        /// Number of items that meet the getTypesChildren request. This value is OPTIONAL and 
        /// repositories MAY return -1 if they do not want or are unable to provide this value.
        /// </summary>
        public int? NumItems
        {
            // Both null and -1 mean no count was given, so check for either before using this as a
            // total.
            get;
            set;
        }

        /// <summary>
        /// Constructor initializes HasMoreItems and NumItems to null.
        /// </summary>
        public TypeDefinitionList()
        {
        }
    }
}
