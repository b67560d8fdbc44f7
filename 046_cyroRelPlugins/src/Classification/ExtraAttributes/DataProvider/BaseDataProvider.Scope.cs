using cyroRel.API;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    public abstract partial class BaseDataProvider
    {
        /// <summary>The provider and UI state of the scope given to Initialize (the generation-B
        /// data providers read these).</summary>
        protected IHierarchyProvider Provider => Scope.Provider;
        protected IUIStateService UiStateInstance => Scope.UiStateInstance;
    }
}
