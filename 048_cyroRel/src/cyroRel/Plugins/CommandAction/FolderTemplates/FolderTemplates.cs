/*
 * Holds the older shape of a folder template so previously serialized templates can still be
 * loaded. FolderTemplate pairs a name, icon, description, target folder name and user lists with a
 * root HierarchyElementRecursive and exposes them through explicit IFolderTemplateVisual members.
 * HierarchyElementRecursive extends HierarchyElement with a default-ACL flag, assigned rights,
 * security rules and child elements, forming a tree. A node is built from an existing
 * HierarchyElement through copyValues, and Clone copies a whole subtree. The OptionalField markers
 * let serialized data written before those fields existed still deserialize.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using cyroRel.Common.FolderTemplates;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
    [Serializable]
    [Obsolete("Migrated to cyroRel.Common.FolderTemplates.FolderTemplate: This class only exists for migrating old templates")]
    [DebuggerDisplay("FolderTemplate: {Name}, Folder: {Folder}")]
    public class FolderTemplate : IFolderTemplateVisual
    {
        /// <summary>
        /// When older serialized data lacks this field, deserialization leaves it null.
        /// </summary>
        [OptionalField(VersionAdded = 1)]
        public string TargetFolderName;

        [OptionalField(VersionAdded = 1), XmlArray(IsNullable = true)]
        public List<MessageRecipientById> TargetUsers;
        [OptionalField(VersionAdded = 1), XmlArray(IsNullable = true)]
        public List<MessageRecipientById> Owners;

        public FolderTemplate()
        {
        }

        [XmlIgnore]
        string IFolderTemplateVisual.Name { get => Name; set => Name=value; }
        [XmlIgnore]
        string IFolderTemplateVisual.TargetFolderName { get => TargetFolderName; set => TargetFolderName = value; }
        /// <summary>
        /// Falls back to ElementType.Undefined when no root folder is set.
        /// </summary>
        [XmlIgnore]
        ElementType IFolderTemplateVisual.ElementType => Folder?.ElementType ?? ElementType.Undefined;
        [XmlIgnore]
        List<MessageRecipientById> IFolderTemplateVisual.TargetUsers => TargetUsers;
        [XmlIgnore]
        List<MessageRecipientById> IFolderTemplateVisual.Owners => Owners;

        public string Icon { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public HierarchyElementRecursive Folder { get; set; }
    }

    [Serializable]
    public class HierarchyElementRecursive : HierarchyElement
    {
        [OptionalField(VersionAdded = 3)]
        public bool DefaultAcl;
        [OptionalField(VersionAdded = 1), XmlArray(IsNullable = true)]
        public List<AssignedRights> Rights;
        [OptionalField(VersionAdded = 2), XmlArray(IsNullable = true)]
        public List<SecurityRuleDefinition> Rules;
        [XmlArray(IsNullable = false)]
        public List<HierarchyElementRecursive> Children { get; set; }

        /// <summary>
        /// Used by Clone to create an empty node before copying values into it.
        /// </summary>
        private HierarchyElementRecursive() { }

        public HierarchyElementRecursive(HierarchyElement elem, bool defaultAcl, List<AssignedRights> rights = null,
            List<SecurityRuleDefinition> rules = null, bool includeAttributes = true)
        {
            // copyValues also resets Children to an empty list, so the new node starts without
            // children whatever elem holds.
            copyValues(elem);
            // With includeAttributes false the description is empty and ExtraFields is an empty
            // dictionary, not null.
            Description = includeAttributes ? elem.Description : string.Empty;
            ExtraFields = includeAttributes ? elem.ExtraFields : new Dictionary<ElementField, HierarchyItemExtraField>();
            DefaultAcl = defaultAcl;
            // The passed rights and rules lists are stored as given, not copied, so later changes
            // by the caller show up here.
            Rights = rights;
            Rules = rules;
        }

        public HierarchyElementRecursive Clone()
        {
            var clone = new HierarchyElementRecursive();
            clone.copyValues(this);
            clone.Description = Description;
            // The dictionary is a new container holding the same entries, so the clone can add or
            // remove fields without affecting the source.
            clone.ExtraFields = ExtraFields != null ? new Dictionary<ElementField, HierarchyItemExtraField>(ExtraFields) : null;
            // Replaces the empty list set by copyValues; children are cloned recursively, so the
            // whole subtree is independent, and a null Children stays null.
            clone.Children = Children != null ? Children.Select(child => child.Clone()).ToList() : null;
            clone.DefaultAcl = DefaultAcl;
            // New lists with the same items: adding or removing rights on the clone leaves the
            // source alone, but the AssignedRights objects themselves are shared.
            clone.Rights = Rights != null ? new List<AssignedRights>(Rights) : null;
            clone.Rules = Rules != null ? new List<SecurityRuleDefinition>(Rules) : null;
            return clone;
        }

        /// <summary>
        /// Copies only base HierarchyElement fields; Description, ExtraFields, DefaultAcl, Rights
        /// and Rules are left to the caller.
        /// </summary>
        internal void copyValues(HierarchyElement elem)
        {
            HasAnyChild = elem.HasAnyChild;
            WebDavName = elem.WebDavName;
            ItemUri = elem.ItemUri;
            ElementType = elem.ElementType;
            SiteId = elem.SiteId;
            SiteType = elem.SiteType;
            FormatId = elem.FormatId;
            ItemStatus = elem.ItemStatus;
            CustomStatus = elem.CustomStatus;
            CustomStatus = elem.CustomStatus;
            Deleted = elem.Deleted;
            CreatorId = elem.CreatorId;
            CreatorName = elem.CreatorName;
            Children = new List<HierarchyElementRecursive>();
        }
    }

    /// <summary>
    /// Pairs one security rule with the list of rights assigned under it.
    /// </summary>
    [Serializable]
    public class SecurityRuleDefinition
    {
        public SecurityRule Rule;
        [XmlArray]
        public List<AssignedRights> Rights;
    }
}
