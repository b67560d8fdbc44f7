/*
 * Mirrors the document variant for element fields: view settings with a Field and Visibility
 * flags, serialized under protobuf tags 1 and 2. Equality is by value over both of them plus the
 * base settings, and the visibility and indexing checks use the built mask.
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
    public class ElementFieldViewSettings: FieldViewSettings, IEquatable<ElementFieldViewSettings> {
        [ProtoMember(1)] public ElementField      Field {get;set;}
        /// <summary>
        /// OptionalField leaves Visibility at its default when an older stream lacks it. Keep
        /// protobuf tag 2 unchanged.
        /// </summary>
        [ProtoMember(2), OptionalField(VersionAdded = 7)] public ElementVisibility Visibility;
        public ElementFieldViewSettings() {}
        public override string ToString() { return GetType().Name + "(" + new {Field, Visibility}.FormatParameters() + ", " + ToStringArguments().FormatParameters() + ")"; }

        [Obsolete("No in use!", true)]
        public ElementFieldViewSettings(FieldViewSettings fieldViewSettings, ElementField field): base(fieldViewSettings) { Field = field; }

        public override bool Equals(object obj) { if (obj == null) { return false; } ElementFieldViewSettings a = obj as ElementFieldViewSettings; return Equals(a); }
        public          bool Equals(ElementFieldViewSettings toCompare) { if (toCompare == null) { return false; } return Field == toCompare.Field && Visibility == toCompare.Visibility && base.Equals(toCompare); }
        public override int  GetHashCode() { return base.GetHashCode() ^ Field.GetHashCode() ^ Visibility.GetHashCode(); }

        public static bool operator ==(ElementFieldViewSettings emp1, ElementFieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return true; }

            if ((object) emp1 == null) { return false; }

            if ((object) emp2 == null) { return false; }

            if ((object) emp1 == (object) emp2) { return true; }

            return emp1.Equals(emp2);
        }
        public static bool operator !=(ElementFieldViewSettings emp1, ElementFieldViewSettings emp2) {
            if ((object) emp1 == null && (object) emp2 == null) { return false; }

            if ((object) emp1 == null) { return true; }

            if ((object) emp2 == null) { return true; }

            if ((object) emp1 == (object) emp2) { return false; }

            return !emp1.Equals(emp2);
        }

        /// <summary>
        /// True when the mask built from this object and Visibility share at least one set flag. A
        /// zero Visibility is never visible.
        /// </summary>
        public bool IsVisible() { return (VisibilityMaskBuilder.BuildNotNull(this) & Visibility) != 0; }

        public bool ShouldBeIndexed() {
            var field = Field;
            // The unsigned cast folds two range checks into one. Underlying values 8 and 9 give 0
            // and 1 and pass, while 7 wraps to uint.MaxValue and fails. So only those two values
            // plus CreatorName and ModifiedName skip the visibility test.
            if ((uint)(field - 8) <= 1u || field is ElementField.CreatorName or ElementField.ModifiedName) { return true; }
            return (VisibilityMaskBuilder.BuildNotNull(this) & Visibility) != 0;
        }

        /// <summary>
        /// IgnoreDataMember keeps this derived flag out of data-contract serialization. It reads
        /// only the SearchResult bit of Visibility.
        /// </summary>
        [IgnoreDataMember] public bool SearchVisible { get { return Visibility.HasFlag(ElementVisibility.SearchResult); } }
    }
}
