using System.ComponentModel.Composition;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// <c>ExportExtraAttributeEditorControl</c> is an attribute you can use to export your <c>IExtraAttributeEditor</c> and offer it to the hierarchy.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    [MetadataAttribute]
    public class ExportExtraAttributeEditorControl : ExportAttribute, IExtraAttributeEditorMetadata, IPluginMetadata
    {
        /// <summary>
        /// Also used by the WPF export attribute, which appends " (WPF)" to it to form its own
        /// fallback "No Description (WPF)".
        /// </summary>
        internal const string defaultDescription = "No Description";

        /// <summary>
        /// Constructor for the <c>ExportExtraAttributeEditorControl</c> attribute.
        /// </summary>
        /// <param name="name">The name under which your classification editor is registered.</param>
        /// <param name="description">An optional description of what your editor character will do.</param>
        /// <param name="configTypes">An optional list of types to be presented in the <see cref="SettingsRegistration"/>.</param>
        /// <exception cref="ArgumentException">If no <c>name</c> is provided, an <c>ArgumentException</c> will be thrown.</exception>
        public ExportExtraAttributeEditorControl(string name, string description = defaultDescription, params Type[] configTypes) : base(typeof(IExtraAttributeEditor))
        {
            // Null and empty names both fail. The description default applies only when the
            // argument is omitted, so an explicit null description is kept.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Export requires a name", nameof(name));
            }
            // When no config types are given, params yields an empty array, not null.
            ConfigTypes = configTypes;
            Name = name;
            Description = description;
        }

        /// <inheritdoc cref="IExtraAttributeEditorMetadata.Name"/>
        public string Name { get; private set; }

        /// <inheritdoc cref="IPluginMetadata.Description"/>
        public string Description { get; private set; }

        /// <inheritdoc cref="IExtraAttributeEditorMetadata.ConfigTypes"/>
        public Type[] ConfigTypes { get; private set; }
    }

    /// <summary>
    /// <c>ExportExtraAttributeEditorControlWpfAttribute</c> is an attribute you can use to export your <c>IExtraAttributeEditorWpf</c> and offer it to the hierarchy.
    /// </summary>
    /// <remarks>
    /// The name (and description) need to be configured as well as the base editor for wpf editors for this specific extra attribute editor. This way, each setting can have its own wpf editor implementation, but all will share the non-wpf editor if needed.<br/>
    /// <i>(This may be needed by the Hierarchy to block a process or something like that.)</i>
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class ExportExtraAttributeEditorControlWpfAttribute : ExportAttribute, IExtraAttributeEditorWpfMetadata, IPluginMetadata
    {
        /// <summary>
        /// Constructor for the <c>ExportExtraAttributeEditorControlWpfAttribute</c> attribute.
        /// </summary>
        /// <param name="name">The name under which your classification editor is registered. If <c>null</c>, the associated <c>IExtraAttributeEditor</c> name is taken.</param>
        /// <param name="description">The description of your classification editor. If <c>null</c>, the associated <c>IExtraAttributeEditor</c> description is taken.</param>
        /// <param name="baseEditorType"> The base editor type that this Wpf editor is associated to. It needs to be including its name space.</param>
        public ExportExtraAttributeEditorControlWpfAttribute(Type baseEditorType, string? name = null, string? description = null) : base(typeof(IExtraAttributeEditorWpf))
        {
            // Checked before the lookup, since the lookup needs the type.
            if (baseEditorType == null)
            {
                throw new ArgumentNullException(nameof(baseEditorType), "Export requires a base editor type");
            }

            // The base type must implement IExtraAttributeEditor; only then can its
            // ExportExtraAttributeEditorControl supply the name and description.
            if (!typeof(IExtraAttributeEditor).IsAssignableFrom(baseEditorType))
            {
                throw new ArgumentException($"The base editor type must implement {typeof(IExtraAttributeEditor)}", nameof(baseEditorType));
            }

            (name, description) = ExportClassificationWpfAttribute.FindNameAndDescription<ExportExtraAttributeEditorControl>(
                                        baseType: baseEditorType, 
                                        name: name, 
                                        description: description, 
                                        extension: " (WPF)"
                                        );

            // The name check runs after the lookup, so a null name can still come from the base
            // editor's export. It throws only if neither gives one.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Export requires a name", nameof(name));
            }

            // Fallback when neither the argument nor the base editor gives a description.
            if (String.IsNullOrEmpty(description))
            {
                description = ExportExtraAttributeEditorControl.defaultDescription + " (WPF)";
            }
            Base = baseEditorType;
            Name = name;
            Description = description;
        }

        /// <inheritdoc cref="IExtraAttributeEditorWpfMetadata.Name"/>
        public string Name { get; }

        /// <inheritdoc cref="IPluginMetadata.Description"/>
        public string Description { get; }

        /// <inheritdoc cref="IExtraAttributeEditorWpfMetadata.Base"/>
        public Type Base { get; }
    }

}
