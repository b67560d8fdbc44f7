/*
 * Supplies a display name read from a resource class's ResourceManager through Localize, using the
 * stored resource type and resource name.
 */
using System;
using System.ComponentModel;

namespace cyroRel.Utils.Localizations
{
    public class DisplayNameLocalizedAttribute : DisplayNameAttribute
    {
        public string ResourceName { get; }

        public Type ResourceType { get; }

        public DisplayNameLocalizedAttribute()
        {
            
        }

        public DisplayNameLocalizedAttribute(Type resourceType, string resourceName) :base(resourceType.Localize(resourceName))
        {
            ResourceName = resourceName;
            ResourceType = resourceType;
        }

        /// <summary>
        /// Each read repeats the lookup rather than returning the text given to the base
        /// constructor, so the result follows the current UI culture at read time.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return ResourceType.Localize(ResourceName);
            }
        }
    }
}
