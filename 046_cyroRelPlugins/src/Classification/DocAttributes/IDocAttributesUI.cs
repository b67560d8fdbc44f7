/*
 * UI contract for document attributes, initialized with provider, UI state, event aggregator and a
 * base view model. BeforeUpdateDocAttributes returns a subscription token that
 * AfterUpdateDocAttributes later receives back.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public interface IDocAttributesUI : IClassificationWpf
    {
        void InitializeEx(IHierarchyProvider provider, IUIStateService uiStateInstance,
            IEventAggregator EventAggregator, IDocAttributeBase baseViewModel);

        SubscriptionToken BeforeUpdateDocAttributes(HierarchyElement parentHierarchyElement,
            ElementFormat elementFormat, HierarchyDocument doc);
        object AfterUpdateDocAttributes(SubscriptionToken subtoken);
    }
}
