/*
 * Defines the abstract base for WPF attribute editors. Shared services are reached through a
 * BaseEditorControl that is attached later via the explicit SetBase call. IsInitialized and
 * Provider return false or null until that attachment. The other forwarding members dereference
 * Base directly, so SetBase must come first. Subclasses supply only GetFactoryControl.
 */
using System.Windows.Controls;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;
using log4net;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    /// <summary>
    /// Base class for WPF editor controls
    /// </summary>
    public abstract class BaseEditorControlWpf: IBaseServices, IExtraAttributeEditorWpf, IBaseEditorControlWpf
    {
        /// <summary>
        /// GetType() returns the runtime subclass, so each derived editor logs under its own type
        /// name and not under this base class.
        /// </summary>
        protected readonly ILog _log;
        private IImageUtilsWPF _imageUtilsWpf;

        protected BaseEditorControlWpf ()
        {
            _log = LogManager.GetLogger(GetType());
        }

        #region Members strictly for this class

        public BaseEditorControl Base { get; private set; }

        /// <summary>
        /// Explicit interface implementation: Base can only be assigned through an
        /// IBaseEditorControlWpf reference, not through the class's public surface.
        /// </summary>
        void IBaseEditorControlWpf.SetBase(BaseEditorControl baseEditorControl)
        {
            Base = baseEditorControl;
        }

        #endregion

        #region Members from Base

        /// <summary>
        /// Null-conditional with a false fallback, so this can be queried before SetBase without
        /// throwing.
        /// </summary>
        public bool IsInitialized => Base?.IsInitialized ?? false;

        public IHierarchyProvider Provider => Base?.Provider;

        /// <summary>
        /// UiStateInstance, EventAggregator, ImageUtils, IsRequired and IsReadonly all dereference
        /// Base directly, so SetBase must have been called or a NullReferenceException follows.
        /// </summary>
        public IUIStateService UiStateInstance => Base.UiStateInstance;

        public IEventAggregator EventAggregator => Base.EventAggregator;

        public IImageUtils ImageUtils => Base.ImageUtils;

        public IImageUtilsWPF ImageUtilsWPF
        {
	        get
	        {
                // Lazy creation: while Provider is null this returns null, and the next access
                // tries again. Once an instance is built it is cached and kept even if Base is
                // later replaced.
                if (_imageUtilsWpf == null && Provider != null)
                    _imageUtilsWpf = new ImageUtilsWPF(Provider);

		        return _imageUtilsWpf;
	        }
        }

        protected bool IsRequired(ExtraAttributeDefinition attributeDefinition) => Base.IsRequired(attributeDefinition);
        protected bool IsReadonly(ExtraAttributeDefinition attributeDefinition) => Base.IsReadonly(attributeDefinition);

        #endregion

        /// <summary>
        /// Returns the control used to get the value from the user
        /// </summary>
        /// <param name="attributeDefinition">Attribute definition </param>
        /// <returns>The control</returns>
        public abstract object GetFactoryControl(ExtraAttributeDefinition attributeDefinition);

    }
}
