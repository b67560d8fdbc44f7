/*
 * Supplies edit, create and view controls for hierarchy items and saves their extra attribute
 * values through configurable data providers. Initialize stores the host services and passes the
 * scope to ExtraAttributesStatics, and each Get*Control method records the current format and item
 * before asking the WPF part for a control. On save, BeforeSaveClassification pulls the current
 * values from the WPF part and writes them through each writable data provider source, remembering
 * the sources deferred to after the save. It then builds a tokenized, uniqueness-checked WebDav
 * name. AfterSaveClassification runs the deferred sources and increments auto-id counters, so it
 * relies on the _runInSaveAfter and isNewItem values left by BeforeSaveClassification on the same
 * instance.
 */
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Prism.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using cyroRel.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes;

/// <summary>
/// ViewModel class for the Extra Attributes editing control.
/// </summary>
[Export(typeof(IClassification))]
[ExportMetadata("Name", "ExtraAttributes")]
[ExportMetadata("Description", "Plugin that shows unlimited number of user-editable attributes for Folders.")]
public partial class ViewModel : ClassificationExAsyncBase, INotifyDataErrorInfo, IExtraAttributesScope, IInitializeScope
{
    private static readonly ILogger _log = Log.ForContext<ViewModel>();

    #region state

    #region Scope

    private Config _state_CurrentConfig;
    /// <summary>
    /// Reading this before a config is assigned throws InvalidOperationException instead of
    /// returning null, so the null-conditional reads of Scope.CurrentConfig in this class throw at
    /// that point rather than taking a null branch.
    /// </summary>
    Config IExtraAttributesScope.CurrentConfig
    {
        get => this._state_CurrentConfig ?? throw new InvalidOperationException("CurrentConfig not null");
        set => this._state_CurrentConfig = value;
    }

    /// <summary>
    /// Set only in Initialize, as are the UI state and event aggregator fields below; they stay
    /// null until then.
    /// </summary>
    private IHierarchyProvider _state_provider;
    IHierarchyProvider IInitializeScope.Provider =>
        this._state_provider;

    private IUIStateService _state_uiStateInstance;
    IUIStateService IInitializeScope.UiStateInstance =>
        this._state_uiStateInstance;

    private IEventAggregator _state_eventAggregator;
    IEventAggregator IInitializeScope.EventAggregator =>
        this._state_eventAggregator;

    bool IExtraAttributesScope.SuspendPropertyChanged { get; set; }

    IViewModelWPF IExtraAttributesScope.ViewModelWPF => this.WPF;

    IValidationRulesLoader IInitializeScope.ValidationRulesLoader =>
        // ReSharper disable once ConvertToLambdaExpression
        this.ValidationRulesController;

    /// <summary>
    /// Read in GetTokenizedWebDavName through TrueDictionary as the form values the item name
    /// template is parsed against.
    /// </summary>
    ObservableDictionary<string, object> IInitializeScope.FormDict { get; set; }
    /// <summary>
    /// Set by each Get*Control method and later used for the WebDav name length limits and
    /// tokenizing.
    /// </summary>
    ElementFormat IInitializeScope.CurrentElementFormat { get; set; }
    HierarchyItem IInitializeScope.CurrentHierarchyItem { get; set; }

    Func<object> IExtraAttributesScope.GetWindow { get; set; }
    ModelModes IExtraAttributesScope.Mode { get; set; }

    /// <summary>
    /// Looked up by attribute name in SaveExtraAttributesAsync through the indexer, which throws
    /// KeyNotFoundException when an attribute has no editor entry.
    /// </summary>
    Dictionary<string, IExtraAttributeEditor> IInitializeScope.EditorInstances { get; } = new Dictionary<string, IExtraAttributeEditor>();
    /// <summary>
    /// Keyed by DataProviderName and filled only by GetOrCreateDataProvider, so all sources naming
    /// the same provider share one initialized instance.
    /// </summary>
    Dictionary<string, IExtraAttributeDataProvider> IInitializeScope.DataProviderInstances { get; } = new Dictionary<string, IExtraAttributeDataProvider>();

    private IModuleCache _state_ModuleCache;
    /// <summary>
    /// Created on first read from the Provider property and reused afterwards;
    /// GetOrCreateDataProvider hands it to providers that accept a module cache override.
    /// </summary>
    IModuleCache IExtraAttributesScope.ModuleCache =>
        this._state_ModuleCache ??= new ModuleCache(this.Provider);

    private EditorControl.IImageUtils _state_ImageUtils;
    /// <summary>
    /// Created lazily on first read, like ModuleCache, and kept for the lifetime of this instance.
    /// </summary>
    cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.IImageUtils IExtraAttributesScope.ImageUtils =>
        this._state_ImageUtils ??= new EditorControl.ImageUtils(this.Provider);

    #endregion

    public IViewModelWPF WPF
    {
        // Passes the backing field and loaded flag by reference so Stuff.LoadWpf can keep its
        // result on this instance; callers treat the result as possibly null.
        get => Stuff.LoadWpf(this, ref this._wpf,
            ref this._wpfLoaded, _log);
    }

    /// <summary>
    /// Returns this instance, so reads through Scope reach the explicit interface implementations
    /// above.
    /// </summary>
    public IExtraAttributesScope Scope => this;

    // Validation Rules Controller

    internal IValidationRulesLoader ValidationRulesController
    {
        get
        {
            // Built on first use from Scope.Provider, UiStateInstance and EventAggregator, so it
            // must not be read before Initialize has stored those services.
            if (this._validationRulesController == null)
            {
                this._validationRulesController = new ValidationRulesLoader(this.Scope.Provider, this.Scope.UiStateInstance, this.Scope.EventAggregator);
            }

            return this._validationRulesController;
        }
    }

    internal Dictionary<string, IExtraAttributeDataProvider> dataProviderInstances;
    /// <summary>
    /// Validation messages per property name, read by GetErrors and HasErrors.
    /// </summary>
    internal Dictionary<string, ICollection<string>> _validationErrors;

    private IViewModelWPF _wpf;
    private bool _wpfLoaded;

    private IValidationRulesLoader _validationRulesController;

    /// <summary>
    /// Source names whose save was deferred; filled by BeforeSaveClassification, consumed and reset
    /// by AfterSaveClassification.
    /// </summary>
    private List<string> _runInSaveAfter;
    /// <summary>
    /// Null until GetTokenizedWebDavName runs; SaveAutoId treats null as an existing item.
    /// </summary>
    private bool? isNewItem;

    #endregion

    #region initialization

    /// <inheritdoc/>
    public override void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
    {
        base.Initialize(provider, UIStateInstance, EventAggregator);

        // These fields are stored before InitializeScope runs, so anything it reads through
        // IInitializeScope sees the host services.
        this._state_provider = provider;
        this._state_uiStateInstance = UIStateInstance;
        this._state_eventAggregator = EventAggregator;

        ExtraAttributesStatics.InitializeScope(this.Scope);

        // Links the WPF part back to this view model once the scope is ready.
        this.WPF?.SetBase(this);
    }

    #endregion

    #region Plugin methods

    /// <inheritdoc/>
    public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo) =>
        this.WPF?.GetConfigWindow(elementFormat, pluginInfo);

    /// <inheritdoc/>
    public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        this.Scope.CurrentElementFormat = elementFormat;
        this.Scope.CurrentHierarchyItem = hierarchyItem;

        // Only elements get a control; any other item type yields null, as in the create and view
        // methods below.
        if (hierarchyItem is HierarchyElement element)
        {
            // Edit mode combined with ShowClassification; the create method uses Create and the
            // view method uses ShowPanel instead.
            return this.WPF?.CreateViewControl(elementFormat, element, ModelModes.ShowClassification | ModelModes.Edit | ModelModes.ForElement);
        }
        return null;
    }

    /// <inheritdoc/>
    public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        this.Scope.CurrentElementFormat = elementFormat;
        this.Scope.CurrentHierarchyItem = hierarchyItem;

        if (hierarchyItem is HierarchyElement element)
        {
            return this.WPF?.CreateViewControl(elementFormat, element, ModelModes.ShowClassification | ModelModes.Create | ModelModes.ForElement);
        }
        return null;
    }

    /// <inheritdoc/>
    public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
    {
        this.Scope.CurrentElementFormat = elementFormat;
        this.Scope.CurrentHierarchyItem = hierarchyItem;

        if (hierarchyItem is HierarchyElement element)
        {
            return this.WPF?.CreateViewControl(elementFormat, element, ModelModes.ShowPanel | ModelModes.Edit | ModelModes.ForElement);
        }
        return null;
    }

    internal void ExtractCurrentData()
    {
        // Called first in BeforeSaveClassification so that the values saved reflect what the
        // editors currently show.
        this.WPF?.ExtractCurrentData();
    }

    /// <inheritdoc/>
    public override async Task<T> BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
    {
        // Only elements are saved here; any other item returns default without touching providers
        // or the name.
        if (hierarchyItem is HierarchyElement element)
        {
            try
            {
                _log.Debug("BeforeSaveClassification {Operation} {ItemUri}", operation, element.ItemUri);

                this.ExtractCurrentData();

                // Keeps the deferred source names for AfterSaveClassification; the WebDav name is
                // computed after the data save and also sets isNewItem for SaveAutoId.
                this._runInSaveAfter = await this.SaveExtraAttributesAsync(element, operation);

                // fill the webdav "name" tokenized

                hierarchyItem.WebDavName = await this.GetTokenizedWebDavName(element);

                return hierarchyItem;
            }
            catch (Exception ex)
            {
                // Any exception from extraction, saving or naming is reported to the UI and
                // answered with default instead of the item.
                Stuff.Error(ex.Message, ex, this.Scope.UiStateInstance);
                return default;
            }
        }

        return default;
    }

    /// <inheritdoc/>
    public override async Task AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
    {
        // Runs before the element check; the list is then cleared so a later save cannot re-run
        // the same deferred sources.
        await this.RunAfterSaveDataAsync(hierarchyItem, operation, this._runInSaveAfter);
        this._runInSaveAfter = null;

        if (hierarchyItem is HierarchyElement element)
        {
            try
            {
                _log.Debug("AfterSaveClassification {Operation} {ItemUri}", operation, element.ItemUri);

                // Auto-id counters are incremented only after the data and deferred sources have
                // been saved.
                await this.SaveAutoId(hierarchyItem);
            }
            catch (Exception ex)
            {
                Stuff.Error("Error saving the AutoId values: " + ex.Message, ex, this.Scope.UiStateInstance);
            }
        }
    }

    protected async Task RunAfterSaveDataAsync<T>(T hierarchyItem, ItemOperation operation, List<string> dataProviderSourceNames) where T : HierarchyItem
    {
        // Null gives null ?? true, which is true, and an empty list gives !false, also true;
        // either way there is nothing to run.
        if (!dataProviderSourceNames?.Any() ?? true)
        {
            return;
        }

        foreach (string dataProviderSourceName in dataProviderSourceNames)
        {
            // With duplicate SourceName values, the stable OrderBy keeps their original order, so
            // the first configured match is used.
            var dataProviderParams = this.Scope.CurrentConfig?.DataProviderSources?.OrderBy(p => p.SourceName)
                .FirstOrDefault(a =>
                    a.SourceName ==
                    dataProviderSourceName);
            // A name that no longer matches a configured source is skipped silently.
            if (dataProviderParams is null)
            {
                continue;
            }

            _log.Debug("AfterSaveData() DataProviderSource: {DataProviderSource}, Params: {DataProviderParams}", dataProviderParams.SourceName,
                dataProviderParams);

            IExtraAttributeDataProvider dataProvider = this.GetOrCreateDataProvider(dataProviderParams);

            if (dataProvider is null)
            {
                _log.Error("DataProvider {DataProviderName} could not be found!", dataProviderParams.DataProviderName);
                continue;
            }

            // Only providers implementing IExtraAttributeDataSaveProvider can set this to true;
            // any other provider type ends up in the error branch below.
            bool success = false;

            // save all extra attributes

            if (dataProvider is IExtraAttributeDataSaveProvider dataSaveProvider)
            {
                success = await dataSaveProvider.AfterSaveDataAsync(dataProviderParams,
                    hierarchyItem,
                    this.Scope.CurrentConfig?.Attributes ?? new List<ExtraAttributeDefinition>(),
                    operation);
            }

            if (!success)
            {
                _log.Error("Error while AfterSaveData() of {DataProviderSource}", dataProviderParams.SourceName);
                Stuff.Error("Error while saving!", this.Scope.UiStateInstance);
            }
        }
    }

    /// <summary>
    /// Marked obsolete with error set, so code that calls it fails to compile; it passes
    /// ItemOperation.Unknown to the async version.
    /// </summary>
    [Obsolete("Replaced with SaveExtraAttributes(HierarchyItem, ItemOperation)", true)]
    protected void SaveExtraAttributes(HierarchyItem hierarchyItem)
    {
        AsyncHelpers.RunSync(() => this.SaveExtraAttributesAsync(hierarchyItem, ItemOperation.Unknown));
    }

    /// <summary>
    /// Saves all the Extra Attributes
    /// </summary>
    protected async Task<List<string>> SaveExtraAttributesAsync(HierarchyItem hierarchyItem, ItemOperation operation)
    {
        // Collects sources whose BeforeSaveDataAsync returned null, to be finished by
        // AfterSaveDataAsync once the item exists.
        var runInSaveAfter = new List<string>();

        var dataProviderSource = this.Scope.CurrentConfig?.DataProviderSources;
        var attributes = this.Scope.CurrentConfig?.Attributes ?? new List<ExtraAttributeDefinition>();

        if (dataProviderSource == null)
        {
            _log.Debug("SaveExtraAttributesAsync No DataProviderSources defined!");
        }
        else
        {
            // Sources are handled in SourceName order, each one independently; a failure is
            // reported and the loop moves on.
            foreach (ExtraAttributeDataProviderSource dataProviderParams in dataProviderSource.OrderBy(p => p.SourceName))
            {
                if (dataProviderParams.IsReadonly)
                {
                    _log.Debug("SaveExtraAttributesAsync DataProvider {DataProviderName} source {DataProviderSource} skipped: Is readonly!",
                        dataProviderParams.DataProviderName,
                        dataProviderParams.SourceName);
                    continue;
                }

                IExtraAttributeDataProvider dataProvider = this.GetOrCreateDataProvider(dataProviderParams);

                if (dataProvider is null)
                {
                    _log.Error("SaveExtraAttributesAsync DataProvider {DataProviderName} source {DataProviderSource} could not be found?",
                        dataProviderParams.DataProviderName,
                        dataProviderParams.SourceName);
                    continue;
                }

                _log.Debug("SaveExtraAttributesAsync DataProvider {DataProviderName} source {DataProviderSource}: {DataProviderType}",
                    dataProviderParams.DataProviderName,
                    dataProviderParams.SourceName,
                    dataProvider.GetType().FullName);

                bool success = false;

                // Three provider kinds are handled: rows providers save with the editor's audit
                // log, save providers may defer, and plain providers use SaveDataAsync.
                if (dataProvider is IExtraAttributeDataRowsProvider dataRowsProvider)
                {
                    var attr = attributes.GetByDataSource(dataProviderParams.SourceName);

                    // A null result from GetByDataSource is reported as a definition error and
                    // this source is skipped without saving.
                    if (attr is null)
                    {
                        _log.Error("SaveExtraAttributesAsync DataProvider {DataProviderName}: Can only be assigned to one attribute!",
                            dataProviderParams.SourceName);
                        Stuff.Error("Definition error: DataSource named " + dataProviderParams.SourceName + " can only be assigned to one attribute!",
                            this.Scope.UiStateInstance);

                        continue;
                    }

                    // The attribute's editor must implement IExtraAttributeRowsEditor because its
                    // AuditLog is passed to SaveDataAsync.
                    if (this.Scope.EditorInstances[attr.Name] is not IExtraAttributeRowsEditor dRowsEditor)
                    {
                        _log.Error("SaveExtraAttributesAsync DataProvider {DataProviderName}: Assigned to attribute named {attr.Name} is not a valid Editor! Must be implementing IExtraAttributeRowsEditor.",
                            dataProviderParams.SourceName);
                        Stuff.Error($"Definition error: DataSource named " + dataProviderParams.SourceName + " assigned to attribute named " + attr.Name + " is not a valid Editor! Must be implementing IExtraAttributeRowsEditor.",
                            this.Scope.UiStateInstance);

                        continue;
                    }

                    success = await dataRowsProvider.SaveDataAsync(dataProviderParams, hierarchyItem, attributes, dRowsEditor.AuditLog);
                }
                else if (dataProvider is IExtraAttributeDataSaveProvider dataSaveProvider)
                {
                    // A true or false result is final; null means defer, so for example source "A"
                    // returning null adds "A" to the list and counts as success now.
                    if (await dataSaveProvider.BeforeSaveDataAsync(dataProviderParams,
                            hierarchyItem,
                            attributes,
                            operation) is { } result)
                    {
                        success = result;
                    }
                    else
                    {
                        // A source without a name is not queued, since RunAfterSaveDataAsync finds
                        // sources again by name.
                        if (dataProviderParams.SourceName is not null)
                        {
                            runInSaveAfter.Add(dataProviderParams.SourceName);
                        }

                        success = true;
                    }
                }
                else
                {
                    _log.Debug("DataProvider {DataProvider} should be converted to {Type1} or {Type2}",
                        dataProvider, typeof(IExtraAttributeDataRowsProvider), typeof(IExtraAttributeDataSaveProvider));
                    // Fallback for providers that implement neither richer interface.
                    success = await dataProvider.SaveDataAsync(dataProviderParams, hierarchyItem, attributes);
                }

                // Failures are reported to the UI but not thrown, so the remaining sources and the
                // name step still run.
                if (!success)
                {
                    _log.Error("SaveExtraAttributesAsync Error Saving to DataProvider {DataProviderParams}", dataProviderParams.SourceName);
                    Stuff.Error("Error while saving!", this.Scope.UiStateInstance);
                }
            }
        }

        return runInSaveAfter;
    }

    protected async Task<string> GetTokenizedWebDavName(HierarchyItem hierarchyItem)
    {
        // This is computed on every call for the item being saved.
        // SaveAutoId reads the value stored by the latest call.
        this.isNewItem = CalculateIsNewItem(hierarchyItem);
        _log.Debug("getTokenizedWebDavName.isNewItem={CalculateIsNewItem}", this.isNewItem.Value);

        // Without a template the current WebDav name is kept as is, with no sanitizing or
        // uniqueness check.
        if (string.IsNullOrEmpty(this.Scope.CurrentConfig?.ItemNameTemplate))
        {
            return hierarchyItem.WebDavName;
        }

        // One of the two casts is null depending on the item type; the tokenizer gets the
        // template, the item, the attribute definitions and the form values.
        string tokenized = this.tokenizer.Parse(this.Scope.CurrentConfig?.ItemNameTemplate,
            hierarchyItem as HierarchyElement,
            hierarchyItem as HierarchyDocument,
            this.Scope.CurrentConfig?.Attributes,
            this.Scope.FormDict?.TrueDictionary,
            this.Scope.CurrentElementFormat);

        if (hierarchyItem is HierarchyElement hierarchyElement)
        {
            // A null settings list gives no limit, but a list without a WebDavName entry makes
            // First throw InvalidOperationException.
            int? maxLength = this.Scope.CurrentElementFormat?.ElementFieldViewSettings?
                .First(f => f.Field == ElementField.WebDavName)
                .MaxLength;

            tokenized = PathHelper.CreateValidFolderName(tokenized, maxLength ?? int.MaxValue);
            // Local function matching the uniqueMethod delegate; it passes the element's FormatId,
            // which the document variant does not need.
            Task<HierarchyProviderResult<NameUnique>> providerMethod(string parent, string name) => this.Scope.Provider.Element_ValidateNameForCreateAsync(name, parent, hierarchyElement.FormatId);

            // New items are checked against the selected element as parent; existing items are
            // checked against their own URI.
            if (this.isNewItem.Value)
            {
                tokenized = await CheckUniqueness(
                    providerMethod,
                    this.Scope.UiStateInstance.SelectedHierarchyElement.ItemUri,
                    tokenized);
            }
            else
            {
                tokenized = await CheckUniqueness(
                    (item, name) => this.Scope.Provider.Element_ValidateNameForUpdateAsync(name, item),
                    hierarchyElement.ItemUri,
                    tokenized);
            }
        }
        else if (hierarchyItem is HierarchyDocument hierarchyDocument)
        {
            // Same length lookup as for elements but from the document field settings; First
            // throws if no WebDavName entry exists.
            int? maxLength = this.Scope.CurrentElementFormat?.DocumentFieldViewSettings?
                .First(f => f.Field == DocumentField.WebDavName)
                .MaxLength;

            // Documents get file name rules, elements folder name rules.
            tokenized = PathHelper.CreateValidFileName(tokenized, maxLength ?? int.MaxValue);

            if (this.isNewItem.Value)
            {
                tokenized = await CheckUniqueness(
                    (parent, name) => this.Scope.Provider.Document_ValidateNameForCreateAsync(name, parent),
                    this.Scope.UiStateInstance.SelectedHierarchyElement.ItemUri,
                    tokenized);
            }
            else
            {
                tokenized = await CheckUniqueness(
                    (item, name) => this.Scope.Provider.Document_ValidateNameForUpdateAsync(name, item),
                    hierarchyDocument.ItemUri,
                    tokenized);
            }
        }

        return tokenized;
    }

    /// <summary>
    /// For example, an element with an empty URI is new, and a document whose URI does not start
    /// with the item URI prefix is new; any other item type counts as existing.
    /// </summary>
    private static bool CalculateIsNewItem(HierarchyItem hierarchyItem)
    {
        if (hierarchyItem is HierarchyElement)
        {
            if (string.IsNullOrEmpty(hierarchyItem.ItemUri))
            {
                return true;
            }

            if (hierarchyItem.ItemUri.IsNewChildItemUri())
            {
                return true;
            }

            return false;
        }
        else if (hierarchyItem is HierarchyDocument)
        {
            if (!hierarchyItem.ItemUri.StartsWithItemUri("nornenia-item://"))
            {
                return true;
            }

            if (hierarchyItem.ItemUri.IsNewChildItemUri())
            {
                return true;
            }

            return false;
        }

        return false;
    }

    protected async Task SaveAutoId(HierarchyItem hierarchyItem)
    {
        // The entries come from the same tokenizer instance used for the WebDav name, so their
        // contents depend on that earlier parse.
        if (this.tokenizer.AutoidSource.Any())
        {
            foreach (var autoidEntry in this.tokenizer.AutoidSource)
            {
                string commonName = autoidEntry.Key;
                (HierarchyElement element, NumberExtraField numberExtraField) = autoidEntry.Value;

                // When the counter lives on the new item being saved, only the in-memory value is
                // raised; the item's own save is left to persist it.
                if ((this.isNewItem ?? false) && hierarchyItem.ItemUri == element.ItemUri)
                {
                    _log.Debug("Incrementing NEW {CommonName} from {Value} at {WebDavName} ({ItemUri})",
                        commonName,
                        numberExtraField.Value,
                        element.WebDavName,
                        element.ItemUri);

                    numberExtraField.Value = numberExtraField.Value + 1;
                }
                else
                {
                    _log.Debug("Incrementing {CommonName} from {Value} at {WebDavName} ({ItemUri})",
                        commonName,
                        numberExtraField.Value,
                        element.WebDavName,
                        element.ItemUri);

                    // For a counter on another element, say 41, the value becomes 42 and that
                    // element is written back at once through Element_ModifyAsync.
                    numberExtraField.Value = numberExtraField.Value + 1;
                    await this.Scope.Provider.Element_ModifyAsync(element);
                }
            }
        }
    }

    private TokenizerEx _tokenizer;

    /// <summary>
    /// Created once and reused, so GetTokenizedWebDavName and SaveAutoId see the same tokenizer and
    /// its AutoidSource.
    /// </summary>
    private TokenizerEx tokenizer =>
        this._tokenizer ??= new TokenizerEx(this.Scope.Provider, this.Scope.UiStateInstance, false, false);

    protected async Task<string> CheckUniqueness(
        uniqueMethod providerMethod, string itemUri, string name)
    {
        // The itemUri is the parent for create checks and the item itself for update checks; the
        // name is the sanitized tokenized name.
        var result = await providerMethod(itemUri, name);
        if (result.IsSuccess)
        {
            // No clash, or a clash only with the item itself compared case-insensitively, keeps
            // the proposed name; any other clash takes the provider's RecommendedName.
            if (result.Result is null || String.Equals(result.Result.FoundItemUri, itemUri, StringComparison.InvariantCultureIgnoreCase))
            {
                return name;
            }

            return result.Result.RecommendedName;
        }

        // A failed provider call keeps the proposed name rather than failing the save.
        return name;
    }

    public IExtraAttributeDataProvider GetOrCreateDataProvider(ExtraAttributeDataProviderSource dataProviderSource)
    {
        // Without a provider name there is nothing to look up or cache, so callers treat this like
        // an unknown provider.
        if (dataProviderSource.DataProviderName is null)
        {
            return null;
        }

        _log.Debug("GetOrCreateDataProvider DataProvider {DataProviderSource}", dataProviderSource.SourceName);

        // retrieve from cache
        if (this.Scope.DataProviderInstances.TryGetValue(dataProviderSource.DataProviderName, out IExtraAttributeDataProvider provider))
        {
            return provider;
        }

        _log.Debug("GetOrCreateDataProvider  Not found in cache. Creating instance...");
        // retrieve from plugins
        provider = this.Scope.UiStateInstance?.PluginManagerInstance?.extraAttributeDataProviderPlugins.GetPluginByName(dataProviderSource.DataProviderName);

        // The override is set before the null check; a null provider does not match this pattern,
        // so nothing happens for it.
        if (provider is IModuleCacheOverrideProvider moduleCacheOverride)
        {
            _log.Debug("GetOrCreateDataProvider  Setting up ModuleCache");

            moduleCacheOverride.ModuleCacheOverride = this.Scope.ModuleCache;
        }

        if (provider is null)
        {
            _log.Error("GetOrCreateDataProvider Could not create instance of DataProvider {DataProviderName}", dataProviderSource.DataProviderName);
            return null;
        }

        _log.Debug("GetOrCreateDataProvider  Initializing...");

        // Initialized with this scope before caching, so a cached instance is always initialized;
        // failed lookups are not cached and are retried on the next call.
        provider.Initialize(this.Scope);

        // save to cache
        this.Scope.DataProviderInstances[dataProviderSource.DataProviderName] = provider;

        return provider;
    }

    #endregion

    #region Validation

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    internal void OnErrorsChanged(string propertyName)
    {
        // ReSharper disable once UseNullPropagation
        if (this.ErrorsChanged is not null)
        {
            // Raised with this view model as sender so bound controls re-query GetErrors for that
            // property.
            this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Returns a list of validation errors
    /// </summary>
    public IEnumerable GetErrors(string propertyName)
    {
        // Null, empty or unknown property names all return an empty array instead of null.
        if (propertyName is null)
        {
            return Array.Empty<string>();
        }

        if (String.IsNullOrEmpty(propertyName) || !this._validationErrors.ContainsKey(propertyName))
        {
            return Array.Empty<string>();
        }

        return this._validationErrors[propertyName];
    }

    /// <summary>
    /// True as soon as any property name has an entry, even one holding an empty collection.
    /// </summary>
    public bool HasErrors => this._validationErrors.Count > 0;

    /// <summary>
    /// Parameters are ordered item URI then name; the lambdas passed to CheckUniqueness swap them
    /// into the provider methods' name-first order.
    /// </summary>
    protected delegate Task<HierarchyProviderResult<NameUnique>> uniqueMethod(string itemUri, string name);

    #endregion

    internal void DoRaisePropertyChanged(string propertyName)
    {
        // Wraps the name in a factory because RaisePropertyChanged takes a function that builds
        // the event arguments.
        this.RaisePropertyChanged(() => new PropertyChangedEventArgs(propertyName));
    }
}
