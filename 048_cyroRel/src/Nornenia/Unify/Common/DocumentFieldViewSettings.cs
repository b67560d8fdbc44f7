/*
 * Holds the view settings for one document field on top of the shared FieldViewSettings, and
 * decides from them whether the field is shown and whether it is indexed. Field and Visibility are
 * serialized under protobuf tags 1 and 2. Equality and hashing combine both of them with the base
 * class's. Both visibility checks intersect Visibility with the mask built from the whole object.
 */
using System;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable NonReadonlyMemberInGetHashCode
// ReSharper disable BaseObjectEqualsIsObjectEquals

namespace Nornenia.Unify.Common {
    [Serializable, ProtoContract]
    public class DocumentFieldViewSettings: FieldViewSettings, IEquatable<DocumentFieldViewSettings> {
        [ProtoMember(1)] public DocumentField       Field {get;set;}
        /// <summary>
        /// Visibility holds flags. OptionalField lets streams written without this member still
        /// deserialize, leaving it at its default value. Keep protobuf tag 2 unchanged so that
        /// stored data still maps onto it.
        /// </summary>
        [ProtoMember(2), OptionalField(VersionAdded = 7)] public DocumentVisibility Visibility;
        public DocumentFieldViewSettings() {}
        public override string      ToString() { return GetType().Name + "(" + new {Field, Visibility}.FormatParameters() + ", " + ToStringArguments().FormatParameters() + ")"; }

        [Obsolete("Not in use", true)]
        public DocumentFieldViewSettings(FieldViewSettings fieldViewSettings, DocumentField field): base(fieldViewSettings) { Field = field; }

        /// <summary>
        /// An object of another type becomes null through the as-cast, so the typed overload then
        /// returns false.
        /// </summary>
        public override bool Equals(object obj) { if (obj == null) { return false; } DocumentFieldViewSettings a = obj as DocumentFieldViewSettings; return Equals(a); }
        public          bool Equals(DocumentFieldViewSettings toCompare) { if (toCompare == null) { return false; } return Field == toCompare.Field && Visibility == toCompare.Visibility && base.Equals(toCompare); }
        /// <summary>
        /// Uses the same members as Equals, so equal instances share a hash. Changing Field or
        /// Visibility after the object is placed in a hash set changes its hash.
        /// </summary>
        public override int  GetHashCode() { return base.GetHashCode() ^ Field.GetHashCode() ^ Visibility.GetHashCode(); }

        public static bool operator ==(DocumentFieldViewSettings emp1, DocumentFieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return true; }

            if ((object) emp1 == null) { return false; }

            if ((object) emp2 == null) { return false; }

            // The same reference short-circuits to true before Equals is called.
            if ((object) emp1 == (object) emp2) { return true; }

            return emp1.Equals(emp2);
        }
        public static bool operator !=(DocumentFieldViewSettings emp1, DocumentFieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return false; }

            if ((object) emp1 == null) { return true; }

            if ((object) emp2 == null) { return true; }

            if ((object) emp1 == (object) emp2) { return false; }

            return !emp1.Equals(emp2);
        }

        public bool IsVisible() { return (VisibilityMaskBuilder.BuildNotNull(this) & Visibility) != 0; }

        /// <summary>
        /// The six listed metadata fields are indexed whatever their visibility. Every other field
        /// falls back to the same test as IsVisible.
        /// </summary>
        public bool ShouldBeIndexed() {
            switch (Field) {
                case DocumentField.CreatorName:
                case DocumentField.CreationDate:
                case DocumentField.ModifiedDate:
                case DocumentField.ModifiedName:
                case DocumentField.FileSize:
                case DocumentField.Extension: return true;
                default:
                    return (VisibilityMaskBuilder.BuildNotNull(this) & Visibility) != 0;
            }
        }

        [IgnoreDataMember] public bool SearchVisible { get { return Visibility.HasFlag(DocumentVisibility.SearchResult); } }
    }
}
