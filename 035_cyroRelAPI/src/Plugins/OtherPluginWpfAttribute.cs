/*
 * Marks a class as a MEF export under the IOtherPluginWpf contract, tied to a base plugin type
 * implementing IOtherPlugin. The constructor validates that type and borrows any missing name or
 * description from it via ExportClassificationWpfAttribute.FindNameAndDescription, with the "
 * (WPF)" suffix. It then requires both values to be non-empty.
 */
using System;
using System.ComponentModel.Composition;

namespace cyroRel.API.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class OtherPluginWpfAttribute : ExportAttribute, IOtherPluginWpfMetadata
    {
        public OtherPluginWpfAttribute(Type baseEditorType, string name = null, string description = null)
            : base(typeof(IOtherPluginWpf))
        {
            if (baseEditorType == null)
            {
                throw new ArgumentNullException(nameof(baseEditorType), "Export requires a base editor type");
            }

            // Only IOtherPlugin or its implementations pass; other types throw before attributes
            // are read.
            if (!typeof(IOtherPlugin).IsAssignableFrom(baseEditorType))
            {
                throw new ArgumentException($"The base editor type must implement {typeof(IOtherPlugin)}", "baseEditorType");
            }

            (name, description) = ExportClassificationWpfAttribute.FindNameAndDescription<IOtherPluginMetadata>(baseEditorType, name, description);

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Export requires a name", nameof(name));
            }

            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentException("Export requires a description", nameof(description));
            }

            // These properties become MEF export metadata through MetadataAttribute.
            Base = baseEditorType;
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }

        public Type Base { get; }
    }
}
