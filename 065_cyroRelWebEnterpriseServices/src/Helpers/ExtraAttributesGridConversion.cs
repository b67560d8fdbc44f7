/*
 * Converts a grid-type extra attribute between its stored form, a collection of row dictionaries,
 * and a client DTO of columns plus positional row values. ConvertToDTOValue reads the grid config,
 * builds the column list, and converts each cell through the manager. When the data source is not
 * a rows provider, it appends a hidden sequence column that holds each row's position.
 * ConvertFromDTOValue parses an edit payload and applies updates, deletes and additions in that
 * order. For non-paged grids the edits change the in-memory collection; for paged grids they are
 * recorded in a change log instead.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.Helpers;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.EnterpriseServices.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class ExtraAttributesGridConversion : IExtraAttributesSizeFieldConversion
{
    private static readonly ILogger logger = Log.ForContext<ExtraAttributesGridConversion>();

    /// <summary>
    /// Name of the hidden column appended for non-paged grids; its cell holds the row's zero-based
    /// position in the source collection.
    /// </summary>
    public const string CUSTOM_SEQID_NAME = "__SEQID";

    /// <summary>
    /// Milliseconds allowed for row conversion. It is checked only after each row finishes, so one
    /// slow row can run past it before the abort.
    /// </summary>
    private const int Timeout = 15000;

    private readonly IHierarchyProvider provider;
    private readonly IUIStateService uiStateService;
    private readonly IList<ExtraAttributeDefinition> attributes;
    private readonly IExtraAttributesFieldConversionManager manager;
    private readonly Domain.ConfigDTO.DefaultsDTO? defaults;
    /// <summary>
    /// When false, ConvertFromDTOValue returns the current value and an empty log without applying
    /// any edits.
    /// </summary>
    private readonly bool isAfter;
    
    public ExtraAttributesGridConversion(IHierarchyProvider provider, IUIStateService uiStateService, IList<ExtraAttributeDefinition> attributes, IExtraAttributesFieldConversionManager manager, Domain.ConfigDTO.DefaultsDTO? defaults = null, bool isAfter = false)
    {
        this.provider = provider;
        this.uiStateService = uiStateService;
        this.attributes = attributes;
        this.manager = manager; 
        this.defaults = defaults;
        this.isAfter = isAfter;
    }

    /// <summary>
    /// Returns null when the attribute has no grid config. Otherwise it returns a DTO whose columns
    /// follow config order; rows are filled only when the value is an
    /// ObservableCollection&lt;object&gt;.
    /// </summary>
    public async ValueTask<object?> ConvertToDTOValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, object? attributeValue, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(attributeDefinition);

        var gridConfig = this.getConfig(attributeDefinition);
        if (gridConfig == null)
        {
            return null;
        }

        var result = new ExtraAttributesEmbeddedGridDTO
        {
            SortColumn = gridConfig.SortColumn,
            SortDirection = gridConfig.SortDirection,
            GroupByColumn = gridConfig.GroupByColumn,
        };

        // Decides how the sequence id is handled: paged grids use a configured column, and the
        // others get the hidden CUSTOM_SEQID_NAME column.
        var isPaged = manager.IsDataRowsProvider(attributeDefinition.DataSourceName);

        IDictionary<string, ExtraAttributeDefinition> columns = new Dictionary<string, ExtraAttributeDefinition>();
        foreach (var column in gridConfig.Columns)
        {
            // A column name that does not resolve to a definition still gets a DTO column, named
            // "UNKNOWN".
            var child_set = attributes.GetByName(column.CommonName);
            columns[column.CommonName] = child_set;
            if (isPaged)
            {
                if (column.CommonName.Equals(gridConfig.SeqIdColumn, StringComparison.OrdinalIgnoreCase))
                {
                    // Throws only when the definition exists with a non-Number format; a null
                    // definition compares as null, not false, so it passes.
                    if (columns[column.CommonName]?.Format.Equals("Number",
                            StringComparison.OrdinalIgnoreCase) == false)
                    {
                        throw new ApiException(
                            "Grid Named " + attributeDefinition.Name +
                            " specifies a SeqId that is not of Editor Type Number!");
                    }

                    // Taken before the Add below, so this is the new column's index; for example,
                    // the third configured column gives 2.
                    result.SeqIdColumn = result.Columns.Count;
                }
            }

            result.Columns.Add(new ExtraAttributesEmbeddedGridColumnDTO
            {
                Name = columns[column.CommonName]?.Name ?? "UNKNOWN",
                Visible = column.Visible,
                Width = column.Width,
            });
        }

        if (!isPaged)
        {
            // Added after all configured columns, so with three configured columns SeqIdColumn
            // becomes 3.
            result.Columns.Add(new ExtraAttributesEmbeddedGridColumnDTO
            {
                Name = CUSTOM_SEQID_NAME,
                Visible = false,
                Width = 0,
            });
            result.SeqIdColumn = result.Columns.Count - 1;
        }

        // Local function that fills result.Rows, using the captured columns map and grid config.
        async Task convLoop(IEnumerable<object> rows)
        {
            var sw = Stopwatch.StartNew();
            var rowIndex = 0;
            foreach (var item in rows)
            {
                // Each row must be a dictionary keyed by column common name; any other shape
                // aborts the whole conversion.
                var row = item as IDictionary<string, object>
                          ?? throw new ApiException("Cannot fill Attribute " + attributeDefinition.Name + " since the DataProvider returned invalid data.");

                var rowJson = new List<object?>();
                foreach (var column in gridConfig.Columns)
                {
                    // A missing key yields an empty string and skips value conversion.
                    object? value = string.Empty;
                    if (row.TryGetValue(column.CommonName, out var cellValue))
                    {
                        value = await manager.ConvertValue(hierarchyItem, columns[column.CommonName], attributes, cellValue, row, cancellationToken);
                    }

                    rowJson.Add(value);
                }

                if (!isPaged)
                {
                    // Position counter 0, 1, 2, … that matches the row's index in the source
                    // collection.
                    rowJson.Add(rowIndex++);
                }

                result.Rows.Add(rowJson);
                // The exception payload asks the client to invalidate its local storage.
                if (sw.Elapsed.TotalMilliseconds > Timeout)
                {
                    throw new ApiException($"ExtraAttributesGridConversion.ConvertToDTOValue() of Grid \"{attributeDefinition.Name}\" exceeded {Timeout} ms... Aborting!", LoggingEvents.Timeout, cyroRel.Web.Domain.Extensions.HttpContextExtensions.ErrorCodes.Timeout, new
                    {
                        InvalidateLocalStorage = true,
                        Message = "$fetch.timeout",
                    });
                }
            }
            
            // Visual rules run only after every row is converted, and only when the loop actually
            // ran.
            result.ApplyVisualRules(new TokenizerEx(this.provider, null, false, true), defaults);
            
            sw.Stop();
            logger.LogDebug("ExtraAttributesGridConversion.ConvertToDTOValue() of Grid named {CommonName} took {ms} ms", attributeDefinition.Name, sw.Elapsed.TotalMilliseconds);
        }

        // Null or any other value type skips the loop, so the DTO keeps its columns with no rows.
        if (attributeValue != null)
        {
            switch (attributeValue)
            {
                case ObservableCollection<object> rows:
                    await convLoop(rows);
                    break;
            }
        }


        return result;
    }

    /// <summary>
    /// Returns a boxed tuple of the attribute value and a change log, or null when there is no grid
    /// config.
    /// </summary>
    public async ValueTask<object?> ConvertFromDTOValue(ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(attributeDefinition);
        ArgumentNullException.ThrowIfNull(value);

        var gridConfig = this.getConfig(attributeDefinition);
        if (gridConfig == null)
        {
            return null;
        }

        if (value is not JObject gridDataJson)
        {
            throw new ApiException($"Attribute {attributeDefinition.Name} has the wrong value type.");
        }

        ExtraAttributeDataAuditLogDTO? gridData = null;
        try
        {
            gridData = gridDataJson.ToObject<ExtraAttributeDataAuditLogDTO>();
        }
        catch (Exception ex)
        {
            // Deserialization failures are rethrown as ApiException with the original exception
            // attached.
            throw new ApiException(LoggingEvents.EndPointProcessing, ex, $"Attribute {attributeDefinition.Name} cannot be parsed as a JSON object.");
        }

        var isPagedDataRow = this.manager.IsDataRowsProvider(attributeDefinition.DataSourceName);
        IExtraAttributeDataAuditLog? auditLog = null;
        if (gridData != null)
        {
            auditLog = new GridChangeLog();

            // Ensures a collection exists, so the returned value is non-null whenever the payload
            // parsed.
            attributeDefinition.Value ??= new ObservableCollection<object>();

            if (!isAfter)
            {
                return (attributeDefinition.Value, auditLog);
            }

            // If Value is some other type the cast gives null, and the non-paged edits below are
            // silently skipped through ?. calls.
            var grid = attributeDefinition.Value as ObservableCollection<object>;

            // Update
            if (gridData.updatedRows?.Count > 0)
            {
                foreach (var id in gridData.updatedRows.Keys)
                {
                    if (isPagedDataRow)
                    {
                        // Paged grids leave the collection untouched and record the freshly built
                        // row under its id in the log.
                        auditLog.UpdatedRows!.Add(id, await this.createGridRow(gridData.updatedRows[id], gridConfig, null, cancellationToken));
                    }
                    else
                    {
                        // For non-paged grids the id is a position index. An out-of-range id
                        // throws, and the existing row's cells are overwritten in place.
                        dynamic? oldRow = grid?[id];
                        if (oldRow != null)
                        {
                            await this.createGridRow(gridData.updatedRows[id], gridConfig, oldRow, cancellationToken);
                        }
                    }
                }
            }

            // Delete
            if (gridData.deletedIds?.Count > 0)
            {
                // Descending order keeps lower indices valid: deleting [1, 3] removes 3 first,
                // then 1, whereas ascending order would shift the old row 3 down to 2.
                foreach (var id in gridData.deletedIds.OrderByDescending(v => v))
                {
                    if (isPagedDataRow)
                    {
                        auditLog.DeletedIds!.Add(id);
                    }
                    else
                    {
                        grid?.RemoveAt(id);
                    }
                }
            }

            // New
            if (gridData.newRows?.Count > 0)
            {
                foreach (var row in gridData.newRows)
                {

                    // New rows are always built from scratch. Paged grids log them, and other
                    // grids append them at the end, after the deletions.
                    var newRow = await this.createGridRow(row, gridConfig, null, cancellationToken);
                    if (isPagedDataRow)
                    {
                        auditLog.NewRows!.Add(newRow);
                    }
                    else
                    {
                        grid?.Add(newRow);
                    }
                }
            }
        }

        
        // The log is null only when the payload deserialized to null.
        return (attributeDefinition.Value, auditLog);
    }

    /// <summary>
    /// Grids supply no extra data.
    /// </summary>
    public Dictionary<string, object?>? GetExtra(ExtraAttributeDefinition attributeDefinition)
    {
        return null;
    }

    /// <summary>
    /// Values map to config columns by position, so the list needs at least as many entries as
    /// there are columns. When repRow is given, it is updated in place and returned.
    /// </summary>
    private async Task<CaseInsensitiveExpando> createGridRow(IList<object> values, GridEditorControlConfig gridConfig, CaseInsensitiveExpando? repRow = null, CancellationToken cancellationToken = default)
    {
        repRow ??= new CaseInsensitiveExpando();
        for (var i = 0; i < gridConfig.Columns.Count; i++)
        {
            var attrName = gridConfig.Columns[i].CommonName;
            var attrDef = attributes.GetByName(attrName);
            repRow[attrName] = await this.manager.ConvertFromDTOValue(this.attributes, attrDef, values[i], cancellationToken);
        }

        return repRow;
    }

    /// <summary>
    /// Width is always 0; height comes from the config, or 0 without one.
    /// </summary>
    public (int, int) GetSize(ExtraAttributeDefinition attributeDefinition)
    {
        var gridConfig = this.getConfig(attributeDefinition);
        return (0, gridConfig?.Height ?? 0);
    }

    /// <summary>
    /// Builds a new GridEditorControl on each call and returns null when the config is not a grid
    /// config.
    /// </summary>
    private GridEditorControlConfig? getConfig(ExtraAttributeDefinition attributeDefinition)
    {
        return new GridEditorControl().GetConfig(attributeDefinition) as GridEditorControlConfig;
    }
}
