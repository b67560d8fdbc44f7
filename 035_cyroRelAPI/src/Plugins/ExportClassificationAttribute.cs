using System.ComponentModel.Composition;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// <c>ExportClassificationAttribute</c> is an attribute to export your custom 
    /// classification to the unify plugin system. 
    /// You can apply this attribute to any class implementing IClassification.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class ExportClassificationAttribute : ExportAttribute, IClassificationMetadata, IPluginMetadata
    {
        /// <summary>
        /// Constructor for the <c>ExportClassificationAttribute</c> attribute.
        /// </summary>
        /// <param name="name">The name under which your classification is registered.</param>
        /// <param name="description">A description of what your classification character will do.</param>
        /// <exception cref="ArgumentNullException">If name or description is null, an <c>ArgumentNullException</c> will be thrown.</exception>
        public ExportClassificationAttribute(string name, string description) : base(typeof(IClassification))
        {
            // Only null is rejected here. An empty name or description is accepted, unlike
            // ExportExtraAttributeEditorControl, which also rejects empty names.
            this.Name = name ?? throw new ArgumentNullException(nameof(name), "Export requires a name");
            this.Description = description ?? throw new ArgumentNullException(nameof(description), "Export requires a description");
        }

        /// <inheritdoc cref="IClassificationMetadata.Name"/>
        public string Name { get; }

        /// <inheritdoc cref="IPluginMetadata.Description"/>
        public string Description { get; }
    }
}
