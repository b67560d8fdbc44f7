/*
 * Converts extra attribute definitions into field DTOs for the web client and converts client
 * values back into stored values, choosing the handling for each attribute by its Format string.
 * GetFieldDefinition builds one field from three parts: the size from getFieldSize, the value from
 * ConvertValue and the per-format settings from GetExtra, with the value passed on to GetExtra.
 * The if-chains compare Format without regard to case, while the switch statements in GetExtra and
 * ConvertFromDTOValue match it exactly. Most formats are handed to a new per-format converter on
 * each call, and the grid, list and image converters receive this instance as an argument. The
 * only state kept between calls is the injected services, the optional defaults, the isAfter flag
 * and one shared tokenizer.
 */
#region  imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridButtonBarEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LayoutBoxConfigEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioHorizontalEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.ListRadioVerticalEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LocationEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.MemoEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.NumberSliderEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.SearchResultEditorControl;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.WebContentEditorControl;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.EnterpriseServices.Extensions;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;
using Serilog;
using static cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl.GridColumnConfig;
#endregion

namespace cyroRel.Web.EnterpriseServices.Helpers;

/// <summary>
/// Each method builds its per-format converters and editor controls anew on every call, so an
/// instance keeps only the constructor arguments and the shared tokenizer.
/// </summary>
[SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods", Justification = "<Pending>")]
public class ExtraAttributesFieldConversion : IExtraAttributesFieldConversionManager {
    private static readonly ILogger logger = Log.ForContext<ExtraAttributesFieldConversion>();

    private readonly IHierarchyProvider provider;
    /// <summary>
    /// Used only by replaceTokenizedExpression, which resets it before each parse;
    /// replaceTokenizedValues builds its own tokenizer with different flags instead of using this
    /// one.
    /// </summary>
    private readonly TokenizerEx tokenizer;
    private readonly IUIStateService uiStateService;
    private readonly IExtraAttributesPluginHelper pluginHelper;
    private readonly Config pluginConfig;
    /// <summary>
    /// May be null; it is passed to the grid converters in getFieldSize, ConvertValue and
    /// ConvertFromDTOValue.
    /// </summary>
    private readonly DefaultsDTO defaults;
    /// <summary>
    /// Read only by ConvertFromDTOValue, which hands it to the grid converter; the grid converters
    /// built in ConvertValue and getFieldSize don't receive it.
    /// </summary>
    private readonly bool isAfter;

    public ExtraAttributesFieldConversion(IHierarchyProvider provider, IUIStateService uiStateService, IExtraAttributesPluginHelper pluginHelper, Config pluginConfig, DefaultsDTO defaults = null, bool isAfter = false) {
        this.provider = provider;
        this.uiStateService = uiStateService;
        // The tokenizer is built from the same provider and UI state service that were just
        // assigned, so those assignments must come before this line.
        this.tokenizer = new TokenizerEx(this.provider, this.uiStateService, true, true);
        this.pluginHelper = pluginHelper;
        this.pluginConfig = pluginConfig;
        this.defaults = defaults;
        this.isAfter = isAfter;
    }

    /// <summary>
    /// Looks up the configured data provider source by name without regard to case, then asks the
    /// plugin helper whether that provider returns data rows; the name must match a configured
    /// source, because FirstOrDefault gives null when none does and the next line reads
    /// DataProviderName from the result.
    /// </summary>
    public bool IsDataRowsProvider(string dataSourceName) {
        ExtraAttributeDataProviderSource dataProvider = this.pluginConfig.DataProviderSources.FirstOrDefault(s => s.SourceName.Equals(dataSourceName, StringComparison.OrdinalIgnoreCase));

        return this.pluginHelper.GetDataProvider(dataProvider.DataProviderName) is IExtraAttributeDataRowsProvider;
    }

    public async ValueTask<FieldDefinitionDTO> GetFieldDefinition(int id, HierarchyItem hierarchyItem, ExtraAttributeDefinition attr, IList<ExtraAttributeDefinition> attributes, CancellationToken cancellationToken = default) {
        ArgumentNullException.ThrowIfNull(attr);
        ArgumentNullException.ThrowIfNull(attributes);

        logger.LogMethodTrace("ExtraAttributesFieldConversion.GetFieldDefinition for {attr_Name}", attr.Name);

        // The editor control is only used to work out the readonly and required flags for attr; it
        // gets a copy of the attribute list and the hierarchy item so that it can evaluate those
        // flags against them.
        FakeBaseEditorControl fbec = new();
        fbec.Initialize(this.provider, this.uiStateService, null, attributes.ToList(), hierarchyItem);

        (int width, int height) = this.getFieldSize(attr);
        // No explicit value is passed, so the value comes from attr.Value or, when that is null,
        // from the editor's default value; that default is also written into attr.Value by
        // ConvertValue.
        object value = await this.ConvertValue(hierarchyItem, attr, attributes, cancellationToken: cancellationToken);

        // The converted value is passed to GetExtra because the Link extras depend on it; for the
        // other formats GetExtra reads only the definition.
        FieldDefinitionDTO fielDefinition = new() {
            Id = id,
            Format = attr.Format,
            Header = attr.Header,
            Name = attr.Name,
            Value = value,
            Extra = this.GetExtra(attr, attributes, value),
            Width = width,
            Height = height,
            Ro = fbec.IsReadonly(attr),
            Req = fbec.IsRequired(attr),
        };

        return fielDefinition;
    }

    /// <summary>
    /// Returns the (width, height) pair for formats that need a size, and (0, 0) for all others;
    /// grid and image-folder sizes come from their own converters, which are built here without an
    /// attribute list.
    /// </summary>
    internal (int width, int height) getFieldSize(ExtraAttributeDefinition attributeDefinition) {
        if (attributeDefinition.Format.Equals("Grid", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.getFieldSize)} for {attributeDefinition.Name} as {"Grid"}");
            ExtraAttributesGridConversion converter = new(this.provider, this.uiStateService, null, this, this.defaults);
            return converter.GetSize(attributeDefinition);
        }

        if (attributeDefinition.Format.Equals("ImageBasedValue", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.getFieldSize)} for {attributeDefinition.Name} as {"ImageBasedValue"}");
            // Only the text after the first '=' in FormatParam is parsed: "images/logo.png=120"
            // gives (120, 0), while a missing '=' or a part that isn't a number gives (150, 0);
            // the number goes in the first tuple element.
            string[] paramParts = attributeDefinition.FormatParam?.Split('=');
            if (paramParts is not null && paramParts.Length > 1 && int.TryParse(paramParts[1], out int imageHeight)) {
                return (imageHeight, 0);
            }

            return (150, 0);
        }

        if (attributeDefinition.Format.Equals("ImageBasedFolder", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.getFieldSize)} for {attributeDefinition.Name} as {"ImageBasedFolder"}");
            ExtraAttributesImageBasedFolderConversion converter = new(this.provider, this.uiStateService, null, this);
            return converter.GetSize(attributeDefinition);
        }

        if (attributeDefinition.Format.Equals("ImageFromDocumentList", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.getFieldSize)} for {attributeDefinition.Name} as {"ImageFromDocumentList"}");
            ExtraAttributesImageFromDocumentListConversion converter = new(this.provider, this.uiStateService, null, this);
            return converter.GetSize(attributeDefinition);
        }

        if (attributeDefinition.Format.Equals("Memo", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.getFieldSize)} for {attributeDefinition.Name} as {"Memo"}");
            // The cast with as gives null when the config isn't a memo config, and in that case
            // the height falls back to 50.
            MemoEditorControlConfig settings = (new MemoEditorControl().GetConfig(attributeDefinition) as MemoEditorControlConfig);
            return (0, settings?.Height ?? 50);
        }

        return (0,0);
    }

    /// <summary>
    /// The value is taken from the first of these that isn't null: the attributeValue argument, the
    /// definition's Value, or the default applied by the format's editor. After that the first
    /// matching format branch wins. The ImageBasedValue, Link and WebContent branches can fall
    /// through without returning, and then the value ends in the string fallback at the end.
    /// </summary>
    public ValueTask<object> ConvertValue(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, IList<ExtraAttributeDefinition> attributes, object attributeValue = null, IDictionary<string, object> data = null, CancellationToken cancellationToken = default) {
        ArgumentNullException.ThrowIfNull(attributeDefinition);

        if (attributeValue is null) {
            attributeValue = attributeDefinition.Value;
        }

        // ApplyDefaultValue writes into the definition itself, so the default stays in
        // attributeDefinition.Value after this call; when no editor is found for the format, the
        // value stays null.
        if (attributeValue is null && attributeDefinition.DefaultValue != null) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} setting defaultValue for {attributeDefinition.Name}");
            IExtraAttributeEditor editor = this.pluginHelper.GetEditorInstance(attributeDefinition.Format, attributes);
            if (editor != null) {
                editor.ApplyDefaultValue(attributeDefinition);
                attributeValue = attributeDefinition.Value;
                logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} setting defaultValue for {attributeDefinition.Name} to '{attributeValue}'");
            }
        }

        // Unlike the combo formats, Grid is converted even when the value is null.
        if (attributeDefinition.Format.Equals("Grid", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Grid"}");
            ExtraAttributesGridConversion converter = new(this.provider, this.uiStateService, attributes, this, this.defaults);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Lookup_Combo", StringComparison.OrdinalIgnoreCase)) {
            // A null value returns null right away, without building a lookup converter.
            if (attributeValue == null) {
                return ValueTask.FromResult<object>(null);
            }

            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Lookup_Combo"}");
            ExtraAttributesLookupConversion converter = new(this.provider, this.uiStateService, attributes);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("List_Combo", StringComparison.OrdinalIgnoreCase)) {
            if (attributeValue == null) {
                return ValueTask.FromResult<object>(null);
            }

            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"List_Combo"}");
            ExtraAttributesListConversion converter = new(this.provider, this.uiStateService, attributes, this);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("FullTextLookup_Combo", StringComparison.OrdinalIgnoreCase)) {
            if (attributeValue == null) {
                return ValueTask.FromResult<object>(null);
            }

            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"FullTextLookup_Combo"}");
            ExtraAttributesFullTextLookupConversion converter = new(this.provider, this.uiStateService, attributes);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        // The stored value is ignored: the result is a list of boxes whose visibility is computed
        // from the editor config, the attribute list and the data dictionary.
        if (attributeDefinition.Format.Equals("LayoutBoxConfig", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"LayoutBoxConfig"}");
            return ValueTask.FromResult(this.convertLayoutBoxConfig(hierarchyItem, attributeDefinition, attributes, data));
        }

        if (attributeDefinition.Format.Equals("ImageBasedValue", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"ImageBasedValue"}");

            // An empty FormatParam is returned as it is (null or an empty string), not as an
            // image.
            if (string.IsNullOrEmpty(attributeDefinition.FormatParam)) {
                return ValueTask.FromResult<object>(attributeDefinition.FormatParam);
            }

            // Only the part before the first '=' is the file path, and the size part is handled in
            // getFieldSize. For "images/logo.png=120", "images/logo.png" is tokenized and resolved
            // under the plugins path. When no file exists there, the method falls through to the
            // checks below and ends with the stored value as a string.
            string[] paramParts = attributeDefinition.FormatParam.Split('=');
            string absFilePath = Path.Combine(Plugins.PluginsPath, this.replaceTokenizedValues(paramParts[0], attributes, data));
            if (File.Exists(absFilePath)) {
                return ValueTask.FromResult<object>(Base64Image.ToString(absFilePath));
            }
        }

        if (attributeDefinition.Format.Equals("ImageBasedFolder", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"ImageBasedFolder"}");
            ExtraAttributesImageBasedFolderConversion converter = new(this.provider, this.uiStateService, attributes, this);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("ImageFromDocumentList", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"ImageFromDocumentList"}");
            ExtraAttributesImageFromDocumentListConversion converter = new(this.provider, this.uiStateService, attributes, this);
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Date", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Date"}");
            ExtraAttributesDateConversion converter = new();
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Link", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Link"}");
            // A non-empty Uri is tokenized and evaluated, and the result replaces the stored
            // value. An empty Uri falls through to the string fallback.
            LinkEditorControlConfig settings = (new LinkEditorControl().GetConfig(attributeDefinition) as LinkEditorControlConfig);
            if (!string.IsNullOrEmpty(settings.Uri)) {
                return ValueTask.FromResult<object>(this.replaceTokenizedExpression(settings.Uri, attributes, hierarchyItem, data));
            }
        }

        if (attributeDefinition.Format.Equals("WebContent", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"WebContent"}");
            // Handled the same way as Link, but with the WebContent editor's config.
            WebContentEditorControlConfig settings = (new WebContentEditorControl().GetConfig(attributeDefinition) as WebContentEditorControlConfig);
            if (!string.IsNullOrEmpty(settings.Uri)) {
                return ValueTask.FromResult<object>(this.replaceTokenizedExpression(settings.Uri, attributes, hierarchyItem, data));
            }
        }

        // Both boolean formats share one converter.
        if (attributeDefinition.Format.Equals("Boolean_Checkbox", StringComparison.OrdinalIgnoreCase) || attributeDefinition.Format.Equals("Boolean_Toggle", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as Boolean_*");
            ExtraAttributesBooleanConversion converter = new();
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Number", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Number"}");
            ExtraAttributesNumberConversion converter = new();
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Currency", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Currency"}");
            ExtraAttributesCurrencyConversion converter = new();
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        if (attributeDefinition.Format.Equals("Text", StringComparison.OrdinalIgnoreCase)) {
            logger.LogTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertValue)} for {attributeDefinition.Name} as {"Text"}");
            ExtraAttributesTextConversion converter = new();
            return converter.ConvertToDTOValue(hierarchyItem, attributeDefinition, attributeValue, cancellationToken);
        }

        // default to string conversion
        return ValueTask.FromResult<object>(attributeValue?.ToString());
    }

    /// <summary>
    /// Each configured box becomes a DTO with its name and a Visible flag. The box's
    /// IsVisibleExpression is tokenized and evaluated, and Visible is true only when the result
    /// reads "True" without regard to case. For example, an expression that resolves to "2 &gt; 1"
    /// is computed as true and formats as "True". A result of "False", a number or the unevaluated
    /// text gives false.
    /// </summary>
    private object convertLayoutBoxConfig(HierarchyItem hierarchyItem, ExtraAttributeDefinition attributeDefinition, IList<ExtraAttributeDefinition> attributes, IDictionary<string, object> data) {
        LayoutBoxConfigEditorControlConfig settings = new LayoutBoxConfigEditorControl().GetConfig(attributeDefinition) as LayoutBoxConfigEditorControlConfig;
        List<ExtraAttributesLayoutBoxConfigDTO> boxes = [];

        foreach (BoxConfig boxCfg in settings.Boxes) {
            string result = this.replaceTokenizedExpression(boxCfg.IsVisibleExpression.Value, attributes, hierarchyItem, data);

            boxes.Add(new() {
                Name = boxCfg.Name,
                Visible = result.Equals("True", StringComparison.OrdinalIgnoreCase),
            });
        }

        return boxes;
    }

    /// <summary>
    /// Tokenizes a value against the UI state's selected element, its first selected document and
    /// its selected element format, not against a hierarchy item passed in. It uses a new tokenizer
    /// rather than the shared field, and hands over a copy of data, or an empty dictionary when
    /// data is null, never the caller's dictionary.
    /// </summary>
    internal string replaceTokenizedValues(string formatParam, IList<ExtraAttributeDefinition> attributes, IDictionary<string, object> data) {
        TokenizerEx emptyHierarchyTokenizer = new(this.provider, this.uiStateService, false, true);
        string inputValue = formatParam?.Trim();
        string parsedValue = emptyHierarchyTokenizer.Parse(inputValue, this.uiStateService?.SelectedHierarchyElement, this.uiStateService?.SelectedDocuments?.FirstOrDefault(), attributes.ToList(), data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data), this.uiStateService?.SelectedElementFormat);

        // When parsing leaves the text unchanged (compared without regard to case) and the text
        // contains '{', the tokens are treated as unresolved and an empty string is returned
        // instead of the raw token text; text without '{' is returned as parsed. The comparison is
        // made against the untrimmed formatParam, while the parse works on the trimmed text.
        if (parsedValue.Equals(formatParam, StringComparison.OrdinalIgnoreCase) && formatParam.Contains('{', StringComparison.OrdinalIgnoreCase)) {
            return string.Empty;
        }

        return parsedValue;
    }

    /// <summary>
    /// Works in two stages. First the tokens are resolved against hierarchyItem, which is passed as
    /// element or as document, whichever cast succeeds, with null for the other. Then custom
    /// functions are applied and the text is evaluated as a DataTable expression. For example, text
    /// resolving to "5*3" returns "15". When evaluation throws one of the three caught exceptions,
    /// the tokenized text is returned before the custom functions ran; any other exception reaches
    /// the caller.
    /// </summary>
    internal string replaceTokenizedExpression(string inputValue, IList<ExtraAttributeDefinition> attributes, HierarchyItem hierarchyItem, IDictionary<string, object> data) {
        // The tokenizer field is reused by every call, so it is reset before each parse; calls
        // made at the same time on one instance share it.
        this.tokenizer.Reset();
        string expression = this.tokenizer.Parse(inputValue?.Trim(), hierarchyItem as HierarchyElement, hierarchyItem as HierarchyDocument, attributes.ToList(), data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data), this.uiStateService?.SelectedElementFormat);
        string result = expression;

        try {
            EditorControlHelper editorControlHelper = new();
            expression = editorControlHelper.CallEvalCustomFunctions(expression);

            using DataTable dt = new();
            // DataTable.Compute evaluates the string with the ADO.NET expression syntax over an
            // empty table. The invariant culture keeps number results in a fixed format, and a
            // boolean result becomes "True" or "False".
            result = Convert.ToString(dt.Compute(expression, ""), CultureInfo.InvariantCulture);
        } catch (EvaluateException ex) {
            logger.LogWarning("ParseTokens expression '" + expression + "' cannot be evaluated!", ex);
        } catch (InvalidCastException ex) {
            logger.LogWarning("ParseTokens expression '" + expression + "' is not evaluating into a String!", ex);
        } catch (SyntaxErrorException ex) {
            logger.LogWarning("ParseTokens expression '" + expression + "' error while evaluating", ex);
        }

        logger.LogDebug($"ParseTokens '{inputValue}' => '{expression}' => '{result}'");

        return result;
    }

    /// <summary>
    /// Returns the per-format client settings as a dictionary, or null when the format has none.
    /// Formats that are only for display are read from their editor configs in a chain that ignores
    /// case. The rest use a switch that matches case exactly, so "number" gets null while "Number"
    /// gets the number converter's extras.
    /// </summary>
    public Dictionary<string, object> GetExtra(ExtraAttributeDefinition attributeDefinition, IList<ExtraAttributeDefinition> attributes, object value = null) {
        ArgumentNullException.ThrowIfNull(attributeDefinition);
        ArgumentNullException.ThrowIfNull(attributes);

        logger.LogMethodTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.GetExtra)} for {attributeDefinition.Name} as {attributeDefinition.Format}");
        Dictionary<string, object> extra = [];

        if (attributeDefinition.Format.Equals("List_Radio", StringComparison.OrdinalIgnoreCase)) {
            ListRadioEditorControlConfig settings = (new ListRadioEditorControl().GetConfig(attributeDefinition) as ListRadioEditorControlConfig);
            // Orientation is read through reflection by property name and cast to int, so the
            // config's runtime type must have that property and its value must unbox to int.
            extra.Add("orientation", (int)settings.GetType().GetProperty("Orientation").GetValue(settings));
            extra.Add("values", settings.Values);
            return extra;
        }

        if (attributeDefinition.Format.Equals("List_Radio_Horizontal", StringComparison.OrdinalIgnoreCase)) {
            ListRadioHorizontalEditorControlConfig settings = (new ListRadioHorizontalEditorControl().GetConfig(attributeDefinition) as ListRadioHorizontalEditorControlConfig);
            extra.Add("orientation", 0); // horizontal
            extra.Add("values", settings.Values);
            return extra;
        }

        if (attributeDefinition.Format.Equals("List_Radio_Vertical", StringComparison.OrdinalIgnoreCase)) {
            ListRadioVerticalEditorControlConfig settings = (new ListRadioVerticalEditorControl().GetConfig(attributeDefinition) as ListRadioVerticalEditorControlConfig);
            extra.Add("orientation", 1); // vertical
            extra.Add("values", settings.Values);
            return extra;
        }

        if (attributeDefinition.Format.Equals("NumberSlider", StringComparison.OrdinalIgnoreCase)) {
            NumberSliderEditorControlConfig settings = (new NumberSliderEditorControl().GetConfig(attributeDefinition) as NumberSliderEditorControlConfig);
            extra.Add("min", settings.Min);
            extra.Add("max", settings.Max);
            return extra;
        }

        if (attributeDefinition.Format.Equals("Memo", StringComparison.OrdinalIgnoreCase)) {
            MemoEditorControlConfig settings = (new MemoEditorControl().GetConfig(attributeDefinition) as MemoEditorControlConfig);
            // A MaxLength of zero or less is replaced by 65000, so the client always receives a
            // positive limit.
            extra.Add("max", settings.MaxLength > 0 ? settings.MaxLength : 65000);
            return extra;
        }

        if (attributeDefinition.Format.Equals("GridButtonBar", StringComparison.OrdinalIgnoreCase)) {
            GridButtonBarEditorControlConfig settings = (new GridButtonBarEditorControl().GetConfig(attributeDefinition) as GridButtonBarEditorControlConfig);
            extra.Add("gridName", settings.GridCommonName);
            extra.Add("showClear", settings.ShowClear);
            extra.Add("showAdd", settings.ShowAdd);
            extra.Add("showDelete", settings.ShowDelete);
            return extra;
        }

        if (attributeDefinition.Format.Equals("Link", StringComparison.OrdinalIgnoreCase)) {
            // The value is the one converted by ConvertValue. When it is null, null is returned
            // rather than an empty dictionary; otherwise isDoc tells whether the link value points
            // to a document.
            bool? isDocument = value?.ToString()?.IsLinkValueForDocument();
            if (!isDocument.HasValue) {
                return null;
            }

            extra.Add("isDoc", isDocument);
            return extra;
        }

        if (attributeDefinition.Format.Equals("WebContent", StringComparison.OrdinalIgnoreCase)) {
            WebContentEditorControlConfig settings = (new WebContentEditorControl().GetConfig(attributeDefinition) as WebContentEditorControlConfig);
            extra.Add("height", settings.Height);
            extra.Add("showBorder", settings.ShowBorder);
            extra.Add("showToolbar", settings.ShowToolbar);
            return extra;
        }

        if (attributeDefinition.Format.Equals("SearchResult", StringComparison.OrdinalIgnoreCase)) {
            SearchResultEditorControlConfig settings = (new SearchResultEditorControl().GetConfig(attributeDefinition) as SearchResultEditorControlConfig);
            extra.Add("showFilterBar", settings.ShowFilterBar);
            extra.Add("viewMode", settings.ViewMode.ToString());
            // Blank filter text becomes an empty JSON array; any other text must parse as a JSON
            // array, because JArray.Parse throws otherwise.
            extra.Add("filters", JArray.Parse(string.IsNullOrWhiteSpace(settings.Filters) ? "[]" : settings.Filters));
            return extra;
        }

        if (attributeDefinition.Format.Equals("Location", StringComparison.OrdinalIgnoreCase)) {
            LocationEditorControlConfig settings = (new LocationEditorControl().GetConfig(attributeDefinition) as LocationEditorControlConfig);
            extra.Add("type", settings.LocType.ToString());
            return extra;
        }

        // Formats left over from the chain above get their extras from their converter; any format
        // that isn't listed, or is spelled with different case, returns null.
        IExtraAttributesFieldConversion converter = null;
        switch (attributeDefinition.Format) {
            case "Lookup_Combo":
                converter = new ExtraAttributesLookupConversion(this.provider, this.uiStateService, attributes);
                break;
            case "List_Combo":
                converter = new ExtraAttributesListConversion(this.provider, this.uiStateService, attributes, this);
                break;
            case "FullTextLookup_Combo":
                converter = new ExtraAttributesFullTextLookupConversion(this.provider, this.uiStateService, attributes);
                break;
            case "Number":
                converter = new ExtraAttributesNumberConversion();
                break;
            case "Currency":
                converter = new ExtraAttributesCurrencyConversion();
                break;
            case "Boolean_Checkbox":
            case "Boolean_Toggle":
                converter = new ExtraAttributesBooleanConversion();
                break;
            case "Text":
                converter = new ExtraAttributesTextConversion();
                break;
            case "Date":
                converter = new ExtraAttributesDateConversion();
                break;
        }

        if (converter != null) {
            return converter.GetExtra(attributeDefinition);
        }

        return null;
    }

    /// <summary>
    /// Turns a value from the client back into the stored form, picking the converter through a
    /// switch that matches Format exactly. Formats without a case, such as Link, LayoutBoxConfig,
    /// ImageBasedValue or ImageFromDocumentList, and case variants like "grid", get the value back
    /// unchanged.
    /// </summary>
    public ValueTask<object> ConvertFromDTOValue(IList<ExtraAttributeDefinition> attributes, ExtraAttributeDefinition attributeDefinition, object value, CancellationToken cancellationToken = default) {
        ArgumentNullException.ThrowIfNull(attributeDefinition);
        ArgumentNullException.ThrowIfNull(attributes);

        logger.LogMethodTrace($"{nameof(ExtraAttributesFieldConversion)}.{nameof(this.ConvertFromDTOValue)} for {attributeDefinition.Name} as {attributeDefinition.Format}");

        IExtraAttributesFieldConversion converter = null;
        switch (attributeDefinition.Format) {
            case "Lookup_Combo":
                converter = new ExtraAttributesLookupConversion(this.provider, this.uiStateService, attributes);
                break;
            case "List_Combo":
                converter = new ExtraAttributesListConversion(this.provider, this.uiStateService, attributes, this);
                break;
            case "FullTextLookup_Combo":
                converter = new ExtraAttributesFullTextLookupConversion(this.provider, this.uiStateService, attributes);
                break;
            case "Grid":
                // Only this grid converter receives isAfter; the grid converters in the value and
                // size paths are built without it.
                converter = new ExtraAttributesGridConversion(this.provider, this.uiStateService, attributes, this, this.defaults, this.isAfter);
                break;
            case "ImageBasedFolder":
                converter = new ExtraAttributesImageBasedFolderConversion(this.provider, this.uiStateService, attributes, this);
                break;
            case "Number":
                converter = new ExtraAttributesNumberConversion();
                break;
            case "Currency":
                converter = new ExtraAttributesCurrencyConversion();
                break;
            case "Boolean_Checkbox":
            case "Boolean_Toggle":
                converter = new ExtraAttributesBooleanConversion();
                break;
            case "Text":
                converter = new ExtraAttributesTextConversion();
                break;
            case "Date":
                converter = new ExtraAttributesDateConversion();
                break;
        }

        if (converter != null) {
            return converter.ConvertFromDTOValue(attributeDefinition, value, cancellationToken);
        }

        // return to value format when no conversion
        return ValueTask.FromResult(value);
    }
}
