/*
 * Holds a serializable summary of an element format (caption, id, element type) copied from an
 * ElementFormat. The summary is sent via protobuf-net, and ElementFormatInfoWithCount travels
 * under tag 100.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Nornenia.Unify.Common {
  /// <summary>
  /// ProtoInclude lets a base-typed reference carry an ElementFormatInfoWithCount. Tag 100 must not
  /// collide with member tags 1 to 3.
  /// </summary>
  [Serializable, ProtoContract, ProtoInclude( 100, typeof( ElementFormatInfoWithCount ) )]
  public class ElementFormatInfo {
    [ProtoMember( 1 )] public string Caption;
    [ProtoMember( 2 )] public int FormatId;
    [ProtoMember( 3 )] public ElementType ElementType;

    /// <summary>
    /// Passing true to Obsolete makes any use a compile error. Without ProtoMember, the field is
    /// not serialized.
    /// </summary>
    [Obsolete( "This Property is no longer supported or filled! Will be removed after 2018.5!", true )]
    public bool? UserIsOwner;

    [Obsolete( "This Property is no longer supported or filled! Will be removed after 2018.5!", true )]
    public bool? UserFormatExisting;


    public ElementFormatInfo() { }

    public ElementFormatInfo( ElementFormat format ) {
      Caption = format.Caption;
      FormatId = format.Id;
      ElementType = format.ElementType;
    }

    public override string ToString() {
      return $"{nameof( ElementFormatInfo )}: " +
             $"Caption='{Caption.ToStringEx()}', " +
             $"FormatId='{FormatId}', " +
             $"ElementType='{ElementType.ToString()}'";
    }

    /// <summary>
    /// Returns a new list with one info per format, in enumeration order. An empty sequence gives
    /// an empty list.
    /// </summary>
    public static List<ElementFormatInfo> CreateElementFormatInfoList( IEnumerable<ElementFormat> formats ) {
      List<ElementFormatInfo> eo = new List<ElementFormatInfo>();
      foreach ( ElementFormat format in formats ) {
        ElementFormatInfo eoi = new ElementFormatInfo( format );
        eo.Add( eoi );
      }
      return eo;
    }
  }
}
