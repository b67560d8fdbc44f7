/*
 * Pairs a value with optional text naming where it came from, serializes both through
 * DataContract, and compares only by the value.
 */
using System.Runtime.Serialization;

namespace cyroRel.Utils.ValuesWithSource
{
    [DataContract]
    public abstract class ValueWithSource<T> : IValueWithSource<T>
    {
        [DataMember]
        public T Value { get; set; }
        object IValueWithSource.Value => Value;

        [DataMember]
        public string Source { get; set; }

        protected ValueWithSource(T value, string source = null)
        {
            Value  = value;
            Source = source;
        }

        public override string ToString()
        {
            // A null or empty source prints only the formatted value; a source of config appends "
            // from config".
            if (string.IsNullOrEmpty(Source)) return Value.FormatValue();
            return Value.FormatValue() + " from " + Source;
        }

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        /// <summary>
        /// Source is ignored, so the same value from two sources is equal, and a bare T can match
        /// too; this agrees with GetHashCode hashing only Value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is ValueWithSource<T> vw) return Equals(Value, vw.Value);
            if (obj is T v) return Equals(Value, v);
            return false;
        }
    }
}
