/*
 * Declares two contracts. IDocAttributeBase is a shared view model that exposes a tokenizer,
 * source properties and the fields changed last. IDocAttributesUI is a classification UI that is
 * initialized with that view model. An update is bracketed by calling BeforeUpdateDocAttributes
 * and then passing its subscription token to AfterUpdateDocAttributes.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.ComponentModel;
using cyroRel.API;
using cyroRel.Common;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.DocAttributes
{
    public interface IDocAttributeBase
    {
        List<string> lastDocFieldsChanged { get; }
        TokenizerEx tokenizer { get; }
        Dictionary<string, object> sourceProperties { get; }

        /// <summary>
        /// changedFieldCommonName is optional and defaults to null.
        /// </summary>
        void UpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc,
                                 string changedFieldCommonName = null);

        void RaisePropertyChanged(System.Func<PropertyChangedEventArgs> pcea);
        bool GetCurrentConfig(ElementFormat elementFormat);
    }

    public interface IDocAttributesUI : IClassificationWpf
    {
        void InitializeEx(IHierarchyProvider provider, IUIStateService uiStateInstance,
                          IEventAggregator EventAggregator, IDocAttributeBase baseViewModel);

        SubscriptionToken BeforeUpdateDocAttributes(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyDocument doc);
        object AfterUpdateDocAttributes(SubscriptionToken subtoken);
    }
}
