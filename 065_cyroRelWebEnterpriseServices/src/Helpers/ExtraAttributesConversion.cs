using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.AspNetCore.Http;
using Nornenia.API;
using Nornenia.Unify.Common;
using Prism.Events;
using Serilog;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using ExtraAttributeConfig = cyroRel.Plugins.Classification.ExtraAttributes.Config;
using GridEditorControlConfig = cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl.GridEditorControlConfig;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesConversion
{
    private static readonly ILogger logger = Log.ForContext<ExtraAttributesConversion>();
    private readonly IHierarchyProvider provider;
    private readonly HierarchyItem hierarchyItem;
    private readonly ExtraAttributeConfig? pluginConfig;
    private readonly IExtraAttributesPluginHelper pluginHelper;
    private readonly ElementFormat elementFormat;
    private readonly IPlugins plugins;
    private readonly DefaultsDTO? defaults;
    private const int Timeout = 15000;

    /// <summary>
    /// will be null if <see cref="ExtraAttributesConversion"/> is created with invalid <see cref="ElementFormatPluginInfo"/>
    /// </summary>
    public IList<ExtraAttributeDefinition>? Attributes => pluginConfig?.Attributes;

    public ExtraAttributesConversion(IHierarchyProvider provider, ElementFormatPluginInfo pluginInfo, HierarchyItem hierarchyItem, ElementFormat elementFormat, IPlugins plugins, IExtraAttributesPluginHelper? pluginHelper = null, DefaultsDTO? defaults = null)
    {
        ArgumentNullException.ThrowIfNull(provider, nameof(provider));
        this.provider = provider;
        this.hierarchyItem = hierarchyItem;
        this.elementFormat = elementFormat;
        this.pluginHelper = pluginHelper ?? new ExtraAttributesPluginHelper(provider, pluginInfo?.PluginName, hierarchyItem, elementFormat, plugins);
        pluginConfig = this.pluginHelper.GetConfig(pluginInfo);
        this.plugins = plugins;
        this.defaults = defaults;
    }

    public async Task<ExtraAttributesEmbeddedGridDTO> GetGridData(ExtraAttributesEmbeddedGridRequestDTO dto)
    {
        ArgumentNullException.ThrowIfNull(dto, nameof(dto));

        ListSortDirection sortDirection = dto.SortDirection;

        ExtraAttributeDefinition attr = AttributeExtensions.GetByName(pluginConfig.Attributes, dto.Name);
        if (attr == null)
        {
            throw new ApiException("Cannot find attribute " + dto.Name, LoggingEvents.GENERAL_ERROR);
        }

        GridEditorControlConfig gridConfig = getGridConfig(attr);
        if (gridConfig == null)
        {
            throw new ApiException("Cannot find GridEditorControlConfig for attribute " + dto.Name, LoggingEvents.GENERAL_ERROR);
        }

        // Source names match case-insensitively; the first match wins if names repeat.
        ExtraAttributeDataProviderSource dataProviderParams = pluginConfig.DataProviderSources.FirstOrDefault(dp => dp.SourceName.Equals(attr.DataSourceName, StringComparison.OrdinalIgnoreCase));
        if (dataProviderParams == null)
        {
            throw new ApiException("Cannot find DataSource: " + attr.DataSourceName + " as used by attribute: " + dto.Name, LoggingEvents.GENERAL_ERROR);
        }

        IExtraAttributeDataProvider dataProvider = pluginHelper.GetDataProvider(dataProviderParams.DataProviderName);
        if (dataProvider == null)
        {
            throw new ApiException("Cannot find DataProvider: " + dataProviderParams.DataProviderName + " as used by attribute: " + dto.Name, LoggingEvents.GENERAL_ERROR);
        }

        // Initialize is called on every use, because a provider instance from GetDataProvider is
        // set up for this provider and UI state before fetching.
        dataProvider.Initialize(new InitializeScope(provider, pluginHelper.UIStateInstance, null));

        IExtraAttributeDataRowsProviderConfig? rowProvConfig = dataProviderParams.Config as IExtraAttributeDataRowsProviderConfig;

        // Without a row-provider config, every row is fetched and sorted in memory. In this case
        // PageSize comes back as 0 and ShowFilter as false below.
        if (rowProvConfig == null)
        {
            // old logic, gets all values
            await dataProvider.GetDataAsync(dataProviderParams, hierarchyItem, pluginConfig.Attributes);
            sortGrid(attr, dto.SortColumn, sortDirection);
        }
        else
        {
            // new logic, gets only row count and requested rows
            if (dataProvider is not IExtraAttributeDataRowsProvider dataRowProvider)
            {
                throw new ApiException("GetGridData only works for DataProviders implementing IExtraAttributeDataRowsProvider; DataProvider: " + dataProviderParams.DataProviderName + " is not one of those, as used by attribute: " + dto.Name, LoggingEvents.GENERAL_ERROR);
            }

            // Page numbers start at 1; 0 or a negative pageNum becomes page 1. The page size
            // always comes from the source config, never from the request.
            LookupOptions lookupOptions = getExtraAttributeLookupOptions(dto.Filter, dto.PageNum, rowProvConfig.PageSize, gridConfig.SeqIdColumn, dto.SortColumn, sortDirection);
            await dataRowProvider.GetDataAsync(dataProviderParams, hierarchyItem, pluginConfig.Attributes, lookupOptions);
        }
        ExtraAttributesFieldConversion fieldConversion = new ExtraAttributesFieldConversion(provider, pluginHelper.UIStateInstance, pluginHelper, pluginConfig, defaults, false);


        // NOTE: gets grid rows
        ExtraAttributesEmbeddedGridDTO ret = (ExtraAttributesEmbeddedGridDTO)await fieldConversion.ConvertValue(hierarchyItem, attr, pluginConfig.Attributes);
        if (ret == null)
        {
            throw new ApiException("ConvertValue for attribute: " + dto.Name + " returned no ExtraAttributesEmbeddedGridDTO", LoggingEvents.GENERAL_ERROR);
        }
        ret.SortColumn = dto.SortColumn;
        ret.SortDirection = dto.SortDirection;
        ret.GroupByColumn = dto.GroupByColumn;
        // A PageSize of 0 tells the client the grid is unpaged.
        ret.PageSize = rowProvConfig?.PageSize ?? 0;
        ret.ShowFilter = rowProvConfig?.ShowFilter ?? false;

        return ret;
    }

    private async Task getDataProvider(ExtraAttributeDataProviderSource dataProviderParams, Dictionary<string, IExtraAttributeDataRowsProviderConfig> lookupProviderConfigs)
    {
        Stopwatch sw = Stopwatch.StartNew();
        logger.LogDebug("GetData() DataProviderSource: {dataSource}, Params: {params}", dataProviderParams.SourceName, dataProviderParams.ToStringEx());

        // attribute DataProvider: gathers data (for all attributes at once)
        IExtraAttributeDataProvider dataProviderInstance = pluginHelper.GetDataProvider(dataProviderParams.DataProviderName);
        if (dataProviderInstance != null)
        {
            dataProviderInstance.Initialize(new InitializeScope(provider, pluginHelper.UIStateInstance));

            // auto get means: one call to GetDataAsync will set / gather all values
            // not auto means: a DataProvider only gathers values for one attribute... and GetDataAsync should be called for each attribute... with the same provider, and ... AutoGet overwrites DataRows
            if (dataProviderInstance.AutoGet && dataProviderInstance is not IExtraAttributeDataRowsProvider)
            {
                // get all values at once
                await dataProviderInstance.GetDataAsync(dataProviderParams, hierarchyItem, pluginConfig.Attributes);
            }
            else
            {
                // get attributes one by one
                // get attribute grid config (sort, seq, group)
                GridEditorControlConfig gridConfig = (AttributeExtensions.GetByDataSource(pluginConfig.Attributes, dataProviderParams.SourceName).Config as GridEditorControlConfig);
                // A row source whose attribute is not a grid loads nothing and is not recorded in
                // lookupProviderConfigs. GetByDataSource returning null here would throw before
                // this check.
                if (gridConfig == null)
                {
                    return;
                }

                if (dataProviderParams.Config is IExtraAttributeDataRowsProviderConfig provConfig)
                {
                    // Add throws on a duplicate key, so two sources with the same SourceName in
                    // one GetForm call would fail here. The dictionary later tells GetForm which
                    // grids are server-paged, so they are not sorted locally.
                    lookupProviderConfigs.Add(dataProviderParams.SourceName, provConfig);
                    LookupOptions lookupOptions = getExtraAttributeLookupOptions(string.Empty, 1, provConfig.PageSize, gridConfig.SeqIdColumn, gridConfig.SortColumn, gridConfig.SortDirection);
                    await (dataProviderInstance as IExtraAttributeDataRowsProvider).GetDataAsync(dataProviderParams, hierarchyItem, pluginConfig.Attributes, lookupOptions);
                }
            }
        }

        sw.Stop();
        logger.LogDebug("GetData() DataProviderSource: {dataSource} took {ms} ms", dataProviderParams.SourceName, sw.Elapsed.TotalMilliseconds);
    }

    /// <summary>
    /// This form needs to do its own data gathering: it gets called with an element for attribute setting in the studio
    /// or with startId == 0 in unify to validate whether to show it at all: in both cases it needs to get its own data
    /// </summary>
    /// <param name="startId">start id which allows adding separators and layouting</param>
    /// <returns>form containing: LabelWidth, Label, XML Layout and list of form fields</returns>
    /// <exception cref="ApiException"></exception>
    public async Task<(int labelWidth, string formTitle, string xmlLayout, List<FieldDefinitionDTO> attributes)> GetForm(int startId, bool getFieldDefinitions = true)
    {
        Dictionary<string, IExtraAttributeDataRowsProviderConfig> lookupProviderConfigs = new Dictionary<string, IExtraAttributeDataRowsProviderConfig>();

        // get data for all attributes... feels more expensive than a straight foreach visible attributes, but you'd hit old data a lot if datasources are shared..
        foreach (ExtraAttributeDataProviderSource dataProviderParams in pluginConfig.DataProviderSources.OrderBy(dp => dp.SourceName))
        {
            Task task = getDataProvider(dataProviderParams, lookupProviderConfigs);
            // Task.WhenAny races the fetch against a 15000 ms delay; if the delay wins, the
            // request fails with 408. The fetch task is not cancelled and keeps running in the
            // background, and sources are awaited one after another, so the total wait can be up
            // to 15 s per source.
            if (await Task.WhenAny(task, Task.Delay(Timeout)) != task)
            {
                throw new ApiException($"GetData() DataProviderSource: {dataProviderParams.SourceName} exceeded {Timeout} ms... Aborting!", LoggingEvents.INFO, StatusCodes.Status408RequestTimeout, new
                {
                    timeout = true,
                    message = "$fetch.timeout"
                });
            }
        }

        List<FieldDefinitionDTO> attributes = new List<FieldDefinitionDTO>();

        if (getFieldDefinitions)
        {
            ExtraAttributesFieldConversion fieldDefinitionConversion = new ExtraAttributesFieldConversion(provider, pluginHelper.UIStateInstance, pluginHelper, pluginConfig, defaults, false);

            #region Set Default Value
            foreach (ExtraAttributeDefinition attr in pluginConfig.Attributes)
            {
                if (attr.DefaultValue != null)
                {
                    logger.LogTrace($"{nameof(ExtraAttributesConversion)}.{nameof(GetForm)} setting defaultValue for {attr.Name}");

                    IExtraAttributeEditor editor = pluginHelper.GetEditorInstance(attr.Format, pluginConfig.Attributes);

                    if (editor != null)
                    {
                        editor.ApplyDefaultValue(attr);
                        logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(GetForm)} setting defaultValue for {attr.Name} to '{attr.Value}'");
                    }
                }
            }
            #endregion
            #region Set Field Definition
            foreach (ExtraAttributeDefinition attr in pluginConfig.Attributes)
            {
                GridEditorControlConfig gridConfig = null;
                // Only grids loaded in full are sorted in memory. Server-paged grids already
                // arrive sorted by the provider, and sorting one page locally would give a
                // different order.
                if (!lookupProviderConfigs.ContainsKey(attr.DataSourceName))
                {
                    gridConfig = getGridConfig(attr);
                    if (gridConfig != null)
                    {
                        sortGrid(attr, (string.IsNullOrWhiteSpace(gridConfig.SortColumn) ? gridConfig.SeqIdColumn : gridConfig.SortColumn) ?? string.Empty, gridConfig.SortDirection);
                    }
                }

                // Ids are consecutive from startId, in attribute order, one per attribute. For
                // example, startId 10 with three attributes gives ids 10, 11 and 12.
                FieldDefinitionDTO formAttr = await fieldDefinitionConversion.GetFieldDefinition(startId + attributes.Count, hierarchyItem, attr, pluginConfig.Attributes);

                switch (formAttr.Format)
                {
                    case "Grid":
                        if (formAttr.Value is ExtraAttributesEmbeddedGridDTO gridDto)
                        {
                            if (lookupProviderConfigs.TryGetValue(attr.DataSourceName, out IExtraAttributeDataRowsProviderConfig remoteProvConfig))
                            {
                                gridDto.PageSize = remoteProvConfig?.PageSize ?? 0;
                                gridDto.ShowFilter = remoteProvConfig?.ShowFilter ?? false;
                            }
                            else if (gridConfig != null)
                            {
                                gridDto.PageSize = 0;
                                gridDto.ShowFilter = false;
                                // When no sort column is configured, the grid reports the sequence
                                // id column, matching the fallback used in
                                // getExtraAttributeLookupOptions.
                                gridDto.SortColumn = string.IsNullOrWhiteSpace(gridConfig.SortColumn) ? gridConfig.SeqIdColumn : gridConfig.SortColumn;
                                gridDto.SortDirection = gridConfig.SortDirection;
                                gridDto.GroupByColumn = gridConfig.GroupByColumn;
                            }
                        }
                        break;
                    case "Link":
                    case "ImageBasedValue":
                    case "ImageFromDocumentList":
                        formAttr.Req = false;
                        formAttr.Ro = true;
                        break;
                }

                // This attribute cannot be a required attribute on the webform if it is readonly
                // This overrides the element pluginConfig settings
                formAttr.Req = !formAttr.Ro && formAttr.Req;

                attributes.Add(formAttr);
                // gridConfig is declared inside the loop, so this reset has no effect on the next
                // attribute.
                gridConfig = null;
            }
            #endregion
        }

        // A LabelWidth of 0 means it was not configured, and falls back to 120.
        return (pluginConfig.LabelWidth == 0 ? 120 : pluginConfig.LabelWidth,
            pluginConfig.FormTitle,
            getLayoutXmlFromConfig(pluginConfig),
            attributes);
    }

    internal static LookupOptions getExtraAttributeLookupOptions(string filterString, int pageNum, int pageSize, string seqIdColumn, string sortColumn, ListSortDirection sortDirection)
    {
        // sort
        return new LookupOptions()
        {
            FilterString = filterString,
            SearchOptions = new SearchOptions()
            {
                // at least page 1
                Page = pageNum <= 0 ? 1 : pageNum,
                PageSize = pageSize,
                SortedColumns = new List<SortOptions>() {
                    new SortOptions() { SortDirection = sortDirection, ColumnName = string.IsNullOrWhiteSpace(sortColumn) ? seqIdColumn : sortColumn}
                }
            }
        };
    }

    internal static GridEditorControlConfig getGridConfig(ExtraAttributeDefinition attr)
    {
        if (!attr.Format.Equals("Grid", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        // Only "Grid" formats, matched case-insensitively, get this far. A grid without a usable
        // config is treated as a configuration error.
        GridEditorControlConfig gridConfig = (new GridEditorControl().GetConfig(attr) as GridEditorControlConfig) ?? throw new ArgumentException("Cannot find grid config for " + attr.Name);
        return gridConfig;
    }


    internal static void sortGrid(ExtraAttributeDefinition attr, string sortColumn, ListSortDirection sortDirection)
    {
        if (attr.Value is ObservableCollection<object> rows && rows.Count > 1)
        {
            if (sortDirection is ListSortDirection.Ascending)
            {
                // Rows must be IDictionary<string, dynamic>; any other row type throws on the
                // cast. Rows without sortColumn sort with a null key, which is placed first when
                // ascending. Collections of 0 or 1 rows are left as they are.
                attr.Value = new ObservableCollection<object>(rows.OrderBy(row => ((IDictionary<string, dynamic>)row).TryGetValue(sortColumn, out object obj) ? obj : null));
            }
            else
            {
                attr.Value = new ObservableCollection<object>(rows.OrderByDescending(row => ((IDictionary<string, dynamic>)row).TryGetValue(sortColumn, out object obj) ? obj : null));
            }
        }
    }

    internal static string getLayoutXmlFromConfig(ExtraAttributeConfig cfg)
    {
        return GetLayoutXml(cfg.Layout, cfg.Attributes.Select(a => a.Name).ToList());
    }

    public static string GetLayoutXml(string layout, IList<string> attributeNames)
    {
        ArgumentNullException.ThrowIfNull(attributeNames, nameof(attributeNames));

        StringBuilder builder = new StringBuilder();

        builder.Append("<layout><csv>");
        //  if not specified as of v11 a simple CSV layout would take the place of a custom layout; this defeats the purpose; since simple classification forms no longer exist... simply show all attributes
        if (string.IsNullOrWhiteSpace(layout))
        {
            // Each name goes on its own line, giving a one-column CSV layout of every attribute in
            // config order.
            foreach (string att in attributeNames)
            {
                builder.AppendLine(att);
            }
        }
        // else: take the layout as specified
        else
        {
            // The .Replace calls restore the camelCase attribute names the client expects,
            // whatever casing the configured layout used. The " title=" replacement only
            // normalises its casing.
            string layoutString = Form.PrepareLayout(layout);
            
            // Fix camelCasing not handled correctly in aspect tabs info system tab
            layoutString = layoutString
                .Replace(" isopen=", " isOpen=", StringComparison.OrdinalIgnoreCase)
                .Replace(" title=", " title=", StringComparison.OrdinalIgnoreCase)
                .Replace(" isfullscreen=", " isFullscreen=", StringComparison.OrdinalIgnoreCase)
                .Replace(" isselected=", " isSelected=", StringComparison.OrdinalIgnoreCase);
            
            // if it is fully defined, return it directly, since it contains <layout> and <csv> tags itself, and those would not be correct to repeat nested
            // it is unlikely that there will be another <csv> layout starting with the word <layout>
            if (layoutString.TrimStart().StartsWith("<layout>", StringComparison.InvariantCultureIgnoreCase))
            {
                return layoutString;
            }

            builder.Append(layoutString);
        }

        builder.Append("</csv></layout>");

        return builder.ToString();
    }

    public async Task<List<ExtraAttributeDefinition>> GetAttributesWithValues(IDictionary<string, dynamic> values, bool isAfter = false, CancellationToken cancellationToken = default)
    {
        // GetForm(0) must run first so every data provider fills attribute values and defaults
        // before the incoming values overwrite them. Without it, attributes not present in values
        // would keep stale or empty data when saved.
        await GetForm(0);

        // A null values returns the attributes loaded by GetForm, unchanged.
        if (values == null)
        {
            // returning Config.Attributes is useful to set the grid seqId in unify's api/elements/{elementId}/children POST request
            return pluginConfig.Attributes;
        }

        ExtraAttributesFieldConversion fieldConversion = new ExtraAttributesFieldConversion(provider, pluginHelper.UIStateInstance, pluginHelper, pluginConfig, defaults, isAfter);

        // Keys are matched to attribute names; an unknown key aborts with ApiException. Attributes
        // assigned before the failure keep their new values.
        foreach (string name in values.Keys)
        {
            ExtraAttributeDefinition attr = AttributeExtensions.GetByName(pluginConfig.Attributes, name);
            if (attr == null)
            {
                throw new ApiException("Cannot find attribute " + name, LoggingEvents.GENERAL_ERROR);
            }
            attr.Value = await fieldConversion.ConvertFromDTOValue(pluginConfig.Attributes, attr, values[name], cancellationToken);
        }

        return pluginConfig.Attributes;
    }

    /// <param name="values">form field id - value pairs (1 to 1; form field can only be for 1 attribute; [attr.Name - value])</param>
    /// <returns></returns>
    public async Task<bool> SaveForm(Dictionary<string, dynamic> values, bool isAfter = false, CancellationToken cancellationToken = default)
    {
        // store data sources (not saved as attributes, and data providers with old "GetData" logic - which was always called in beforeSave of first relevant EA provider)
        // we must store these as the API data changes to wrong representation if we save these with AfterSaveData
        Dictionary<string, IExtraAttributeDataAuditLog> auditLogs = new Dictionary<string, IExtraAttributeDataAuditLog>();
        // get all attributes with values
        List<ExtraAttributeDefinition> attributes = await GetAttributesWithValues(values, isAfter, cancellationToken);


        // NOTE: split grid values and logic for later call to SaveDataAsync!
        foreach (ExtraAttributeDefinition attr in attributes.Where(attr => attr.Format.Equals("Grid", StringComparison.OrdinalIgnoreCase)))
        {
            // Grid conversions may return a (rows, auditLog) tuple. The rows go back into Value,
            // and the audit log is kept for the row provider's SaveDataAsync after save.
            object gridValue = attr.Value;
            switch (gridValue)
            {
                // NOTE: ITuple is an interface implemented by KeyValuePair and ValueTuple for easy pattern matching
                case ITuple valueAndAuditLog:
                    attr.Value = valueAndAuditLog[0];
                    if (valueAndAuditLog[1] != null)
                    {
                        // Add throws if two grid attributes share a name.
                        auditLogs.Add(attr.Name, (IExtraAttributeDataAuditLog)valueAndAuditLog[1]);
                    }
                    continue;
                // already handled
                case null:
                case ICollection:
                    continue;
                default:
                    // Only a tuple, null or ICollection is accepted as a grid value; anything else
                    // stops the save.
                    throw new NotImplementedException("Cannot save grid " + attr.Name + " with value " + attr.Value.ToStringEx());
            }
        }

        // get data and SaveData for data sources / store audit log
        foreach (ExtraAttributeDataProviderSource source in pluginConfig.DataProviderSources.OrderBy(dp => dp.SourceName))
        {
            // Read-only sources are never saved, in either the before or the after pass.
            if (source.IsReadonly)
            {
                logger.LogDebug("SaveForm() DataProviderSource: {dataSource} is readonly, skipping", source.SourceName);
                continue;
            }

            logger.LogDebug("SaveForm() DataProviderSource: {dataSource}, Params: {params}", source.SourceName, source.ToStringEx());

            IExtraAttributeDataProvider dataProviderInstance = pluginHelper.GetDataProvider(source.DataProviderName);
            if (dataProviderInstance != null)
            {
                dataProviderInstance.Initialize(new InitializeScope(provider, pluginHelper.UIStateInstance));

                if (dataProviderInstance is IExtraAttributeDataRowsProvider dataRowsProvider)
                {
                    // Row providers save only in the after-save pass, and only when their grid
                    // produced an audit log. In the before-save pass they are skipped.
                    if (!isAfter)
                    {
                        continue;
                    }

                    // NOTE: only one attribute per data source can be saved, since an audit log only accepts one row difference... process rest manually some other time... or don't...
                    ExtraAttributeDefinition attr = AttributeExtensions.GetByDataSource(pluginConfig.Attributes, source.SourceName);
                    // GetByDataSource returning null is treated as the source not being bound to
                    // exactly one attribute. The whole save then reports failure.
                    if (attr == null)
                    {
                        logger.LogError("Error while SaveData() of {dataSource}: DataSource can only be assigned to one attribute!", source.SourceName);
                        return false;
                    }
                    if (auditLogs.TryGetValue(attr.Name, out IExtraAttributeDataAuditLog auditLog))
                    {
                        if (!await dataRowsProvider.SaveDataAsync(source, hierarchyItem, attributes, auditLog))
                        {
                            return false;
                        }
                    }
                    continue;
                }

                if (dataProviderInstance is IExtraAttributeDataSaveProvider save)
                {
                    bool? result = null;
                    if (isAfter)
                    {
                        bool success = await save.AfterSaveDataAsync(source, hierarchyItem, attributes, ItemOperation.Create);
                        result = success;
                    }
                    else
                    {
                        result = await save.BeforeSaveDataAsync(source, hierarchyItem, attributes, ItemOperation.Create);
                        // NOTE: return true means: continue processing; no return is same as return true
                        if (!result.HasValue)
                        {
                            result = true;
                        }
                    }

                    if (result.HasValue && result.Value == false)
                    {
                        return false;
                    }

                    continue;
                }

                if (!await dataProviderInstance.SaveDataAsync(source, hierarchyItem, attributes))
                {
                    return false;
                }
            }
        }

        // The name is computed last so the template sees the attribute values as converted and
        // saved above. It is not reached when any provider fails.
        this.hierarchyItem.WebDavName = await getTokenizedWebDavName(hierarchyItem);

        return true;
    }

    /// <summary>
    /// Method to handle the tokenation of an itemName here instead of making the api call in Unify core
    /// (which would return an incorrect webdavName when it is an attribute static token that needs
    /// the extra attributes updated before saving.
    /// </summary>
    protected async Task<string> getTokenizedWebDavName(Nornenia.Unify.Common.HierarchyItem hierarchyItem)
    {
        ArgumentNullException.ThrowIfNull(hierarchyItem, nameof(hierarchyItem));

        if (!string.IsNullOrEmpty(pluginConfig.ItemNameTemplate))
        {
            // The lookup is case-insensitive. Two attribute names differing only by case make Add
            // throw.
            Dictionary<string, dynamic> values = new Dictionary<string, dynamic>(StringComparer.OrdinalIgnoreCase);

            foreach (ExtraAttributeDefinition attr in pluginConfig.Attributes)
            {
                values.Add(attr.Name, attr.Value);
            }

            string itemName = new TokenizerEx(provider, pluginHelper.UIStateInstance, false, true).Parse(pluginConfig.ItemNameTemplate, hierarchyItem as HierarchyElement, hierarchyItem as HierarchyDocument, pluginConfig.Attributes, values, elementFormat);

            if (hierarchyItem is HierarchyElement)
            {
                // First throws if the format has no ElementName view setting; the same applies to
                // WebDavName below. The name is cut to that MaxLength before the uniqueness
                // check.
                int maxLength = elementFormat.ElementFieldViewSettings.First(f => f.Field == ElementField.WebDavName).MaxLength;
                itemName = PathHelper.CreateValidFolderName(itemName, maxLength);

                // Only check name if existing element/hierarchy item
                if (!BaseDataProvider.IsNewElement(this.hierarchyItem))
                {
                    // New items skip the uniqueness check. CheckNameUniqueness may return a
                    // changed name, which then replaces the tokenized one.
                    itemName = await provider.CheckNameUniqueness(false, hierarchyItem.ItemUri, itemName, BaseDataProvider.IsNewElement(this.hierarchyItem), -1);
                }
            }
            else if (hierarchyItem is HierarchyDocument)
            {
                int maxLength = elementFormat.DocumentFieldViewSettings.First(f => f.Field == DocumentField.WebDavName).MaxLength;
                itemName = PathHelper.CreateValidFileName(itemName, maxLength, null);

                // Only check name if existing document
                if (!BaseDataProvider.IsNewElement(this.hierarchyItem))
                {
                    itemName = await provider.CheckNameUniqueness(true, hierarchyItem.ItemUri, itemName, !this.hierarchyItem.ItemUri.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase), -1);
                }
            }

            return itemName;
        }
        // Without an item name template, the current WebDavName is kept as it is.
        return hierarchyItem.WebDavName;
    }
}
