/*
 * Gives WPF attribute editors shared services by forwarding to a BaseEditorControl that is
 * attached later through SetBase. Scope, ImageUtilsWPF and the required and readonly checks all go
 * through Base, so each throws until SetBase has run. Subclasses supply only the control for an
 * attribute definition.
 */
namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    using cyroRel.API.Plugins;
    using Serilog;
    using System;
    using System.Windows.Controls;
    using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;
    using Nornenia.Unify.Common;

    public abstract class BaseEditorControlWpf : IBaseServices, IExtraAttributeEditorWpf, IBaseEditorControlWpf
    {
        protected readonly ILogger _log;
        private BaseEditorControl _base;
        private IImageUtilsWPF _imageUtilsWpf;

        protected BaseEditorControlWpf()
        {
            // The logger is tagged with the concrete subclass type, not this abstract class.
            _log = Log.ForContext(GetType());
        }

        public BaseEditorControl Base => _base
            ?? throw new InvalidOperationException("Base is not set! Ensure that the base class locates this class and sets the Base property.");

        void IBaseEditorControlWpf.SetBase(BaseEditorControl baseEditorControl)
        {
            _base = baseEditorControl;
        }

        public IExtraAttributesScope Scope => Base.Scope;

        /// <summary>
        /// Created on first access from the scope's provider and cached after that, so Base must
        /// already be set.
        /// </summary>
        public IImageUtilsWPF ImageUtilsWPF => _imageUtilsWpf ?? (_imageUtilsWpf = new ImageUtilsWPF(Scope.Provider));

        public abstract object GetFactoryControl(ExtraAttributeDefinition attributeDefinition);

        protected bool IsRequired(ExtraAttributeDefinition attributeDefinition)
        {
            return Base.IsRequired(attributeDefinition);
        }

        protected bool IsReadonly(ExtraAttributeDefinition attributeDefinition)
        {
            return Base.IsReadonly(attributeDefinition);
        }
    }
}
