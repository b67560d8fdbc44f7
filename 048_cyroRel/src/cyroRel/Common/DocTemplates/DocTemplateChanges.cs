using System;
using System.Runtime.Serialization;

namespace cyroRel.Common.DocTemplates
{
    [Flags]
    [DataContract]
    public enum DocTemplateChanges : uint
    {
        /// <summary>
        /// Unchanged is implicitly 0, meaning no flags are set.
        /// </summary>
        [EnumMember]
        Unchanged,

        // mask for changes of doc template
        ChangedMask = 0x0000FFFF,

        [EnumMember]
        DocTemplateCreated = 0x00000001,

        [EnumMember]
        DocTemplateChanged = 0x00000002,

        [EnumMember]
        DocTemplateDeleted = 0x00000004,

        [EnumMember]
        HierarchyDocumentChanged = 0x00000008,

        // mask for none changes of doc template
        NotChangedMask = 0xFFFF0000,

        [EnumMember]
        DocTemplateNotFound = 0x00010000,

        [EnumMember]
        DocTemplateNotCreated = 0x00020000,

        [EnumMember]
        DocTemplateHasHierarchyDocuments = 0x00040000,
        // member cyroRel.Plugins.WPF (066) names (ConvertToTemplateCommandAction: marks an existing template)
        [EnumMember]
        TemplateDefinition = 0x00080000,
    }
}
