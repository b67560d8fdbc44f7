/*
 * Serializable tooltip payload made of a heading field, a breadcrumb string and an array of
 * captioned values, each carrying its own format. Both classes are data contracts, so only members
 * marked DataMember cross the wire. Their ToString overrides build one-line debug text by passing
 * every member through ToStringEx and joining the parts with commas.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public class ToolTipData
    {
        [DataMember]
        public ToolTipField Name { get; set; }

        [DataMember]
        public string Breadcrumb { get; set; }

        [DataMember]
        public ToolTipField[] Fields { get; set; }

        public override string ToString()
        {
            return $"{nameof(ToolTipData)}: {string.Join(", ", new[] { $"{nameof(Name)}='{Name.ToStringEx()}'", $"{nameof(Breadcrumb)}='{Breadcrumb.ToStringEx()}'", $"{nameof(Fields)}='{Fields.ToStringEx()}'" })}";
        }
    }

    [DataContract]
    public class ToolTipField
    {
        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public CustomFormats Format { get; set; }

        public override string ToString()
        {
            return $"{nameof(ToolTipField)}: {string.Join(", ", new[] { $"{nameof(Caption)}='{Caption.ToStringEx()}'", $"{nameof(Value)}='{Value.ToStringEx()}'", $"{nameof(Format)}='{Format.ToStringEx()}'", })}";
        }
    }
}
