/*
 * A data-contract record that pairs a field name with nullable document, element and mail field
 * values, a hierarchy site type and a level-lookup flag.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public class ContextorPropertyDescriptor
    {
        [DataMember]
        public string FieldName { get; set; }

        /// <summary>
        /// These are nullable, so a serialized descriptor can leave any of the three field kinds
        /// unset.
        /// </summary>
        [DataMember]
        public DocumentField? DocField { get; set; }

        [DataMember]
        public ElementField? ElementField { get; set; }

        [DataMember]
        public MailField? MailField { get; set; }

        [DataMember]
        public HierarchySiteType SiteType { get; set; }

        [DataMember]
        public bool UseLevelLookup { get; set; }
    }
}
