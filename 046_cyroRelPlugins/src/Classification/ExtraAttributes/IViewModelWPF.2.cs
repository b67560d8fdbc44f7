using cyroRel.API;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
    /// <summary>
    /// WPF side of an extra-attribute plugin.
    /// </summary>
    public interface IViewModelWPF
    {
        /// <summary>
        /// The base view model must be set before the view is used.
        /// </summary>
        void SetBase(ViewModel value);

        /// <summary>
        /// Supplies the services that the views below depend on.
        /// </summary>
        void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator);

        /// <summary> should return the Config Window
        /// As Control-Only, not inside a new window
        /// In MVVM release, we're only exposing content</summary>
        /// <param name="pluginInfo">Is ElementFormatPluginInfo if this dialog is invoked from unify classification</param>
        object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo);

        /// <summary>
        /// Composes the view of the Plugin. There are two view modes: ViewMode and EditMode.
        /// The ViewMode is used to present the content of an element format. ViewMode is directly activated after the loading of the picker.
        /// The EditMode is similar to ViewMode, but allows to edit and save settings the element. The ViewMode can be activated by the uimode parameter.
        /// </summary>
        /// <param name="elementFormat">The metadata of the element format</param>
        /// <param name="hierarchyItem">The metadata of the item. This provides access to element and document metadata</param>
        /// <param name="mode">The Mode the view is invoked under</param>
        /// <remarks>This method is called on every element formats for each view mode</remarks>
        object CreateViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem, ModelMode mode);

        /// <summary>
        /// Triggers a standard save of data back into its underlying structure
        /// </summary>
        void ExtractCurrentData();
    }
}
