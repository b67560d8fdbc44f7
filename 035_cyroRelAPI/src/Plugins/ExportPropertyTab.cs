using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// Exports an property tab
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    [MetadataAttribute]
    public class ExportPropertyTab : ExportAttribute, IPropertyTabMetadata
    {
        /// <summary>
        /// Create a new instance of an ExportPropertyTab attribute
        /// </summary>
        /// <param name="tabIndex">The index of the tab</param>
        /// <param name="isDefault">If this should be default</param>
        /// <param name="name">The name of the tab</param>
        /// <param name="description">The description of the tab</param>
        /// <param name="targetHost">The type of InspectorControl it should host in</param>
        public ExportPropertyTab(int tabIndex, bool isDefault, string name, string description, params PropertyTabHost[] targetHost)
            : base(typeof(IPropertyTab))
        {
            // Only the name is required. Description may be null or empty, unlike the WPF plugin
            // exports.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Export requires a name", nameof(name));
            }

            // Only an explicit null array is rejected. Calling with no hosts gives an empty array,
            // which passes.
            if (targetHost == null)
            {
                throw new ArgumentException("At least one Host must be specified", nameof(targetHost));
            }

            TabIndex = tabIndex;
            IsDefault = isDefault;
            Name = name;
            Description = description;
            // targetHost is non-null here after the check above, so the fallback never applies.
            TargetHost = targetHost ?? Enumerable.Empty<PropertyTabHost>();
        }

        /// <summary>
        /// Gets the index of the tab
        /// </summary>
        public int TabIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this is
        /// the default tab this should be selected
        /// in case none has been selected before
        /// </summary>
        public bool IsDefault { get; private set; }

        /// <summary>
        /// Gets the name of the tab
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the description of the tab
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets or sets the valid InspectorControl this should be attached to
        /// </summary>
        public IEnumerable<PropertyTabHost> TargetHost { get; private set; }


    }
}
