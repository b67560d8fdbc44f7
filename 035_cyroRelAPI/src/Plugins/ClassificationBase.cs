using System.ComponentModel;
using System.Runtime.CompilerServices;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// <c>ClassificationBase</c> is the base class (with default implementations) for implementing <c>IClassification</c>
    /// </summary>
    public abstract class ClassificationBase : IClassification, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only by Initialize. Until then, the properties that read these fields throw, except
        /// PluginManager and HasEventAggregator.
        /// </summary>
        private IHierarchyProvider? _provider;
        private IUIStateService? _uiStateInstance;
        private IEventAggregator? _eventAggregator;

        /// <summary>
        /// Wraps ready-made args so both overloads share the subscriber check.
        /// </summary>
        protected bool RaisePropertyChanged(PropertyChangedEventArgs pcea)
        {
            return this.RaisePropertyChanged(() => pcea);
        }
        /// <summary>
        /// The factory runs only when a handler is subscribed, so callers can defer building the
        /// args. A null factory or null args raise nothing. The return value tells whether any
        /// handler is attached, even when nothing was raised.
        /// </summary>
        protected bool RaisePropertyChanged(Func<PropertyChangedEventArgs> getPcea)
        {
            if (getPcea != null &&
                PropertyChanged != null)
            {
                var pcea = getPcea();
                if (pcea != null)
                {
                    PropertyChanged(this, pcea);
                }
            }

            return PropertyChanged != null;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// With the default equality comparer, an equal value leaves storage untouched, raises
        /// nothing and returns false. propertyName comes from the calling property through
        /// CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            // Raised after the assignment, so handlers read the new value.
            this.RaisePropertyChanged(() => new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>
        /// The only member a derived classification must supply.
        /// </summary>
        public abstract object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);

        /// <inheritdoc cref="IClassification.Initialize(IHierarchyProvider, IUIStateService, IEventAggregator?)"/>
        public virtual void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator? eventAggregator)
        {
            // Overrides must call this base implementation, or Provider, UIStateInstance and
            // EventAggregator keep throwing. A repeated call replaces the earlier references.
            _provider = provider;
            _uiStateInstance = uiStateInstance;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// The provider that allows data-interactions to the cyroRel/unify system.
        /// <br/>
        /// <b>This property is only available after calling the <c>Initialize</c> method</b>
        /// </summary>
        public IHierarchyProvider Provider => _provider ?? throw new InvalidOperationException($"{nameof(Provider)} not initialized. Maybe Initiaize() was not called?");

        /// <summary>
        /// The current state instance. Provides access to current selection, etc.
        /// <br/>
        /// <b>This property is only available after calling the <c>Initialize</c> method</b>
        /// </summary>
        public IUIStateService UIStateInstance => _uiStateInstance ?? throw new InvalidOperationException($"{nameof(UIStateInstance)} not initialized. Maybe Initiaize() was not called?");
        /// <summary>
        /// Unlike the properties around it, this does not throw before Initialize. It returns null
        /// then, and also when PluginManagerInstance is null.
        /// </summary>
        public PluginManager? PluginManager => this._uiStateInstance?.PluginManagerInstance;

        /// <summary>
        /// The EventAggregator that allows interactions with prism to this classification instance.
        /// <br/>
        /// <b>This property is only available after calling the <c>Initialize</c> method</b>
        /// </summary>
        public IEventAggregator EventAggregator => _eventAggregator ?? throw new InvalidOperationException($"{nameof(EventAggregator)} not initialized. Maybe Initiaize() was not called?");

        /// <summary>
        /// Indicates whether an <see cref="EventAggregator"/> was provided to this classification instance.
        /// </summary>
        public bool HasEventAggregator => this._eventAggregator != null;

        /// <inheritdoc cref="IClassification.GetEditAttributesControl(ElementFormat, HierarchyItem)"/>
        public virtual object? GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Returns null unless overridden.
            return null;
        }

        /// <inheritdoc cref="IClassification.GetCreateNewControl(HierarchyElement, ElementFormat, HierarchyItem)"/>
        public virtual object? GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Returns null unless overridden.
            return null;
        }

        /// <summary>
        /// Obsolete: Please use <see cref="ClassificationExBase"/> or <see cref="ClassificationExAsyncBase"/> instead.
        /// </summary>
        public virtual HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            // The default hands the item back unchanged.
            return hierarchyItem;
        }

        /// <inheritdoc cref="IClassification.GetConfigWindow(ElementFormat, ElementFormatPluginInfo)"/>
        /// <remarks>
        /// This default implementation returns null.
        /// </remarks>
        public virtual object? GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            // Returns null unless overridden.
            return null;
        }

        /// <summary>
        /// Get the custom icon overlay path for the given <paramref name="ElementFormat"/> and <paramref name="ItemUri"/>.
        /// </summary>
        /// <param name="ElementFormat">The element format of the element to get the overlay path for.</param>
        /// <param name="ItemUri">The URI of the element to get the overlay path for.</param>
        /// <returns>Will return the path to the icon overlay. If no overlay exists for the element format, will return null.</returns>
        public string? IconOverlayPathForFormat(ElementFormat ElementFormat, string ItemUri)
        {
            // Always returns null; the method is not virtual.
            return null;
        }

        /// <summary>
        /// Get the custom icon path for the given <paramref name="ElementFormat"/> and <paramref name="ItemUri"/>.
        /// </summary>
        /// <param name="ElementFormat">The element format of the element to get the icon path for.</param>
        /// <param name="ItemUri">The URI of the element to get the icon path for.</param>
        /// <returns>The path to the custom icon, or null if no custom icon exists.</returns>
        public string? IconPathForFormat(ElementFormat ElementFormat, string ItemUri)
        {
            // Always returns null; the method is not virtual.
            return null;
        }
    }

    /// <summary>
    /// <c>ClassificationExBase</c> is the base class for implementing <c>IClassificationEx</c>.
    /// </summary>
    /// <remarks>
    /// This class is a utility and doesn't contain any logic. It only stubs all <see cref="IClassification"/> methods to be ready to be used for <see cref="IClassificationEx"/>.
    /// </remarks>
    [Obsolete("Use ClassificationExAsyncBase instead for better async support", true)]
    public abstract class ClassificationExBase : ClassificationBase, IClassificationEx
    {
        /// <inheritdoc cref="IClassificationEx.BeforeSaveClassification{T}(T, ItemOperation)"/>
        public abstract T BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;

        /// <inheritdoc cref="IClassificationEx.AfterSaveClassification{T}(T, ItemOperation)"/>
        public abstract void AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;

        /// <inheritdoc cref="ClassificationBase.SaveClassification(HierarchyItem)"/>
        /// <remarks>
        /// Those classifications are not allowed to use the obsolete <see cref="SaveClassification"/> method. This method will return <c>null</c>.
        /// </remarks>
        public override HierarchyItem? SaveClassification(HierarchyItem hierarchyItem)
        {
            // Returns null instead of the item, unlike ClassificationBase. The type is marked
            // obsolete as an error, so deriving from it fails to compile.
            return null;
        }
    }

    /// <summary>
    /// <c>ClassificationExAsyncBase</c> is the base class for implementing <c>IClassificationExAsync</c>
    /// </summary>
    /// <remarks>
    /// This class is a utility and doesn't contain any logic. It only stubs all <see cref="IClassification"/> methods to be ready to be used for <see cref="IClassificationExAsync"/>.
    /// </remarks>

    public abstract class ClassificationExAsyncBase : ClassificationBase, IClassificationExAsync
    {
        /// <inheritdoc cref="IClassificationExAsync.BeforeSaveClassification{T}(T, ItemOperation)"/>
        public abstract Task<T> BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;

        /// <inheritdoc cref="IClassificationExAsync.AfterSaveClassification{T}(T, ItemOperation)"/>
        public abstract Task AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;

        /// <inheritdoc cref="ClassificationBase.SaveClassification(HierarchyItem)"/>
        /// <remarks>
        /// Those classifications are not allowed to use the obsolete <see cref="SaveClassification"/> method. This method will return <c>null</c>.
        /// </remarks>
        public override HierarchyItem? SaveClassification(HierarchyItem hierarchyItem)
        {
            // Returns null instead of the item, unlike ClassificationBase; save handling for these
            // types goes through BeforeSaveClassification and AfterSaveClassification.
            return null;
        }
    }

    /// <summary>
    /// <c>ClassificationWpfBase</c> is the base class (with default implementations) for implementing <c>IClassificationWpf</c>.
    /// </summary>
    /// <remarks>This class is a utility and doesn't contain any logic. It only stubs all <see cref="IClassification"/> methods to be ready to be used for <see cref="IClassificationWpf"/>.</remarks>
    public abstract class ClassificationWpfBase : IClassificationWpf
    {
        /// <summary>
        /// Unlike ClassificationBase, this class does not raise PropertyChanged and keeps no
        /// separate backing fields.
        /// </summary>
        public abstract object? GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem);

        /// <inheritdoc cref="IClassification.Initialize(IHierarchyProvider, IUIStateService, IEventAggregator?)"/>
        public virtual void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator? eventAggregator)
        {
            // These properties are nullable here and read null before Initialize instead of
            // throwing as in ClassificationBase; an override must call this to fill them.
            this.Provider = provider;
            this.UIStateInstance = uiStateInstance;
            this.EventAggregator = eventAggregator;
        }

        /// <inheritdoc cref="ClassificationBase.Provider"/>
        public IHierarchyProvider? Provider { get; private set; }

        /// <inheritdoc cref="ClassificationBase.UIStateInstance"/>
        public IUIStateService? UIStateInstance { get; private set; }

        /// <inheritdoc cref="ClassificationBase.EventAggregator"/>
        public IEventAggregator? EventAggregator { get; private set; }

        /// <inheritdoc cref="IClassification.GetEditAttributesControl(ElementFormat, HierarchyItem)"/>
        public virtual object? GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Returns null unless overridden.
            return null;
        }

        /// <inheritdoc cref="IClassification.GetCreateNewControl(HierarchyElement, ElementFormat, HierarchyItem)"/>
        public virtual object? GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            // Returns null unless overridden.
            return null;
        }

        /// <summary>
        /// Obsolete: Please use <see cref="ClassificationExBase"/> or <see cref="ClassificationExAsyncBase"/> instead.
        /// </summary>
        public virtual HierarchyItem SaveClassification(HierarchyItem hierarchyItem)
        {
            // Same default as ClassificationBase: the item comes back unchanged.
            return hierarchyItem;
        }

        /// <inheritdoc cref="IClassification.GetConfigWindow(ElementFormat, ElementFormatPluginInfo)"/>
        /// <remarks>
        /// This default implementation returns null.
        /// </remarks>
        public virtual object? GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            // Returns null unless overridden.
            return null;
        }
    }
}
