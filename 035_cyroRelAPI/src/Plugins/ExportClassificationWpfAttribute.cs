/*
 * Marks a class as a MEF export under the IClassificationWpf contract, tied to a base
 * classification type. It also holds the name and description lookup that the other WPF export
 * attributes share. The constructor validates the base type and lets FindNameAndDescription fill
 * any missing name or description from that type's own attributes, appending a suffix. It then
 * throws if either value is still empty.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace cyroRel.API.Plugins
{
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class ExportClassificationWpfAttribute : ExportAttribute, IClassificationWpfMetadata
    {

        /// <summary>
        /// Suffix appended to borrowed values, so a base attribute named "Sorter" yields "Sorter
        /// (WPF)" here.
        /// </summary>
        internal const string defaultExtension = " (WPF)";

        public ExportClassificationWpfAttribute(Type baseType, string name = null, string description = null)
            : base(typeof(IClassificationWpf))
        {
            if (baseType == null)
            {
                throw new ArgumentNullException(nameof(baseType), "Export requires a base type");
            }

            // Any type that is not IClassification or an implementation of it is rejected before
            // attributes are read.
            if (!typeof(IClassification).IsAssignableFrom(baseType))
            {
                throw new ArgumentException($"The base editor type must implement {typeof(IClassification)}", nameof(baseType));
            }

            (name, description) = FindNameAndDescription<ExportClassificationAttribute>(baseType, name, description,defaultExtension);

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name), "Export requires a name");
            }

            if (string.IsNullOrEmpty(description))
            {
                throw new ArgumentNullException(nameof(name), "Export requires a description");
            }

            Base = baseType;
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }

        public Type Base { get; }

        /// <summary>
        /// Caller values that are non-empty are returned unchanged. Each missing value is filled on
        /// its own, first from attributes of type T on the base type, then from
        /// ExportMetadataAttribute entries keyed "Name" or "Description". Inherited attributes are
        /// included.
        /// </summary>
        internal static (string,string) FindNameAndDescription<T>(Type baseType,string name,string description,string extension= defaultExtension) where T:IPluginMetadata
        {
            if (string.IsNullOrEmpty(name)|| string.IsNullOrEmpty(description))
            {
                // Check if the base type is decorated with a T attribute and
                // get the description and name from there when appropriate.
                object[] attributes = baseType.GetCustomAttributes(true);
                if(string.IsNullOrEmpty(name)|| string.IsNullOrEmpty(description))
                    foreach (var attr in attributes.OfType<T>())
                    {
                        // With a non-empty suffix, a filled value is never empty again, so the
                        // first matching attribute sets each value and later ones leave it as is.
                        if (string.IsNullOrEmpty(name))
                        {
                            name = attr.Name + extension;
                        }

                        if (string.IsNullOrEmpty(description))
                        {
                            description = attr.Description + extension;
                        }
                    }

                // Runs only if the T attributes left a value empty; metadata keys other than Name
                // and Description are ignored.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(description))
                foreach (var attr in attributes.OfType<ExportMetadataAttribute>())
                {
                    if (string.IsNullOrEmpty(name) && string.Equals("Name", attr.Name))
                    {
                        name = attr.Value?.ToString()+extension;
                    }

                    if (string.IsNullOrEmpty(description) && string.Equals("Description", attr.Name))
                    {
                        description = attr.Value?.ToString() + extension;
                    }
                }
            }

            // Either value may still be null or empty here; callers decide whether that is an
            // error.
            return (name,description);
        }
    }
}
