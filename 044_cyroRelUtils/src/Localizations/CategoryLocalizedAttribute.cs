/*
 * Lets a property's category text come from a resource class's ResourceManager: the stored type
 * and resource name go through Localize once in the constructor and again whenever the category is
 * localized.
 */
using System;
using System.ComponentModel;

namespace cyroRel.Utils.Localizations
{
    public class CategoryLocalizedAttribute : CategoryAttribute
    {
        public string ResourceName { get; }

        public Type ResourceType { get; }

        public CategoryLocalizedAttribute()
        {
            
        }

        public CategoryLocalizedAttribute(Type resourceType, string resourceName) :base(resourceType.Localize(resourceName))
        {
            ResourceName = resourceName;
            ResourceType = resourceType;
        }

        /// <summary>
        /// The incoming value is ignored and the resource is read again from the stored type and
        /// name.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return ResourceType.Localize(ResourceName);
        }
    }
}
