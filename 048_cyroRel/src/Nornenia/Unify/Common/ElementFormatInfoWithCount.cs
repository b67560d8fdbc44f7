/*
 * Extends the format summary with a Count.
 */
using System;
using ProtoBuf;

namespace Nornenia.Unify.Common {
  [Serializable, ProtoContract]
  public class ElementFormatInfoWithCount : ElementFormatInfo {
    /// <summary>
    /// Tag 1 is separate from the base class's tag 1, because protobuf-net nests subtype fields
    /// under the include tag.
    /// </summary>
    [ProtoMember( 1 )] public int Count;

    public ElementFormatInfoWithCount() { }

    /// <summary>
    /// Copies only the three base fields. Count stays 0 until the caller sets it.
    /// </summary>
    public ElementFormatInfoWithCount( ElementFormatInfo format ) {
      Caption = format.Caption;
      FormatId = format.FormatId;
      ElementType = format.ElementType;
    }

    public override string ToString() {
      return $"{nameof( ElementFormatInfoWithCount )}: " +
             $"({base.ToString()}), " +
             $"Count='{this.Count}'";
    }
  }
}
