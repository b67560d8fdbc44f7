// WCF transfer objects of Nornenia.WCF (NameValue, ArchiveOptions, RetrieveOptions, NorneniaDocument)
// that NorneniaArchiveWcf maps to and from, with the data contracts of the generated client copy.
using System;
using System.Runtime.Serialization;

namespace Nornenia.WCF
{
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
