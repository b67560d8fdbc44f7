/*
 * Declares a WPF classification plugin contract. It is initialized with a hierarchy provider, UI
 * state service, event aggregator and a shared IDocAttributeBase view model, and it exposes hooks
 * before and after document attribute updates.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.ComponentModel.Composition.Hosting;
using Prism.Events;
using cyroRel.API.Plugins;
using cyroRel.API;
using cyroRel.API.FrameworkExtensions;
using Nornenia.Unify.Common;

namespace mtw_desktop.Model
{
    public interface IDocAttributesUI : IClassificationWpf
    {
        void InitializeEx(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator EventAggregator, IDocAttributeBase baseViewModel);

        SubscriptionToken BeforeUpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc);

        /// <summary>
        /// Its parameter has the same type as the token BeforeUpdateDocAttributes returns.
        /// </summary>
        object AfterUpdateDocAttributes(SubscriptionToken subtoken);
    }
}
