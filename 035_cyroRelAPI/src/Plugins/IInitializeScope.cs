/*
 * The bundle passed to IExtraAttributeEditor.Initialize: read-only services and the rules loader,
 * settable current form state (form dictionary, element format, item), and name-keyed editor and
 * data provider instances.
 */
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;
using System.Collections.Generic;

namespace cyroRel.API.Plugins
{
  public interface IInitializeScope
  {
    IHierarchyProvider Provider { get; }
    IUIStateService UiStateInstance { get; }
    IEventAggregator EventAggregator { get; }
    IValidationRulesLoader ValidationRulesLoader { get; }
    ObservableDictionary<string, object> FormDict { get; set; }
    ElementFormat CurrentElementFormat { get; set; }
    HierarchyItem CurrentHierarchyItem { get; set; }
    Dictionary<string, IExtraAttributeEditor> EditorInstances { get; }
    Dictionary<string, IExtraAttributeDataProvider> DataProviderInstances { get; }
  }
}
