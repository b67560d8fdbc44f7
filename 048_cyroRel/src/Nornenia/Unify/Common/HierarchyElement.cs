/*
 * Represents a folder-like node of the hierarchy. Field access works the same way as for
 * documents: an ElementField indexer reads fixed properties or ExtraFields, and writes through
 * HierarchyItemFieldValues.Set with the type that Type returns. The node also decides which
 * element types may be nested. The Levels array orders Organization, Department, Shelf, Folder and
 * Register, and AllowedChildTypes derives the permitted children from a type's position in it.
 * Image, FolderItemUri and FolderName are kept out of serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Utils;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A folder-like node of the hierarchy.</summary>
    [Serializable]
    [ProtoContract]
    [DataContract]
    public class HierarchyElement : HierarchyItem
    {
        /// <summary>
        /// Protobuf member numbers 1 to 13 are the wire keys of these properties; renumbering one
        /// changes how stored data is read.
        /// </summary>
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public int ParentId { get; set; }
        [DataMember, ProtoMember(3)] public int SiteId { get; set; }
        [DataMember, ProtoMember(4)] public int HierarchyId { get; set; }
        [DataMember, ProtoMember(5)] public ElementType ElementType { get; set; }
        [DataMember, ProtoMember(6)] public int FormatId { get; set; }
        [DataMember, ProtoMember(7)] public HierarchySiteType SiteType { get; set; }
        [DataMember, ProtoMember(8)] public string Description { get; set; }
        [DataMember, ProtoMember(9)] public int ShareId { get; set; }
        [DataMember, ProtoMember(10)] public string ImageEID { get; set; }
        [DataMember, ProtoMember(11)] public string ImagePath { get; set; }
        [DataMember, ProtoMember(12)] public bool HasAnyChild { get; set; }
        /// <summary>
        /// Holds every field the getter's switch does not name, keyed by ElementField.
        /// </summary>
        [DataMember, ProtoMember(13)] public Dictionary<ElementField, HierarchyItemExtraField> ExtraFields { get; set; }

        /// <summary>The element's picture, loaded on the client; not serialized.</summary>
        [XmlIgnore, IgnoreDataMember]
        public System.Drawing.Image Image { get; set; }

        /// <summary>The element is the folder: its own URI and name (035 Element_MoveAsync reads the folder's FolderItemUri/FolderName).</summary>
        [XmlIgnore, IgnoreDataMember]
        public string FolderItemUri => ItemUri;
        /// <summary>
        /// Like FolderItemUri, this only mirrors a base property and has no setter, so the
        /// indexer's setter can never write through it.
        /// </summary>
        [XmlIgnore, IgnoreDataMember]
        public string FolderName => WebDavName;

        /// <summary>
        /// Starts with an empty dictionary; because the property is settable, readers still check
        /// it for null.
        /// </summary>
        public HierarchyElement()
        {
            ExtraFields = new Dictionary<ElementField, HierarchyItemExtraField>();
        }

        /// <summary>
        /// Returns null both for a null dictionary and for a missing entry.
        /// </summary>
        public HierarchyItemExtraField GetExtraField(ElementField field)
        {
            if (ExtraFields != null && ExtraFields.TryGetValue(field, out var extraField))
                return extraField;
            return null;
        }

        /// <summary>Value of a fixed field (Text/Number/Date fields come from ExtraFields).</summary>
        public object this[ElementField field]
        {
            get
            {
                // Image is returned here even though it is never serialized, so on a deserialized
                // element it reads as null until it is set again.
                switch (field)
                {
                    case ElementField.Id: return Id;
                    case ElementField.SiteId: return SiteId;
                    case ElementField.ImportName: return ImportName;
                    case ElementField.Deleted: return Deleted;
                    case ElementField.WebDavName: return WebDavName;
                    case ElementField.ElementType: return ElementType;
                    case ElementField.CreatorId: return CreatorId;
                    case ElementField.CreationDate: return CreationDate;
                    case ElementField.ModifiedDate: return ModifiedDate;
                    case ElementField.Description: return Description;
                    case ElementField.ParentId: return ParentId;
                    case ElementField.ShareId: return ShareId;
                    case ElementField.ImageEID: return ImageEID;
                    case ElementField.FormatId: return FormatId;
                    case ElementField.ItemUri: return ItemUri;
                    case ElementField.Image: return Image;
                    case ElementField.ImagePath: return ImagePath;
                    case ElementField.CreatorName: return CreatorName;
                    case ElementField.ModifiedId: return ModifiedId;
                    case ElementField.ModifiedName: return ModifiedName;
                    case ElementField.ItemStatus: return ItemStatus;
                    case ElementField.CustomStatus: return CustomStatus;
                    default: return GetExtraField(field)?.GetValue();
                }
            }
            // ExtraFields is recreated if null. Set converts the value to the property's type; for
            // an enum property a string is parsed case-insensitively, so writing "folder" to
            // ElementField.ElementType sets ElementType.Folder.
            set => HierarchyItemFieldValues.Set(this, field, Type(field), ExtraFields ??= new Dictionary<ElementField, HierarchyItemExtraField>(), value);
        }

        /// <summary>Column name of a field, as the view settings name it (see VisibilityMaskBuilder.Initialize).</summary>
        public static string ColumnName(ElementField field) => field.ToString();

        /// <summary>
        /// Names starting with Text, Number or Date decide first. ElementType, Image and
        /// CustomStatus are not listed, so they are typed String even though their properties are
        /// not strings.
        /// </summary>
        public static TypeEnum Type(ElementField field)
        {
            string name = field.ToString();
            if (name.StartsWith("Text", StringComparison.Ordinal)) return TypeEnum.String;
            if (name.StartsWith("Number", StringComparison.Ordinal)) return TypeEnum.Decimal;
            if (name.StartsWith("Date", StringComparison.Ordinal)) return TypeEnum.DateTime;
            switch (field)
            {
                case ElementField.CreationDate:
                case ElementField.ModifiedDate:
                    return TypeEnum.DateTime;
                case ElementField.Id:
                case ElementField.SiteId:
                case ElementField.ParentId:
                case ElementField.ShareId:
                case ElementField.FormatId:
                case ElementField.CreatorId:
                case ElementField.ModifiedId:
                    return TypeEnum.Decimal;
                case ElementField.NotSet:
                    return TypeEnum.NotSet;
                default:
                    return TypeEnum.String;
            }
        }

        /// <summary>
        /// The order is the depth order from top to bottom; AllowedChildTypes relies on each
        /// entry's index.
        /// </summary>
        private static readonly ElementType[] Levels = { ElementType.Organization, ElementType.Department, ElementType.Shelf, ElementType.Folder, ElementType.Register };

        /// <summary>
        /// Types that may be created below an element of the given type: every level below it, and
        /// folders and registers also below their own kind. Root takes every level.
        /// </summary>
        public static HashSet<ElementType> AllowedChildTypes(ElementType parentType)
        {
            // Root is not in Levels, so it is handled first and may hold all five levels.
            if (parentType == ElementType.Root)
                return new HashSet<ElementType>(Levels);
            // A type that is neither Root nor in Levels gets an empty set, so nothing may be
            // created below it.
            int index = Array.IndexOf(Levels, parentType);
            if (index < 0)
                return new HashSet<ElementType>();
            // Department at index 1 gives Shelf, Folder and Register. Folder at index 3 gives
            // Register, and Folder is then added back, so folders can nest.
            var result = new HashSet<ElementType>(Levels.Skip(index + 1));
            if (parentType == ElementType.Folder || parentType == ElementType.Register)
                result.Add(parentType);
            return result;
        }

        /// <summary>
        /// Builds a new set on every call.
        /// </summary>
        public static bool ChildTypeIsAllowed(ElementType parentType, ElementType childType)
        {
            return AllowedChildTypes(parentType).Contains(childType);
        }

        public HierarchyElement Clone()
        {
            // Only ExtraFields and CustomStatus are rebuilt. Image and the extra field objects are
            // shared with the original.
            var clone = (HierarchyElement)MemberwiseClone();
            clone.ExtraFields = ExtraFields != null ? new Dictionary<ElementField, HierarchyItemExtraField>(ExtraFields) : null;
            clone.CustomStatus = CustomStatus != null ? new List<string>(CustomStatus) : null;
            return clone;
        }

        public override string ToString()
        {
            return $"HierarchyElement: {base.ToString()}, Id='{Id}', ElementType='{ElementType}', FormatId='{FormatId}', SiteId='{SiteId}', SiteType='{SiteType}', Description='{Description.ToStringEx()}'";
        }
    }
}
