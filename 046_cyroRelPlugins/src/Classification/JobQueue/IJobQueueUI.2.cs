/*
 * Classification UI contract that creates a button object for an element format and hierarchy
 * item.
 */
using Nornenia.Unify.Common;
using cyroRel.API.Plugins;
using cyroRel.API;

namespace cyroRel.Plugins.Classification.JobQueue
{
    public interface IJobQueueUI : IClassificationWpf
    {
        object CreateButton(ElementFormat elementFormat, HierarchyItem hierarchyItem);
    }
}
