/*
 * Acts as a classification plugin that shows a form of extra attributes for hierarchy elements and
 * saves those values through pluggable data providers. Initialize keeps the provider, UI state and
 * event aggregator in static fields that the rest of the class reads. The control methods record
 * the current format and item, then pass UI creation to a lazily loaded WPF part. Saving runs in
 * two phases: BeforeSaveClassification extracts form data, runs each writable data provider source
 * and builds a unique tokenized WebDAV name, and AfterSaveClassification runs the providers that
 * deferred their work and then increments AutoId counters. Validation errors are exposed through
 * INotifyDataErrorInfo.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.Classification.ExtraAttributes
{
	[Export(typeof(cyroRel.API.Plugins.IClassification))]
	[ExportMetadata("Name", "ExtraAttributes")]
	[ExportMetadata("Description", "Plugin that shows unlimited number of user-editable attributes for Folders.")]
	public class ViewModel : ClassificationExBase, INotifyDataErrorInfo
	{
#region Constructor
		/// <summary>
		/// Must run before any control or save method, because those read _provider and
		/// _uiStateInstance. The values go into static fields, so every ViewModel instance sees the
		/// arguments of the most recent Initialize call.
		/// </summary>
		public override void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			base.Initialize(provider, UIStateInstance, EventAggregator);

			_provider = provider;

			ModuleCache.Instance.Set(_provider);
			_uiStateInstance = UIStateInstance;
			_eventAggregator = EventAggregator;

			// pass parent to WPF instance
			WPF?.SetBase(this);
		}

		/// <summary>
		/// An empty constructor, as the MEF export needs one; all setup is done later in
		/// Initialize.
		/// </summary>
		public ViewModel()
		{
		}
#endregion Constructor

#region Initialization

		private static readonly log4net.ILog _log = LogManager.GetLogger(typeof(ViewModel));

		private IViewModelWPF _wpf;
		private bool _wpfLoaded;
		protected IViewModelWPF WPF => Stuff.LoadWpf(this, ref _wpf, ref _wpfLoaded, _log);

		/// <summary>
		/// Cache keyed by DataProviderName and filled by GetOrCreateDataProvider. Unlike the static
		/// fields, it belongs to each instance.
		/// </summary>
		internal Dictionary<string, IExtraAttributeDataProvider> dataProviderInstances =
			new Dictionary<string, IExtraAttributeDataProvider>();

		/// <summary>
		/// Used if a editing an existing entity or AFTER the new one is saved already.
		/// Not good for basing calculations coming from empty fields of the new unsaved item!
		/// Key is AttributeDefinition.Name! Not the SourceName or DataProvider method!
		/// </summary>
		public static Config CurrentConfig;

		internal static IHierarchyProvider _provider;
		internal static IUIStateService _uiStateInstance;
		internal static IEventAggregator _eventAggregator;
		internal static ModelMode Mode { get; set; }

		[Obsolete("TODO 73936 Find a better solution for this static field!")]
		protected internal static ElementFormat _currentElementFormat;

		[Obsolete("TODO 73936 Find a better solution for this static field!")]
		internal static HierarchyItem _currentHierarchyItem;

		/// <summary>
		/// Keyed by attribute Name. SaveExtraAttributes reads it with the indexer, so a missing key
		/// throws KeyNotFoundException, which BeforeSaveClassification catches and reports.
		/// </summary>
		internal static Dictionary<string, IExtraAttributeEditor> editorInstance { get; set; }

		internal void OnErrorsChanged(string propertyName)
		{
			if (ErrorsChanged != null) {
				ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The comparer is case-insensitive, so "Name" and "name" share one entry. HasErrors is
		/// true as soon as any key exists, even one with an empty collection.
		/// </summary>
		protected internal Dictionary<string, ICollection<string>> _validationErrors =
			new Dictionary<string, ICollection<string>>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);

		protected internal bool _isDirty;
		internal static cyroRel.Utils.ObservableDictionary<string, dynamic> formDict;
		internal static cyroRel.Utils.ObservableDictionary<string, dynamic> savedForm;

		internal static bool suspendPropertyChanged = false;
		internal static readonly string[] propertyChangesToIgnore = new string[]
			{"Count", "Item[]", "Keys", "Values"};

		private static ValidationRulesLoader _validationRulesController;

		/// <summary>
		/// Created on first access from the static fields. If it is read before Initialize, the
		/// loader is built with null arguments and stays cached that way.
		/// </summary>
		internal static ValidationRulesLoader ValidationRulesController => _validationRulesController == null
			? _validationRulesController = new ValidationRulesLoader(_provider, _uiStateInstance, _eventAggregator)
			: _validationRulesController;

		/// <summary>
		/// Set by BeforeSaveClassification to the source names whose providers deferred saving,
		/// then read and cleared by AfterSaveClassification.
		/// </summary>
		private List<string> _runInSaveAfter;
#endregion Initialization

#region IClasification implementations - Create or Edit Mode UI

public override object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo) 
{
	return WPF?.GetConfigWindow(elementFormat, pluginInfo);
}

/// <summary>
/// Stores the format and item in static fields; GetTokenizedWebDavName later reads
/// _currentElementFormat for the name length limits. Documents get no control, so null is returned
/// for them.
/// </summary>
public override object GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem) 
{
	_currentElementFormat = elementFormat;
	_currentHierarchyItem = hierarchyItem;
	
	if (hierarchyItem is HierarchyDocument) return null;
	
	return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowClassification | ModelMode.Edit | ModelMode.ForElement) ;
}

public override object GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem) 
{
	_currentElementFormat = elementFormat;
	_currentHierarchyItem = hierarchyItem;
	
	if (hierarchyItem is HierarchyDocument) return null;
	
	return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowClassification | ModelMode.Create | ModelMode.ForElement) ;
}

/// <summary>
/// Same as the edit control, except that it requests ShowPanel instead of ShowClassification.
/// </summary>
public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem) {
	
	_currentElementFormat = elementFormat;
	_currentHierarchyItem = hierarchyItem;
	
	if (hierarchyItem is HierarchyDocument) return null;
	
	return WPF?.CreateViewControl(elementFormat, hierarchyItem, ModelMode.ShowPanel | ModelMode.Edit | ModelMode.ForElement) ;
}

		internal void ExtractCurrentData()
		{
			WPF?.ExtractCurrentData();
		}
#endregion IClasification implementations - Create or Edit Mode UI


#region IClasification implementations - Saving

		/// <summary>
		/// Only HierarchyElement items are handled; any other T, and any exception, returns
		/// default(T) after the error is shown. The order matters: current UI values are extracted
		/// first, so the providers and the name template work on the latest form data.
		/// </summary>
		public override T BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation)
		{
			if (hierarchyItem is HierarchyElement) {
				HierarchyElement element = ((HierarchyElement) (object) hierarchyItem);
				try {
					_log.DebugFunc(() =>
						$"{nameof(ExtraAttributes)}.{nameof(BeforeSaveClassification)} {operation} {element.ItemUri}");

					ExtractCurrentData();

					// here we should prepare data for saving
					_runInSaveAfter = SaveExtraAttributes(element, operation);

					// Besides building the name, this sets isNewItem, which SaveAutoId needs in
					// the after-save phase.
					hierarchyItem.WebDavName = GetTokenizedWebDavName(element);

					return hierarchyItem;
				}
				catch (Exception exc) {
					Stuff.Error(exc.Message, exc, _uiStateInstance);
					return default(T);
				}
			}

			return default(T);
		}

		public override void AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation)
		{
			// Deferred providers run first, for any item type, and the list is cleared afterwards
			// so a later save cannot run them again.
			AsyncHelpers.RunSync(() => RunAfterSaveDataAsync(hierarchyItem, operation, _runInSaveAfter));
			_runInSaveAfter = null;

			if (hierarchyItem is HierarchyElement) {
				HierarchyElement element = ((HierarchyElement) (object) hierarchyItem);
				try {
					_log.DebugFunc(() =>
						$"{nameof(ExtraAttributes)}.{nameof(AfterSaveClassification)} {operation} {element.ItemUri}");

					// Errors here are shown to the user but not rethrown, so the save itself still
					// completes.
					SaveAutoId(hierarchyItem);
				}
				catch (Exception exc) {
					Stuff.Error("Error saving the AutoId values: " + exc.Message, exc, _uiStateInstance);
				}
			}
		}

		/// <summary>
		/// Returns at once for a null or empty list. Each name is looked up again in CurrentConfig;
		/// a name with no matching source is skipped without logging. A provider that is not an
		/// IExtraAttributeDataSaveProvider leaves save false and is reported as an error.
		/// </summary>
		protected async Task RunAfterSaveDataAsync<T>(T hierarchyItem, ItemOperation operation, List<string> dataProviderSourceNames)
			where T : HierarchyItem
		{
			if (dataProviderSourceNames?.Any() != true) return;

			foreach (var dataProviderSourceName in dataProviderSourceNames) {
				var dataProviderParams = CurrentConfig.DataProviderSources.OrderBy(p => p.SourceName)
					.FirstOrDefault(a => a.SourceName == dataProviderSourceName);

				if (dataProviderParams == null) continue;

				_log.DebugFunc(() =>
					"AfterSaveData() DataProviderSource: " + dataProviderParams.SourceName + ", Params: " +
					dataProviderParams.ToStringEx());

				var dataProvider = GetOrCreateDataProvider(dataProviderParams);
				if (dataProvider == null) {
					_log.Error("DataProvider " + dataProviderParams.DataProviderName + " could not be found!");
					continue;
				}

				bool save = false;
				if (dataProvider is IExtraAttributeDataSaveProvider saveDataProvider) {
					save = await saveDataProvider.AfterSaveDataAsync(dataProviderParams, hierarchyItem,
						CurrentConfig.Attributes, operation);
				}

				if (!save) {
					_log.Error("Error while AfterSaveData() of " + dataProviderParams.SourceName);
					Stuff.Error("Error while saving!", _uiStateInstance);
				}
			}
		}

		/// <summary>
		/// Marked obsolete with error set to true, so any call to this overload fails at compile
		/// time.
		/// </summary>
		[Obsolete("Replaced with SaveExtraAttributes(HierarchyItem, ItemOperation)", true)]
		protected void SaveExtraAttributes(HierarchyItem hierarchyItem)
		{
			SaveExtraAttributes(hierarchyItem, ItemOperation.Default);
		}

		/// <summary>
		/// Save all ExtraAttribute values using the Attribute DataSource and DataProvider
		/// </summary>
		/// <returns>
		/// 	return names of DataProviderParams to run AfterSaveData for
		/// </returns>
		protected List<string> SaveExtraAttributes(HierarchyItem hierarchyItem, ItemOperation operation)
		{
			// Sources are processed in SourceName order and read-only ones are skipped. Each
			// provider is handled in one of three ways: a rows provider saves through its
			// attribute's rows editor and that editor's AuditLog; a save provider's
			// BeforeSaveDataAsync returns true or false, or null to defer the work to the
			// after-save phase; any other provider uses plain SaveDataAsync. A failed source is
			// reported and the loop goes on. Example: with source A marked read-only and source B
			// whose provider returns null, A is skipped and the method returns ["B"].
			List<string> afterSaveListOfDataProviderSourceName = new List<string>();

			foreach (var dataProviderParams in CurrentConfig.DataProviderSources.OrderBy(p => p.SourceName)) {
				_log.DebugFunc(() =>
					"SaveData() DataProviderSource: " + dataProviderParams.SourceName + ", Params: " +
					dataProviderParams.ToStringEx());

				if (dataProviderParams.IsReadonly) continue;

				var dataProvider = GetOrCreateDataProvider(dataProviderParams);
				if (dataProvider == null) {
					_log.Error("DataProvider " + dataProviderParams.DataProviderName + " could not be found!");
					continue;
				}

				bool save = false;

				IExtraAttributeDataRowsProvider rowsDataProvider = dataProvider as IExtraAttributeDataRowsProvider;
				if (rowsDataProvider != null) {
					// A null result is treated as a definition error, and the source is skipped.
					var ea = CurrentConfig.Attributes.GetByDataSource(dataProviderParams.SourceName);
					if (ea == null) {
						_log.Error(
							$"Error while SaveData() of {dataProviderParams.SourceName}: DataSource named {dataProviderParams.SourceName} can only be assigned to one attribute!");
						Stuff.Error("Definition error: DataSource named " + dataProviderParams.SourceName +
						            " can only be assigned to one attribute!", _uiStateInstance);
						continue;
					}

					// The as cast yields null when the registered editor is not a rows editor,
					// which the next check reports.
					IExtraAttributeRowsEditor editor = editorInstance[ea.Name] as IExtraAttributeRowsEditor;

					if (editor == null) {
						_log.Error(
							$"Error while SaveData() of {dataProviderParams.SourceName}: DataSource named {dataProviderParams.SourceName} assigned to attribute named {ea.Name} is not a valid Editor! Must be implementing IExtraAttributeRowsEditor.");
						Stuff.Error($"Definition error: DataSource named {dataProviderParams.SourceName} assigned to attribute named {ea.Name} is not a valid Editor! Must be implementing IExtraAttributeRowsEditor.", _uiStateInstance);
						continue;
					}

					save = AsyncHelpers.RunSync(() => rowsDataProvider.SaveDataAsync(dataProviderParams, hierarchyItem,
						CurrentConfig.Attributes, editor.AuditLog));
				}
				else {
					var saveDataProvider = dataProvider as IExtraAttributeDataSaveProvider;

					if (saveDataProvider != null) {
						bool? saveReturn = AsyncHelpers.RunSync(async () => await saveDataProvider.BeforeSaveDataAsync(
							dataProviderParams, hierarchyItem, CurrentConfig.Attributes, operation));
						// A null result counts as success for now, and the source name is queued
						// for RunAfterSaveDataAsync.
						if (saveReturn.HasValue) {
							save = saveReturn.Value;
						}
						else {
							afterSaveListOfDataProviderSourceName.Add(dataProviderParams.SourceName);
							save = true;
						}
					}
					else {
						_log.Debug(
							$"DataProvider {dataProvider} should be converted to {typeof(IExtraAttributeDataRowsProvider)} or {typeof(IExtraAttributeDataSaveProvider)}");

						save = AsyncHelpers.RunSync(() =>
							dataProvider.SaveDataAsync(dataProviderParams, hierarchyItem, CurrentConfig.Attributes));
					}
				}

				if (!save) {
					_log.Error("Error while SaveData() of " + dataProviderParams.SourceName);
					Stuff.Error("Error while saving!", _uiStateInstance);
				}
			}

			return afterSaveListOfDataProviderSourceName;
		}

		/// <summary>
		/// Check if it's a new item
		/// </summary>
		/// <param name="hierarchyItem"></param>
		/// <returns></returns>
		private bool CalculateIsNewItem(HierarchyItem hierarchyItem)
		{
			if (hierarchyItem is HierarchyElement) {
				if (string.IsNullOrEmpty(hierarchyItem.ItemUri)) {
					return true;
				}

				// This folder has been stored on at least the temporary server
				// If the folder creation was cancelled, and the closing of the item was done before the callback occurred
				// then the callbacks will write error logs to the log file. The tokens for next folders will be invalid
				// then.

				if (NewChildItemUriExtensionTest.IsNewChildItemUri(hierarchyItem.ItemUri))
					return true;
			}
			else if (hierarchyItem is HierarchyDocument) {
				if (!hierarchyItem.ItemUri.StartsWith("nornenia-item://", StringComparison.InvariantCultureIgnoreCase)) {
					return true;
				}

				if (NewChildItemUriExtensionTest.IsNewChildItemUri(hierarchyItem.ItemUri))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Null until GetTokenizedWebDavName runs. SaveAutoId compares it with == true, so null
		/// counts as not new.
		/// </summary>
		bool? isNewItem;

		/// <summary>
		/// isNewItem is computed before the template check so that it is set even when the name is
		/// left unchanged. The template is filled from the current form values, then cleaned and
		/// cut to the MaxLength of the matching field setting; First throws if that setting is
		/// missing. The result is then checked for uniqueness. New items are checked under the
		/// selected element as parent, and existing items against their own URI.
		/// </summary>
		protected string GetTokenizedWebDavName(HierarchyItem hierarchyItem)
		{
			// Computed for each item, then reused by SaveAutoId to decide whether to persist the counter.
			isNewItem = CalculateIsNewItem(hierarchyItem);

			_log.DebugFunc(() => $"getTokenizedWebDavName.{nameof(isNewItem)} = {isNewItem.Value}");

			if (string.IsNullOrEmpty(CurrentConfig.ItemNameTemplate)) {
				return hierarchyItem.WebDavName;
			}

			// Uses the cached tokenizer instance, the same one whose AutoidSource SaveAutoId reads
			// after the save.
			string itemName = tokenizer.Parse(CurrentConfig.ItemNameTemplate, hierarchyItem as HierarchyElement,
				hierarchyItem as HierarchyDocument, CurrentConfig.Attributes, formDict.TrueDictionary,
				_currentElementFormat);
			if (hierarchyItem is HierarchyElement element) {
				int maxLength = _currentElementFormat.ElementFieldViewSettings
					.First(f => f.Field == ElementField.WebDavName).MaxLength;
				itemName = PathHelper.CreateValidFolderName(itemName, maxLength);

				if (isNewItem.Value) {
					itemName = CheckUniqueness(
						(parent, name) => _provider.Element_ValidateNameForCreateAsync(name, parent, element.FormatId),
						_uiStateInstance.SelectedHierarchyElement.ItemUri, itemName);
				}
				else {
					itemName = CheckUniqueness(
						(item, name) => _provider.Element_ValidateNameForUpdateAsync(name, item), element.ItemUri,
						itemName);
				}
			}
			else if (hierarchyItem is HierarchyDocument document) {
				int maxLength = _currentElementFormat.DocumentFieldViewSettings
					.First(f => f.Field == DocumentField.WEBDAV_NAME).MaxLength;
				itemName = PathHelper.CreateValidFileName(itemName, maxLength);

				if (isNewItem.Value) {
					itemName = CheckUniqueness(
						(parent, name) => _provider.Document_ValidateNameForCreateAsync(name, parent),
						_uiStateInstance.SelectedHierarchyElement.ItemUri, itemName);
				}
				else {
					itemName = CheckUniqueness(
						(item, name) => _provider.Document_ValidateNameForUpdateAsync(name, item), document.ItemUri,
						itemName);
				}
			}

			return itemName;
		}

		protected void SaveAutoId(HierarchyItem hierarchyItem)
		{
			// For each AutoId source, the counter is increased by one. If the item is new and the
			// counter belongs to the item itself, the new value only lives in memory. In every
			// other case the owning element is written back with Element_ModifyAsync. Example: a
			// counter of 41 on a parent folder becomes 42 and the parent is modified.
			if (tokenizer.AutoidSource.Any()) {
				foreach (var autoIdSource in tokenizer.AutoidSource) {
					string fieldCommonName = autoIdSource.Key;
					(HierarchyElement autoIdElement, NumberExtraField autoIdField) = autoIdSource.Value;

					if (isNewItem == true && hierarchyItem.ItemUri == autoIdElement.ItemUri) {
						// If it's the same element (New), we need to increment field by one without saving

						_log.DebugFunc(() =>
							$"Incrementing NEW {fieldCommonName} from {autoIdField.Value} at {autoIdElement.WebDavName} ({autoIdElement.ItemUri})");
						autoIdField.Value++;
					}
					else {
						_log.DebugFunc(() =>
							$"Incrementing {fieldCommonName} from {autoIdField.Value} at {autoIdElement.WebDavName} ({autoIdElement.ItemUri})");

						// use next available number
						autoIdField.Value++;

						// There might be a rare way for conflict. A conflict could occur if the Auto ID has been  generated in this current session
						// and not yet stored in DB. in this case the other process would take the same number as this one. This should also work out, because
						// this process would store its data. In that case the original process would read the Auto ID field that is only increments by 1 
						// and strore the already assigned number again.

						AsyncHelpers.RunSync(() => _provider.Element_ModifyAsync(autoIdElement));
					}
				}
			}
		}

		private cyroRel.API.TokenizerEx _tokenizer;

		/// <summary>
		/// Created once for each instance and reused, so its AutoidSource state carries over from
		/// the naming step to SaveAutoId.
		/// </summary>
		private cyroRel.API.TokenizerEx tokenizer => _tokenizer ??=
			new cyroRel.API.TokenizerEx(_provider, _uiStateInstance, false, false);

		/// <summary>
		/// The first argument is the parent URI when creating and the item's own URI when updating.
		/// </summary>
		protected delegate Task<HierarchyProviderResult<NameUnique>> uniqueMethod(string itemUri, string name);

		/// <summary>
		/// Runs the check synchronously. On success, the name is kept when no conflict is found or
		/// when the conflicting item has the given URI (ignoring case); otherwise the provider's
		/// RecommendedName is returned. A null or failed result keeps the name unchanged.
		/// </summary>
		protected string CheckUniqueness(uniqueMethod providerMethod, string itemUri, string name)
		{
			var result = AsyncHelpers.RunSync(() => providerMethod.Invoke(itemUri, name));
			if (result != null && result.OperationResult == HierarchyProviderOperationResult.Success) {
				return result.Result == null
					|| String.Equals(result.Result.FoundItemUri, itemUri, StringComparison.InvariantCultureIgnoreCase)
					? name
					: result.Result.RecommendedName;
			}

			return name;
		}

		/// <summary>
		/// Sources with the same DataProviderName share one instance, initialized only once. A
		/// plugin that is not found is not cached, so the lookup is tried again on the next call
		/// and null is returned.
		/// </summary>
		private IExtraAttributeDataProvider GetOrCreateDataProvider(ExtraAttributeDataProviderSource dataProviderSource)
		{
			_log.DebugFunc(() =>
				"GetData() DataProviderSource: " + dataProviderSource.SourceName + ", Params: " +
				dataProviderSource.ToStringEx());

			if (!dataProviderInstances.TryGetValue(dataProviderSource.DataProviderName, out IExtraAttributeDataProvider dataProvider)) {
				_log.DebugFunc(() =>
					"DataProviderName: " + dataProviderSource.DataProviderName +
					" not found in cache, creating instance");

				dataProvider = _uiStateInstance.PluginManagerInstance.extraAttributeDataProviderPlugins
					.GetPluginByName(dataProviderSource.DataProviderName);
				if (dataProvider != null) {
					dataProvider.Initialize(_provider, _uiStateInstance, _eventAggregator);

					dataProviderInstances[dataProviderSource.DataProviderName] = dataProvider;
				}
			}

			return dataProvider;
		}
#endregion IClasification implementations

		#region INotifyDataErrorInfo

public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

/// <summary>
/// Returns null for an empty name or a name with no entry, so errors for the whole object under an
/// empty name are never reported.
/// </summary>
public IEnumerable GetErrors(string propertyName)
{
	if (string.IsNullOrEmpty(propertyName) || !_validationErrors.ContainsKey(propertyName))
		return null;
	return _validationErrors[propertyName];
}

public bool HasErrors => _validationErrors.Count > 0;

#endregion INotifyDataErrorInfo

		#region IClassificationEx Members
		/// <summary>
		/// Lets internal callers raise PropertyChanged for any property name through the base
		/// class.
		/// </summary>
		internal void DoRaisePropertyChanged(string propertyName)
		{
			RaisePropertyChanged(() => new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
