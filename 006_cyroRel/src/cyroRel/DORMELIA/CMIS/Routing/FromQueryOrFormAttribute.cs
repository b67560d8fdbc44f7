/*
 * Marks a property or parameter so model binding hands it to QueryOrFormBinder.
 */
namespace cyroRel.DORMELIA.CMIS.Routing
{
    using System;
    using Microsoft.AspNetCore.Mvc;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class FromQueryOrFormAttribute : ModelBinderAttribute
    {
        public FromQueryOrFormAttribute()
            : base(typeof(QueryOrFormBinder))
        {
        }
    }
}
