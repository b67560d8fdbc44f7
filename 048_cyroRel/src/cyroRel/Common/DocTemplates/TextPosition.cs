/*
 * Holds a position in a template text as line, column and character offset. Equality covers all
 * three fields, and the text form shows only line and column.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates
{
    /// <summary>A 1-based line/column position in a template text (plus the 0-based character offset).</summary>
    [DataContract, ProtoContract]
    public class TextPosition : IEquatable<TextPosition>
    {
        [DataMember, ProtoMember(1)] public int Line { get; set; }
        [DataMember, ProtoMember(2)] public int Column { get; set; }
        [DataMember, ProtoMember(3)] public int Offset { get; set; }

        public TextPosition() { }
        /// <summary>
        /// Offset defaults to 0, so new TextPosition(3, 7) equals only a position whose offset is
        /// also 0.
        /// </summary>
        public TextPosition(int line, int column, int offset = 0) { Line = line; Column = column; Offset = offset; }

        /// <summary>
        /// Two positions are equal only when all three fields match. For example, 3,7 at offset 40
        /// differs from 3,7 at offset 0, though both print as "3,7".
        /// </summary>
        public bool Equals(TextPosition other) => other is not null && Line == other.Line && Column == other.Column && Offset == other.Offset;
        public override bool Equals(object obj) => Equals(obj as TextPosition);
        public override int GetHashCode() => HashCode.Combine(Line, Column, Offset);
        public override string ToString() => ToString(false);

        /// <summary>"line 3, column 7" when verbose, else "3,7".</summary>
        public string ToString(bool verbose) => verbose ? $"line {Line}, column {Column}" : $"{Line},{Column}";
    }
}
