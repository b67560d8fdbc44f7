using System;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public abstract partial class BaseEditorControl
    {
        private IExtraAttributesScope _scope;

        /// <summary>The scope given to Initialize(IInitializeScope); throws before that.</summary>
        public IExtraAttributesScope Scope => _scope ?? throw new InvalidOperationException("Scope is not initialized!");

        /// <summary>
        /// The initialization IExtraAttributeEditor asks for: keeps the scope (the WPF plug-ins read it as Scope) and
        /// hands it on to Initialize(provider, uiState, eventAggregator, attributes, item).
        /// </summary>
        public virtual void Initialize(IInitializeScope scope)
        {
            // The cast throws InvalidCastException if the scope does not implement IExtraAttributesScope.
            _scope = (IExtraAttributesScope)scope;
            ExtraAttributesStatics.InitializeScope(Scope);
            Initialize(scope.Provider, scope.UiStateInstance, scope.EventAggregator, _scope.CurrentConfig?.Attributes, scope.CurrentHierarchyItem);
        }
    }
}
