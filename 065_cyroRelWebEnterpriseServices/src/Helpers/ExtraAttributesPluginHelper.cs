/*
 * Adapts the classification plugin API for server-side use, where no desktop UI state exists. The
 * constructor loads the named classification plugin and works out which hierarchy element and
 * document are selected. It stores that selection in a FakeUiState and initializes the plugin with
 * it. The same state object is later exposed as UIStateInstance and passed to validation rules and
 * extra-attribute editors. As a result, every component sees one consistent selection for the item
 * being processed.
 */
using Prism.Events;
using Serilog;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EAValidation;
using cyroRel.Web.Domain;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesPluginHelper : IExtraAttributesPluginHelper
{
    private static readonly ILogger _logger = Log.ForContext<ExtraAttributesPluginHelper>();

    private readonly FakeUiState _fakeUiState;
    private readonly IHierarchyProvider _provider;
    private readonly HierarchyItem _hierarchyItem;
    private readonly IPlugins _plugins;

    /// <summary>
    /// Created on first access through ValidationRules and reused on every later call.
    /// </summary>
    private ValidationRulesLoader _validationRules;

    /// <summary>
    /// This is the same instance that was handed to the plugin during construction, so any change
    /// to it is seen by the plugin as well.
    /// </summary>
    public IUIStateService UIStateInstance => _fakeUiState;

    public ValidationRulesLoader ValidationRules
    {
        get
        {
            if (_validationRules == null)
            {
                _validationRules = new ValidationRulesLoader(_provider, _fakeUiState, null);
            }

            return _validationRules;
        }
    }

    /// <param name="pluginName">Name of plugin (classification, view, ...)</param>
    public ExtraAttributesPluginHelper(IHierarchyProvider provider, string pluginName, HierarchyItem hierarchyItem,
        ElementFormat elementFormat, IPlugins plugins)
    {
        ArgumentNullException.ThrowIfNull(provider);

        _provider = provider;
        _hierarchyItem = hierarchyItem;
        _plugins = plugins;

        // try to load classification plugin
        var plugin = _plugins.PluginManager.classificationPlugins.GetPluginByName(pluginName);
        // An unknown plugin name is logged and then rejected with an ArgumentException, so the
        // helper never exists without an initialized plugin.
        if (plugin == null)
        {
            _logger.LogError(LoggingEvents.Common_Error, "Cannot load {pluginName} from PluginManager", pluginName);
            throw new ArgumentException($"Cannot load {pluginName} from PluginManager");

        }
        //if item is a document, we need to pass parent element, not the document
        HierarchyElement element = hierarchyItem as HierarchyElement;
        HierarchyDocument doc = hierarchyItem as HierarchyDocument;
        // A document's parent element is loaded synchronously because constructors cannot await;
        // the call blocks until the provider responds.
        if (element == null && doc != null)
        {

            var taskResult = _provider.Element_GetAsync(doc.ItemUri).GetAwaiter().GetResult();
            // If the lookup fails, the error is logged and element stays null, so the helper is
            // still built but with no selected element.
            if (taskResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                _logger.LogError(LoggingEvents.GetHierarchy, taskResult.Exception, "Could not get Element for docuri {uri}", doc.ItemUri);
            }
            else
            {
                element = taskResult.Result;
            }
        }

        _fakeUiState = new FakeUiState
        {
            PluginManagerInstance = _plugins.PluginManager,
            SelectedElementFormat = elementFormat,
            SelectedHierarchyElement = element,
            SelectedDocuments = new List<HierarchyDocument>(),
            SelectedDocumentsItemUris = new List<string>(),
            SelectedDocumentFormat = elementFormat,
            SelectedHierarchySiteType = HierarchySiteType.NotSet
        };

        // The element URIs are set only when an element is known; otherwise they keep their
        // default values.
        if (element != null)
        {
            _fakeUiState.SelectedHierarchyElementItemURI = new ItemURI(element.ItemUri);
            _fakeUiState.SelectedHierarchyElementStringItemUri = element.ItemUri;
        }

        //pass document
        if (doc != null)
        {
            // A document item is placed both in the selected-document list and in the URI list, so
            // both lists hold exactly that one entry.
            _fakeUiState.SelectedDocuments.Add(doc);
            _fakeUiState.SelectedDocumentsItemUris.Add(doc.ItemUri);
        }

        // Initialization happens only after the UI state is complete, so the plugin reads the
        // final selection.
        plugin.Initialize(provider, _fakeUiState, null);
    }

    /// <summary>
    ///     From injected ElementFormatPluginInfo create Config
    /// </summary>
    /// <param name="pluginInfo"></param>
    /// <returns></returns>
    public Config GetConfig(ElementFormatPluginInfo pluginInfo)
    {
        ArgumentNullException.ThrowIfNull(pluginInfo, nameof(pluginInfo));

        // The config is built only from the plugin's stored configuration, with null as the second
        // argument.
        var config = new Config(pluginInfo.PluginConfig, null);
        return config;
    }

    public IExtraAttributeDataProvider GetDataProvider(string name)
    {
        ArgumentNullException.ThrowIfNull(name);

        return _plugins.PluginManager.extraAttributeDataProviderPlugins.GetPluginByName(name);
    }

    public IExtraAttributeEditor GetEditorInstance(string format, IList<ExtraAttributeDefinition> attributes)
    {
        // An unknown format falls back to the "Text" editor; if that is also missing, the method
        // returns null.
        var editor = _fakeUiState.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName(format);
        if (editor == null)
        {
            editor = _fakeUiState.PluginManagerInstance.extraAttributeEditorPlugins.GetPluginByName("Text");
        }

        if (editor != null)
        {
            // The editor receives a copy of the attribute list, not the caller's instance.
            // 035's editors take an IInitializeScope (provider, UI state, event aggregator, current item); the attribute list has no place in it
            editor.Initialize(new InitializeScope(_provider, _fakeUiState, null) { CurrentHierarchyItem = _hierarchyItem });
        }

        return editor;
    }

}
