/*
 * Marks a class as a MEF export under the IArchiveSuggestionWpf contract, tied to a base archive
 * suggestion type. The constructor checks that base type and fills any missing name or description
 * from the base type's attributes through the shared lookup in ExportClassificationWpfAttribute.
 * It then throws if either value is still empty.
 */
using System;
using System.ComponentModel.Composition;

namespace cyroRel.API.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class ArchiveSuggestionWpfAttribute : ExportAttribute, IArchiveSuggestionWpfMetadata
    {
        public ArchiveSuggestionWpfAttribute(Type baseEditorType, string name = null, string description = null)
            : base(typeof(IArchiveSuggestionWpf))
        {
            if (baseEditorType == null)
            {
                throw new ArgumentNullException(nameof(baseEditorType), "Export requires a base editor type");
            }

            // IsAssignableFrom accepts the interface itself and any class or interface
            // implementing IArchiveSuggestion; any other type throws before the name lookup runs.
            if (!typeof(IArchiveSuggestion).IsAssignableFrom(baseEditorType))
            {
                throw new ArgumentException($"The base editor type must implement {typeof(IArchiveSuggestion)}", "baseEditorType");
            }

            (name, description) = ExportClassificationWpfAttribute.FindNameAndDescription<IArchiveSuggestionMetadata>(baseEditorType, name, description);

            if (name == null||string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Export requires a name", nameof(name));
            }

            if (description == null || string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Export requires a description", nameof(description));
            }

            // Because the class is a MetadataAttribute, MEF exposes Name, Description and Base as
            // the export's metadata.
            Base = baseEditorType;
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }

        public Type Base { get; }
    }
}
