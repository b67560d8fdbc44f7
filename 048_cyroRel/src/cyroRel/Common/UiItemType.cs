/*
 * Data contract roles for a source document, source element and target element, with implicit
 * values 0 to 2.
 */
using System.Runtime.Serialization;

namespace cyroRel.Common
{
    [DataContract]
    //dto
    public enum UiItemType
    {
        //dto
        [EnumMember]
        SourceDocument,
        //dto
        [EnumMember]
        SourceElement,
        //dto
        [EnumMember]
        TargetElement
    }
}
