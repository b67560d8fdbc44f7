using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Common;
using ProtoBuf;

namespace Nornenia.Unify.CommonItemURI
{
    /// <summary>
    /// A name/value pair, the base of NameValueEx. Value is typed object, so protobuf carries it through an AnyType
    /// field, as SearchParam does.
    /// </summary>
    [Serializable()]
    [ProtoContract, ProtoInclude(100, typeof(NameValueEx))]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    // ElementType: 035's ToCommonNameValueList sends the element type as its enum value
    [KnownType(typeof(DBNull)), KnownType(typeof(NameValueEx)), KnownType(typeof(Nornenia.Unify.Common.ElementType))]
    public class NameValue
    {
        [DataMember, ProtoMember(1)]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; set; }

        [ProtoMember(2)]
        [XmlIgnore, IgnoreDataMember]
        public AnyType GrpcValue
        {
            get => Value.ToAnyType();
            set => Value = value.FromAnyType(null);
        }

        public NameValue()
        {
        }

        public NameValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>Name and value from a member expression, e.g. () => item.Name gives ("Name", item.Name).</summary>
        public NameValue(System.Linq.Expressions.Expression<Func<object>> expression)
        {
            var nv = Nornenia.Unify.Common.ExpressionHelper.GetNameValue(expression);
            Name = nv.Name;
            Value = nv.Value;
        }

        /// <summary>A copy with the same name and value (the value object itself is shared).</summary>
        public NameValue Clone() => new NameValue(Name, Value);

        public override string ToString()
        {
            return string.Format("{0}={1}", Name, Value);
        }
    }
}
