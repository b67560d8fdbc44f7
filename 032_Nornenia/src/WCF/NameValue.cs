using System;
using System.Runtime.Serialization;

namespace Nornenia.WCF
{
    /// <summary>
    /// A name/value pair of the WCF transfer objects that NorneniaArchiveWcf maps to and from, with the data contract
    /// of the generated client.
    /// </summary>
    [DataContract]
    public class NameValue
    {
        public NameValue()
        {
        }

        public NameValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public object Value { get; set; }

        /// <summary>False when the value is null or DBNull.</summary>
        public bool HasValue => Value != null && !(Value is DBNull);

        public override string ToString() => Name + "=" + (Value ?? "null");
    }
}
