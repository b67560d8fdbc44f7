/*
 * Declares a classification UI that creates a button for an element format and hierarchy item.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.JobQueue
{
    public interface IJobQueueUI : IClassificationWpf
    {
        object CreateButton(ElementFormat elementFormat, HierarchyItem hierarchyItem);
    }
}
