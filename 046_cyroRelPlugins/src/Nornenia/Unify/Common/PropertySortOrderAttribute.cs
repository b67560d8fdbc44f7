using System;

namespace Nornenia.Unify.Common
{
    /// <summary>Position of a configuration property when the properties are listed (lower first).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class PropertySortOrderAttribute : Attribute
    {
        public PropertySortOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
