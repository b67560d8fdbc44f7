/*
 * Creates AutoIdGenerator instances that share the hierarchy provider given here; a null provider
 * is rejected at construction.
 */
using System;

using cyroRel.API;
using cyroRel.Common.DocTemplates;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class AutoIdGeneratorFactory : IAutoIdGeneratorFactory
    {
        private readonly IHierarchyProvider _hierarchyProvider;

        public AutoIdGeneratorFactory(IHierarchyProvider hierarchyProvider)
        {
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        }

        /// <summary>
        /// Each call returns a new, uninitialized generator that needs Initialize before use.
        /// </summary>
        public IAutoIdGenerator Create()
        {
            return new AutoIdGenerator(_hierarchyProvider);
        }
    }
}
