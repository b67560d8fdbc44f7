/*
 * Represents a document of the hierarchy: its fixed properties plus a dictionary of extra fields,
 * all reachable through one field-keyed indexer. Reads return the property for a fixed field and
 * otherwise look in ExtraFields. Writes go through HierarchyItemFieldValues.Set, using the value
 * type that Type derives. The common-name indexer first turns a name into a DocumentField through
 * an ElementFormat, then takes the same path. Clone returns a copy with new ExtraFields and
 * CustomStatus collections, but the extra field objects are shared with the original.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>A document of the hierarchy.</summary>
    [Serializable]
    [ProtoContract]
    [DataContract]
    public class HierarchyDocument : HierarchyItem
    {
        /// <summary>
        /// Protobuf member numbers 1 to 17 are the wire keys of these properties, so renumbering or
        /// reusing one changes how existing serialized data is read.
        /// </summary>
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public int ContentCount { get; set; }
        [DataMember, ProtoMember(3)] public int CheckoutStatus { get; set; }
        [DataMember, ProtoMember(4)] public string CheckoutName { get; set; }
        [DataMember, ProtoMember(5)] public string CheckoutMaschine { get; set; }
        [DataMember, ProtoMember(6)] public int CheckoutId { get; set; }
        [DataMember, ProtoMember(7)] public DateTime? CheckoutDate { get; set; }
        [DataMember, ProtoMember(8)] public int Version { get; set; }
        [DataMember, ProtoMember(9)] public string LastModifiedMachine { get; set; }
        [DataMember, ProtoMember(10)] public string Hash { get; set; }
        [DataMember, ProtoMember(11)] public string RelHash { get; set; }
        [DataMember, ProtoMember(12)] public int SysType { get; set; }
        [DataMember, ProtoMember(13)] public long FileSize { get; set; }
        [DataMember, ProtoMember(14)] public string Extension { get; set; }
        [DataMember, ProtoMember(15)] public string Revision { get; set; }
        [DataMember, ProtoMember(16)] public string RevisionStatus { get; set; }
        /// <summary>
        /// Holds every field the getter's switch does not name, such as the Text, Number and Date
        /// fields, keyed by DocumentField.
        /// </summary>
        [DataMember, ProtoMember(17)] public Dictionary<DocumentField, HierarchyItemExtraField> ExtraFields { get; set; }

        public HierarchyDocument()
        {
            // Created here so that a new document starts with an empty dictionary; the property is
            // still settable, which is why every reader checks it for null.
            ExtraFields = new Dictionary<DocumentField, HierarchyItemExtraField>();
        }

        /// <summary>
        /// Returns null both when ExtraFields is null and when the field has no entry, so a caller
        /// cannot tell the two cases apart.
        /// </summary>
        public HierarchyItemExtraField GetExtraField(DocumentField field)
        {
            if (ExtraFields != null && ExtraFields.TryGetValue(field, out var extraField))
                return extraField;
            return null;
        }

        /// <summary>Value of a fixed field (Text/Number/Date fields come from ExtraFields).</summary>
        public object this[DocumentField field]
        {
            get
            {
                // Each named case returns its property boxed as object. Any other field is read
                // from its extra field's GetValue, so a field that was never set yields null
                // instead of throwing.
                switch (field)
                {
                    case DocumentField.Id: return Id;
                    case DocumentField.ContentCount: return ContentCount;
                    case DocumentField.CreatorName: return CreatorName;
                    case DocumentField.CreationDate: return CreationDate;
                    case DocumentField.CheckoutStatus: return CheckoutStatus;
                    case DocumentField.CheckoutName: return CheckoutName;
                    case DocumentField.CheckoutMaschine: return CheckoutMaschine;
                    case DocumentField.Version: return Version;
                    case DocumentField.ModifiedDate: return ModifiedDate;
                    case DocumentField.ModifiedName: return ModifiedName;
                    case DocumentField.LastModifiedMachine: return LastModifiedMachine;
                    case DocumentField.Deleted: return Deleted;
                    case DocumentField.ImportName: return ImportName;
                    case DocumentField.Hash: return Hash;
                    case DocumentField.RelHash: return RelHash;
                    case DocumentField.WebDavName: return WebDavName;
                    case DocumentField.CreatorId: return CreatorId;
                    case DocumentField.SysType: return SysType;
                    case DocumentField.FileSize: return FileSize;
                    case DocumentField.Extension: return Extension;
                    case DocumentField.ItemUri: return ItemUri;
                    case DocumentField.Revision: return Revision;
                    case DocumentField.RevisionStatus: return RevisionStatus;
                    case DocumentField.ModifiedId: return ModifiedId;
                    case DocumentField.ItemStatus: return ItemStatus;
                    case DocumentField.CustomStatus: return CustomStatus;
                    case DocumentField.CheckoutId: return CheckoutId;
                    case DocumentField.CheckoutDate: return CheckoutDate;
                    default: return GetExtraField(field)?.GetValue();
                }
            }
            // ExtraFields is recreated first if it is null, so the write cannot fail on a missing
            // dictionary. Set writes to the public, non-indexer property named after the enum
            // value. For example, DocumentField.Hash sets Hash, and anything without such a
            // property lands in ExtraFields.
            set => HierarchyItemFieldValues.Set(this, field, Type(field), ExtraFields ??= new Dictionary<DocumentField, HierarchyItemExtraField>(), value);
        }

        /// <summary>Value of the field that the format names <paramref name="commonName"/> (046 Stuff.GetStatusAttribute); null if the format has no such field.</summary>
        public object this[string commonName, ElementFormat elementFormat]
        {
            get
            {
                var settings = elementFormat.GetDocumentSettings(commonName);
                // elementFormat is dereferenced without a check, so it must not be null. The field
                // found is then read through the DocumentField indexer.
                return settings == null ? null : this[settings.Field];
            }
            // 066 StepAction.PublishFinalRevision copies a field by common name onto another document; no such field: nothing set
            set
            {
                var settings = elementFormat.GetDocumentSettings(commonName);
                if (settings != null) this[settings.Field] = value;
            }
        }

        /// <summary>Column name of a field, as the view settings name it (see VisibilityMaskBuilder.Initialize).</summary>
        public static string ColumnName(DocumentField field) => field.ToString();

        /// <summary>
        /// The name prefix is checked first, ordinal and case-sensitive, so any field whose name
        /// starts with Number is Decimal. CreationDate does not start with Date, so it needs its
        /// own case below. Unlisted fields such as Hash or CheckoutName fall to String.
        /// </summary>
        public static TypeEnum Type(DocumentField field)
        {
            string name = field.ToString();
            if (name.StartsWith("Text", StringComparison.Ordinal)) return TypeEnum.String;
            if (name.StartsWith("Number", StringComparison.Ordinal)) return TypeEnum.Decimal;
            if (name.StartsWith("Date", StringComparison.Ordinal)) return TypeEnum.DateTime;
            switch (field)
            {
                case DocumentField.CreationDate:
                case DocumentField.ModifiedDate:
                case DocumentField.CheckoutDate:
                    return TypeEnum.DateTime;
                case DocumentField.Id:
                case DocumentField.ContentCount:
                case DocumentField.CheckoutStatus:
                case DocumentField.Version:
                case DocumentField.CreatorId:
                case DocumentField.SysType:
                case DocumentField.FileSize:
                case DocumentField.ModifiedId:
                case DocumentField.CheckoutId:
                    return TypeEnum.Decimal;
                case DocumentField.NotSet:
                    return TypeEnum.NotSet;
                default:
                    return TypeEnum.String;
            }
        }

        /// <summary>The document's item URI pinned to its version (the ItemURI with Version set).</summary>
        public ItemURI GetItemUriWithVersion()
        {
            // A null or empty ItemUri yields null instead of a URI.
            if (string.IsNullOrEmpty(ItemUri))
                return null;
            // A new ItemURI is parsed from the stored text on each call, so setting EidVersion
            // never changes the document's own ItemUri string.
            var uri = new ItemURI(ItemUri);
            uri.EidVersion = Version;
            return uri;
        }

        public HierarchyDocument Clone()
        {
            // MemberwiseClone copies references, so only the two collections rebuilt below are
            // independent. The extra field objects themselves, being class instances, stay shared
            // with the original.
            var clone = (HierarchyDocument)MemberwiseClone();
            clone.ExtraFields = ExtraFields != null ? new Dictionary<DocumentField, HierarchyItemExtraField>(ExtraFields) : null;
            clone.CustomStatus = CustomStatus != null ? new List<string>(CustomStatus) : null;
            return clone;
        }

        public override string ToString()
        {
            return $"HierarchyDocument: {base.ToString()}, Id='{Id}', Extension='{Extension.ToStringEx()}', Version='{Version}', FileSize='{FileSize}'";
        }
    }
}
