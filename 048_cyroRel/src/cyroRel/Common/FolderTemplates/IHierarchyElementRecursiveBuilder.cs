/*
 * Asynchronously turns a hierarchy folder into a recursive template element, which may be null; it
 * accepts an optional cancellation token.
 */
using cyroRel.Plugins.CommandAction.FolderTemplates;
using System.Threading;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.Common.FolderTemplates
{
    public interface IHierarchyElementRecursiveBuilder
    {
        Task<HierarchyElementRecursive?> CreateTemplateElement(HierarchyElement folder, CancellationToken cancellationToken = default);
    }
}
