/*
 * Declares how breadcrumb builders are created from an extended provider, with separate switches
 * for provider and builder caching.
 */
using System;

namespace cyroRel.API.Breadcrumb
{
    public interface IBreadcrumbBuilderExFactory
    {
        BreadcrumbBuilderFactoryExResult Create(IBreadcrumbProviderEx provider, bool withProviderCache = true, bool withBuilderCache = true);

        /// <summary>
        /// Obsolete with error set to true, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Only useful at design time", true)]
        BreadcrumbBuilderFactoryExResult CreateForDesign(bool withProviderCache, bool withBuilderCache);
    }
}
