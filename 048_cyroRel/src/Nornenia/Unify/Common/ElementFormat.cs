/*
 * A folder's classification format: scalar identity (id, caption, element type, site, hierarchy)
 * plus ordered lists of element-field settings, document-field settings and plug-ins.
 * GetCompleteDefaultElementFormat walks both field enums and skips NotSet and members marked
 * Obsolete, which it finds through reflection. Clone gives the copy its own lists, but the items
 * in those lists are shared with the original. Equals compares every member, with the lists
 * compared in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>The classification format of a folder: its field view settings and plug-ins.</summary>
    [Serializable, ProtoContract, DataContract]
    public class ElementFormat : IEquatable<ElementFormat>
    {
        /// <summary>Format id of the locally built mail format.</summary>
        public static int GetMailElementFormatId => MailFieldViewSettings.MailFormatId;

        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public string Caption { get; set; }
        [DataMember, ProtoMember(3)] public ElementType ElementType { get; set; }
        [DataMember, ProtoMember(4)] public int SiteId { get; set; }
        [DataMember, ProtoMember(5)] public int HierarchyId { get; set; }
        [DataMember, ProtoMember(6)] public List<ElementFieldViewSettings> ElementFieldViewSettings { get; set; } = new List<ElementFieldViewSettings>();
        [DataMember, ProtoMember(7)] public List<DocumentFieldViewSettings> DocumentFieldViewSettings { get; set; } = new List<DocumentFieldViewSettings>();
        [DataMember, ProtoMember(8)] public List<ElementFormatPluginInfo> Plugins { get; set; } = new List<ElementFormatPluginInfo>();

        public ElementFormat() { }

        public string GetElementFieldCommonName(ElementField field) => this.GetSetting(field)?.CommonName;
        public string GetDocumentFieldCommonName(DocumentField field) => this.GetSetting(field)?.CommonName;
        public string GetElementFieldCaption(ElementField field) => this.GetSetting(field)?.Caption;
        public string GetDocumentFieldCaption(DocumentField field) => this.GetSetting(field)?.Caption;

        /// <summary>
        /// The default format: one view setting for every element and document field (NotSet and
        /// obsolete fields left out), initialized with the default visibility.
        /// </summary>
        public static ElementFormat GetCompleteDefaultElementFormat()
        {
            // Id 0 and caption "Default" match what GetDefaultElementFormatInfo reports.
            var format = new ElementFormat { Id = 0, Caption = "Default", ElementType = ElementType.Undefined };
            int order = 0;
            // Skipped members do not use up a number, so Order counts 0, 1, 2… without gaps over
            // the fields that are kept, in enum value order.
            foreach (ElementField f in Enum.GetValues(typeof(ElementField)))
            {
                if (f == ElementField.NotSet || IsObsolete(typeof(ElementField), f)) continue;
                // Every column starts 100 wide, with the enum name as both caption and common
                // name. What Initialize returns is what gets added.
                var s = new ElementFieldViewSettings { Caption = f.ToString(), CommonName = f.ToString(), Order = order++, ColumnWidth = 100 };
                format.ElementFieldViewSettings.Add(s.Initialize(f));
            }
            // Document fields get their own Order sequence, starting again at 0.
            order = 0;
            foreach (DocumentField f in Enum.GetValues(typeof(DocumentField)))
            {
                if (f == DocumentField.NotSet || IsObsolete(typeof(DocumentField), f)) continue;
                var s = new DocumentFieldViewSettings { Caption = f.ToString(), CommonName = f.ToString(), Order = order++, ColumnWidth = 100 };
                format.DocumentFieldViewSettings.Add(s.Initialize(f));
            }
            return format;
        }

        private static bool IsObsolete(Type enumType, object value)
        {
            // Looks up the enum member by its name. A value with no named member gives null and
            // counts as not obsolete.
            var member = enumType.GetField(value.ToString());
            return member != null && member.IsDefined(typeof(ObsoleteAttribute), false);
        }

        public static ElementFormatInfo GetDefaultElementFormatInfo(ElementType elementType = ElementType.Undefined)
        {
            return new ElementFormatInfo { Caption = "Default", FormatId = 0, ElementType = elementType };
        }

        public ElementFormat Clone()
        {
            // MemberwiseClone copies the scalars. The three lists are then replaced by new lists
            // holding the same items, so adding or removing entries on the clone leaves the
            // original untouched. A null list stays null.
            var clone = (ElementFormat)MemberwiseClone();
            clone.ElementFieldViewSettings = ElementFieldViewSettings?.ToList();
            clone.DocumentFieldViewSettings = DocumentFieldViewSettings?.ToList();
            clone.Plugins = Plugins?.ToList();
            return clone;
        }

        public bool Equals(ElementFormat other)
        {
            if (other is null) return false;
            // Lists are compared element by element with the items' own Equals. A null list counts
            // as empty, so null and an empty list are equal.
            return Id == other.Id && Caption == other.Caption && ElementType == other.ElementType
                && SiteId == other.SiteId && HierarchyId == other.HierarchyId
                && (ElementFieldViewSettings ?? new List<ElementFieldViewSettings>()).SequenceEqual(other.ElementFieldViewSettings ?? new List<ElementFieldViewSettings>())
                && (DocumentFieldViewSettings ?? new List<DocumentFieldViewSettings>()).SequenceEqual(other.DocumentFieldViewSettings ?? new List<DocumentFieldViewSettings>())
                && (Plugins ?? new List<ElementFormatPluginInfo>()).SequenceEqual(other.Plugins ?? new List<ElementFormatPluginInfo>());
        }

        public override bool Equals(object obj) => Equals(obj as ElementFormat);
        /// <summary>
        /// Hashes only Id, Caption and ElementType, which are part of what Equals compares, so
        /// equal formats still hash alike.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode() ^ Caption.SafeHashCodeIfNotNull() ^ ElementType.GetHashCode();

        public override string ToString()
        {
            // ToStringEx shows a null caption as <null>.
            return $"ElementFormat: Id='{Id}', Caption='{Caption.ToStringEx()}', ElementType='{ElementType}', SiteId='{SiteId}', HierarchyId='{HierarchyId}'";
        }
    }
}
