// The built version of BaseEditorControl is BaseEditorControl.3.cs (generation B, which the web server compiles
// against: Initialize(provider, uiState, eventAggregator, attributes, item), static _imageUtils). IExtraAttributeEditor
// (generation A) also asks for Initialize(IInitializeScope), and the WPF plug-ins read Base.Scope: these two members
// come from the other version, BaseEditorControl.cs, and hand the scope on to the generation-B Initialize.
using System;
using cyroRel.API.Plugins;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public abstract partial class BaseEditorControl
    {
        private IExtraAttributesScope _scope;

        /// <summary>The scope given to Initialize(IInitializeScope); throws before that.</summary>
        public IExtraAttributesScope Scope => _scope ?? throw new InvalidOperationException("Scope is not initialized!");

        public virtual void Initialize(IInitializeScope scope)
        {
            // The cast throws InvalidCastException if the scope does not implement IExtraAttributesScope.
            _scope = (IExtraAttributesScope)scope;
            ExtraAttributesStatics.InitializeScope(Scope);
            Initialize(scope.Provider, scope.UiStateInstance, scope.EventAggregator, _scope.CurrentConfig?.Attributes, scope.CurrentHierarchyItem);
        }
    }
}
