/*
 * Holds the context passed to extra-attribute initialization: the provider, the UI state, an
 * optional event aggregator and an optional validation rules loader. It also has optional slots
 * for form data, the current element format, the current item, and two name-keyed instance
 * dictionaries. Constructor flags decide which slots exist. Reading or writing a disabled slot
 * throws NotImplementedException instead of returning null, so a caller can tell "not offered"
 * apart from "offered but empty".
 */
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;

namespace cyroRel.API.Plugins
{
    /// <summary>
    /// <c>InitializeScope</c> is an implementation for the 
    /// <c>IInitializeScope</c> interface, which is used to
    /// call the <c>Initialize</c> methods of the various 
    /// <c>ExtraAttribute</c>-interfaces
    /// </summary>
    public class InitializeScope : IInitializeScope
    {
        /// <summary>
        /// Constructor with required and optional input parameters
        /// </summary>
        /// <param name="provider">Instance of the hierarchy provider</param>
        /// <param name="uiStateInstance">Instance of the UI state context</param>
        /// <param name="eventAggregator">Instance of the event aggregator shared by the UI</param>
        /// <param name="validationRulesLoader">Loads the given list of ValidationRules</param>
        /// <param name="allowFormDict">FormDict property is available</param>
        /// <param name="allowCurrentElementFormat">CurrentElementFormat property is available</param>
        /// <param name="allowCurrentHierarchyItem">CurrentHierarchyItem property is available</param>
        /// <param name="allowEditorInstances">EditorInstances property is available</param>
        /// <param name="allowDataProviderInstances">DataProviderInstances property is available</param>
        public InitializeScope(
                IHierarchyProvider provider, 
                IUIStateService uiStateInstance, 
                IEventAggregator? eventAggregator = null,
                IValidationRulesLoader? validationRulesLoader = null,
                bool allowFormDict = true,
                bool allowCurrentElementFormat = true,
                bool allowCurrentHierarchyItem = true,
                bool allowEditorInstances = true,
                bool allowDataProviderInstances = true)
        {
            // Provider and UI state are stored as given; neither is checked for null here, and
            // EventAggregator may stay null without any exception on access.
            this.Provider = provider;
            this.UiStateInstance = uiStateInstance;
            this.EventAggregator = eventAggregator;
            // A null loader is accepted; only the ValidationRulesLoader getter turns that into an
            // exception, on first access.
            this._validationRulesLoader = validationRulesLoader;
            // The three flags are kept so each property accessor can check them on every get and
            // set; the slots themselves start out null.
            this._allowFormDict = allowFormDict;
            this._allowCurrentElementFormat = allowCurrentElementFormat;
            this._allowCurrentHierarchyItem = allowCurrentHierarchyItem;

            // The dictionaries show availability by existing: they are created empty when allowed
            // and left null otherwise. The property getter throws for null, so
            // allowEditorInstances = false makes the first read of EditorInstances throw.
            if (allowEditorInstances)
            {
                this._editorInstances = new();
            }

            if (allowDataProviderInstances)
            {
                this._dataProviderInstances = new();
            }

        }

        /// <inheritdoc cref="IInitializeScope.Provider" />
        public IHierarchyProvider Provider { get; }

        /// <inheritdoc cref="IInitializeScope.UiStateInstance" />
        public IUIStateService UiStateInstance { get; }

        /// <inheritdoc cref="IInitializeScope.EventAggregator" />
        public IEventAggregator? EventAggregator { get; }

        /// <inheritdoc cref="IInitializeScope.ValidationRulesLoader" />
        public IValidationRulesLoader ValidationRulesLoader => this._validationRulesLoader ?? throw new NotImplementedException("No ValidationRulesLoader provided");

        private readonly IValidationRulesLoader? _validationRulesLoader;

        /// <inheritdoc cref="IInitializeScope.FormDict" />
        public ObservableDictionary<string, object>? FormDict
        {
            // With the flag on, a null FormDict is a valid state (nothing assigned yet) and is
            // returned as is.
            get
            {
                if (!this._allowFormDict) throw new NotImplementedException("No FormDict provided");
                return _formDict;
            }
            set
            {
                // The setter is gated too, so a scope built with allowFormDict = false can never
                // be given a form dictionary later.
                if (!this._allowFormDict) throw new NotImplementedException("No FormDict provided");
                _formDict = value;
            }
        }

        /// <summary>
        /// Readonly, so availability is fixed at construction and cannot be switched on afterwards.
        /// </summary>
        private readonly bool _allowFormDict;
        private ObservableDictionary<string, object>? _formDict;

        /// <inheritdoc cref="IInitializeScope.CurrentElementFormat" />
        public ElementFormat? CurrentElementFormat
        {
            // Same gate as FormDict: with the flag off, both read and write throw; with it on, the
            // stored value is returned, possibly null.
            get
            {
                if (!this._allowCurrentElementFormat) throw new NotImplementedException("No CurrentElementFormat provided");
                return _currentElementFormat;
            }
            set
            {
                if (!this._allowCurrentElementFormat) throw new NotImplementedException("No CurrentElementFormat provided");
                _currentElementFormat = value;
            }
        }

        private readonly bool _allowCurrentElementFormat;
        private ElementFormat? _currentElementFormat;

        /// <inheritdoc cref="IInitializeScope.CurrentHierarchyItem" />
        public HierarchyItem? CurrentHierarchyItem
        {
            // Same gate pattern, driven by allowCurrentHierarchyItem.
            get
            {
                if (!this._allowCurrentHierarchyItem) throw new NotImplementedException("No CurrentHierarchyItem provided");
                return this._currentHierarchyItem;
            }
            set
            {
                if (!this._allowCurrentHierarchyItem) throw new NotImplementedException("No CurrentHierarchyItem provided");
                this._currentHierarchyItem = value;
            }
        }

        private readonly bool _allowCurrentHierarchyItem;
        private HierarchyItem? _currentHierarchyItem;

        /// <inheritdoc cref="IInitializeScope.EditorInstances" />
        public Dictionary<string, IExtraAttributeEditor?> EditorInstances => this._editorInstances ?? throw new NotImplementedException("No EditorInstances provided");

        /// <summary>
        /// The reference is readonly, so the dictionary cannot be replaced, but entries are added
        /// and removed through EditorInstances; values may be null by their declared type.
        /// </summary>
        private readonly Dictionary<string, IExtraAttributeEditor?>? _editorInstances;

        /// <inheritdoc cref="IInitializeScope.DataProviderInstances" />
        public Dictionary<string, IExtraAttributeDataProvider?> DataProviderInstances => this._dataProviderInstances ?? throw new NotImplementedException("No DataProviderInstances provided");

        /// <summary>
        /// Same pattern for data providers: null here means the slot was disabled in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<string, IExtraAttributeDataProvider?>? _dataProviderInstances;
    }
}
