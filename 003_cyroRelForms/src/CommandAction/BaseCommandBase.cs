/*
 * Gives plugin commands the shared services they work with and the selection state they act on.
 * BaseCommandBase stores a hierarchy provider, a UI state service and an event aggregator handed
 * in by Initialize. Its protected properties throw InvalidOperationException until then, so
 * Initialize must be called before any command logic reads them. BaseCommand adds the
 * Execute/CanExecute contract with permissive defaults. It also has helpers that derive the
 * selected element, its string URI and its site type from the UI state, plus checks that the
 * selection is a usable folder item.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using ItemValidationsUtils = cyroRel.Common.ItemOperations.ItemValidationsUtils;

namespace cyroRel.Forms.CommandAction
{
    /// <summary>
    /// Represents a base class for custom command actions. Inherit this class and implement the required methods to create your own custom command logic.
    /// </summary>
    /// <see cref="ICommandActionWithAuth"/>
    public abstract class BaseCommandBase : BindableBase, ICommandActionBase
    {
        #region Log

        private static ILogger s_log;
        /// <summary>
        /// Created from Log.ForContext(GetType()) on first use and kept in the static field
        /// afterwards.
        /// </summary>
        protected virtual ILogger _log => s_log ?? (s_log = Log.ForContext(GetType()));

        #endregion Log

        /// <summary>
        /// Appended to each exception message below to point at the missing Initialize call.
        /// </summary>
        private const string hint = " Make sure to call Initialize() before accessing this property.";

        private IHierarchyProvider _hierarchyProvider;
        private IUIStateService _uiStateInstance;
        private IEventAggregator _eventAggregator;

        protected IHierarchyProvider HierarchyProvider { get => _hierarchyProvider ?? throw new InvalidOperationException("HierarchyProvider is null!" + hint); }
        protected IUIStateService UIStateInstance { get => _uiStateInstance ?? throw new InvalidOperationException("UIStateInstance is null!" + hint); }
        /// <summary>
        /// Lets callers test for UI state without triggering the exception thrown by
        /// UIStateInstance.
        /// </summary>
        protected bool HasUIStateInstance => _uiStateInstance is not null;
        protected IEventAggregator EventAggregator { get => _eventAggregator ?? throw new InvalidOperationException("EventAggregator is null!" + hint); }
        public virtual void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uIStateInstance, IEventAggregator eventAggregator)
        {
            // Only a replacement by a different instance is logged; a first initialization or one
            // with the same instance is silent. The fields are overwritten either way, and nulls
            // are accepted, leaving the matching properties to throw.
            if (_uiStateInstance != null && _uiStateInstance != uIStateInstance)
            {
                _log.Warning("Reinitializing existing command {CommandVerb} of type {Type}. Old UIStateInstance type = {OldUiStateInstance}, new UIStateInstance type = {NewUiStateInstance}", CommandVerb, GetType(), _uiStateInstance?.GetType(), uIStateInstance?.GetType());
            }

            _hierarchyProvider = hierarchyProvider;
            _uiStateInstance = uIStateInstance;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Defaults to the runtime type name, so the Archive command's verb is "Archive".
        /// </summary>
        public virtual string CommandVerb => GetType().Name;
        public virtual object CommandParam { get; set; }
        public virtual string CommandOption { get; set; } = string.Empty;
    }

    /// <summary>
    /// Represents a base class for custom command actions. Inherit this class and implement the required methods to create your own custom command logic.
    /// </summary>
    /// <see cref="ICommandActionWithAuth"/>
    public abstract class BaseCommand : BaseCommandBase, ICommandAction
    {
        public abstract void Execute();
        public virtual bool CanExecute() => true;
        public virtual bool ShouldBeVisible() => true;
        /// <summary>
        /// Returns null by default, since default for a List is null.
        /// </summary>
        public virtual List<CommandActionItem> GetItems() => default;

        protected bool IsValidFolderItemUri()
        {
            return ItemValidationsUtils.IsValidFolderItemUri(SelectedHierarchyElement?.Item);
        }

        protected bool IsValidStringFolderItemUri()
        {
            string sf = SelectedHierarchyElementStringItemUri;
            return
                sf is not null &&
                !string.IsNullOrEmpty(sf) &&
                sf.StartsWith("nornenia-item://") &&
                !sf.StartsWith("nornenia-item://hierarchy=0@sf=");
        }

        /// <summary>
        /// Prefers the site type of the selected element's item and falls back to the value held by
        /// the UI state when there is no element or item.
        /// </summary>
        protected HierarchySiteType SelectedHierarchySiteType => SelectedHierarchyElement?.Item?.SiteType ?? UIStateInstance.SelectedHierarchySiteType;
        /// <summary>
        /// Builds a new LazyHierarchyElement on each access from the provider and the UI state's
        /// selected URI, element and format.
        /// </summary>
        protected LazyHierarchyElement SelectedHierarchyElement => new LazyHierarchyElement(HierarchyProvider, UIStateInstance?.SelectedHierarchyElementStringItemUri, UIStateInstance?.SelectedHierarchyElement, UIStateInstance?.SelectedElementFormat);
        /// <summary>
        /// Throws InvalidOperationException before Initialize, as it reads UIStateInstance
        /// directly.
        /// </summary>
        protected string SelectedHierarchyElementStringItemUri => UIStateInstance.SelectedHierarchyElementStringItemUri;
    }
}
