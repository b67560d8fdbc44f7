/*
 * Configuration models for cards, card actions and per-item defaults that are read from and
 * written to JSON with Newtonsoft.Json. Attributes decide which members never reach the JSON
 * (JsonIgnore) and which are dropped only when null (NullValueHandling.Ignore). Each ICloneable
 * type builds its copy in Clone by assigning strings and values and calling the nested config's
 * own Clone, so copying chains down the tree, for example DefaultsDTO to VisualRuleConfigDTO to
 * VisualRuleSetConfigDTO to VisualRuleFilterConfigDTO. A null nested member stays null in the
 * copy. CardActionConfig instead copies through a JSON round trip and then restores the members
 * that JSON leaves out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Adds file type and tag lists to a card action; it inherits Clone from CardActionConfig, which
/// returns a CardActionConfig.
/// </summary>
[ExcludeFromCodeCoverage]
public class ArchiveTargetConfig : CardActionConfig
{
    public IEnumerable<string> FileTypes { get; set; }

    public IEnumerable<string> FileTags { get; set; }
}

/// <summary>
/// A card item plus settings for where it appears; every member declared here is JsonIgnore, so
/// none of them is read from or written to this type's JSON.
/// </summary>
public class CardActionConfig : CardItemResultDTO, ICloneable<CardActionConfig>
{
    /// <summary>
    /// JsonIgnore takes precedence over the JsonProperty setting, so Groups is neither serialized
    /// nor read from JSON.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    [JsonIgnore]
    public IList<int> Groups { get; set; }

    [JsonIgnore]
    public int Order { get; set; }

    [JsonIgnore]
    public bool Visible { get; set; } = true;

    [JsonIgnore]
    public LocalizedConfig Title { get; set; }

    [JsonIgnore]
    public LocalizedConfig Description { get; set; }

    public CardActionConfig Clone()
    {
        // Serializing this and reading it back gives a new object with fresh copies of the
        // JSON-visible members such as Id, SearchItem and Extras, but the JsonIgnore members come
        // back as defaults (Visible true, Order 0, Groups null), which is why the next lines copy
        // them across one by one.
        var destination = JsonConvert.DeserializeObject<CardActionConfig>(JsonConvert.SerializeObject(this));
        // Date is JsonIgnore too, so it is rebuilt here from its tick count.
        destination.Date = new DateTime(Date.Ticks);
        destination.Visible = Visible;
        // Groups, Title and Description each get their own JSON round trip so the clone shares no
        // list or localized object with the source; a null member serializes to the literal null
        // and comes back as null.
        destination.Groups = JsonConvert.DeserializeObject<IList<int>>(JsonConvert.SerializeObject(Groups));
        destination.Order = Order;
        destination.Title = JsonConvert.DeserializeObject<LocalizedConfig>(JsonConvert.SerializeObject(Title));
        destination.Description = JsonConvert.DeserializeObject<LocalizedConfig>(JsonConvert.SerializeObject(Description));
        return destination;
    }
}

[ExcludeFromCodeCoverage]
public class CardItemResultDTO : ICommandAction, ISiteCustomIcon
{
    [JsonIgnore]
    public DateTime Date { get; set; }

    public string Id { get; set; }

    /// <summary>
    /// With the second argument true, StringEnumConverter writes the enum as a camel-cased name
    /// rather than a number; Itemtype below is handled the same way.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), true)]
    public CardType Type { get; set; }

    [JsonConverter(typeof(StringEnumConverter), true)]
    public CardItemType Itemtype { get; set; }

    public HierarchySiteTypeDTO SiteType { get; set; }

    public string Icon { get; set; }

    public string Color { get; set; }

    /// <summary>
    /// Members marked NullValueHandling.Ignore are left out of the JSON when null, so no image key
    /// is sent at all, while unmarked members such as Icon, Color and Name are written as null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Image { get; set; }

    public string Name { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Desc { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Uri { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public SearchItemDTO SearchItem { get; set; }

    /// <summary>
    /// Starts at -1 and has no null handling, so a card whose count is never assigned sends -1.
    /// </summary>
    public int Count { get; set; } = -1;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string BcText { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public CommandActionPropsDTO CommandAction { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<string, object> Extras { get; set; }
}

/// <summary>
/// Clone copies Name and passes Props through DeepCopyDictionary; a null Props stays null in the
/// copy.
/// </summary>
public class CommandActionPropsDTO : ICloneable<CommandActionPropsDTO>
{
    public string Name { get; set; }

    public CommandActionPropsDTO Clone()
    {
        return new CommandActionPropsDTO()
        {
            Name = Name,
            Props = Props?.DeepCopyDictionary()
        };
    }

    /// <summary>
    /// Starts as an empty dictionary, and because NullValueHandling.Ignore also applies when
    /// reading, a JSON null is skipped and leaves that empty dictionary, so Props is null only when
    /// code assigns null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IDictionary<string, object> Props { get; set; } = new Dictionary<string, object>();
}

/// <summary>
/// Result of a configuration request; Host, General and Auth are typed as object, so they serialize
/// as whatever object is assigned to them.
/// </summary>
[ExcludeFromCodeCoverage]
public class ConfigResultDTO
{
    public string Api_version { get; set; }
    public string Environment { get; set; }
    public bool LicenseIsValid { get; set; }
    public bool LicenseAllowEdit { get; set; }
    public string CorrelationId { get; set; }
    public object Host { get; set; }
    public object General { get; set; }
    public BrandingConfig Branding { get; set; }
    public object Auth { get; set; }
    public TokenResult Token { get; set; }
    public IDictionary<string, string> NotificationsUrl { get; set; }
    public int BrowserLoggingLevel { get; set; }
    public bool BrowserLoggingForwardToServer { get; set; }
    public string TargetUrl { get; set; }
    public IDictionary<string, object> Extra { get; set; }
}

[ExcludeFromCodeCoverage]
public class DefaultsDTO : ICloneable<DefaultsDTO>
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ItemUri { get; set; }

    public bool ExactItemUri { get; set; } = true;

    public bool AlwaysDefaults { get; set; }

    public bool Persist { get; set; } = true;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ViewName { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public ItemContextShouldBeVisibleDTO ShouldBeVisible { get; set; }

    public DocListClick DocListClick { get; set; }

    public IEnumerable<DocListSortRequestDTO> Sorts { get; set; }

    public IEnumerable<DocListFilterRequestDTO> Filters { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int> FormatIds { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DefaultsGeoMapConfig Map { get; set; }

    public DefaultsUploadRestrictionsConfigDTO Upload { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public ItemActionsConfig ItemActions { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public FormActionsConfig FormActions { get; set; }

    /// <summary>
    /// Never read from JSON, so after deserialization it holds the empty instance created here
    /// rather than null, and it is not written back out.
    /// </summary>
    [JsonIgnore]
    public ItemFlowsConfigDTO ItemFlows { get; set; } = new();

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public DocListConfigDTO DocList { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public Dictionary<string, bool> ActivityList { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<VisualRuleConfigDTO> VisualRules { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public ShareConfigDTO Share { get; set; }

    /// <summary>
    /// Starts at -1; an int is never null, so this value is always written, including -1 when
    /// unset.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int ScopeFromLevel { get; set; } = -1;

    /// <summary>
    /// Strings and bools are assigned, nested configs and sequences go through their Clone methods,
    /// and ActivityList is rebuilt as a new dictionary, which fully separates it because its values
    /// are bools. ItemFlows is copied here even though JSON never carries it.
    /// </summary>
    public DefaultsDTO Clone()
    {
        return new DefaultsDTO
        {
            ItemUri = ItemUri,
            ExactItemUri = ExactItemUri,
            AlwaysDefaults = AlwaysDefaults,
            Persist = Persist,
            ViewName = ViewName,
            ShouldBeVisible = ShouldBeVisible?.Clone(),
            DocListClick = DocListClick?.Clone(),
            Sorts = Sorts?.Clone(),
            Filters = Filters?.Clone(),
            FormatIds = FormatIds?.Clone(),
            Map = Map?.Clone(),
            Upload = Upload?.Clone(),
            ItemActions = ItemActions?.Clone(),
            FormActions = FormActions?.Clone(),
            ItemFlows = ItemFlows?.Clone(),
            DocList = DocList?.Clone(),
            ActivityList = ActivityList != null ? new Dictionary<string, bool>(ActivityList) : null,
            VisualRules = VisualRules?.Clone(),
            Share = Share?.Clone(),
            ScopeFromLevel = ScopeFromLevel
        };
    }
}

public class DefaultsGeoMapConfig : ICloneable<DefaultsGeoMapConfig>
{
    public bool Enabled { get; set; }

    public string Name { get; set; }

    public string Key { get; set; }

    public bool IsRaster { get; set; } = false;

    public string RasterMapIdSelector { get; set; }

    public DefaultsGeoMapOnClickConfig OnClick { get; set; }

    public DefaultsGeoMapConfig Clone()
    {
        return new DefaultsGeoMapConfig
        {
            Enabled = Enabled,
            Name = Name,
            Key = Key,
            IsRaster = IsRaster,
            RasterMapIdSelector = RasterMapIdSelector,
            OnClick = OnClick?.Clone()
        };
    }
};

/// <summary>
/// Confirm starts as true, and Clone copies CommandAction through CommandActionPropsDTO.Clone so
/// the two objects share no props dictionary.
/// </summary>
public class DefaultsGeoMapOnClickConfig : ICommandAction, ICloneable<DefaultsGeoMapOnClickConfig>
{
    public bool Confirm { get; set; } = true;

    public string LocationTargetFieldName { get; set; }

    public CommandActionPropsDTO CommandAction { get; set; }

    public DefaultsGeoMapOnClickConfig Clone()
    {
        return new DefaultsGeoMapOnClickConfig
        {
            Confirm = Confirm,
            LocationTargetFieldName = LocationTargetFieldName,
            CommandAction = CommandAction?.Clone()
        };
    }
}

public class DocListConfigDTO : ICloneable<DocListConfigDTO>
{
    public DocListQuickFilterConfigDTO QuickFilter { get; set; }

    public DocListConfigDTO Clone()
    {
        return new DocListConfigDTO
        {
            QuickFilter = QuickFilter?.Clone()
        };
    }
}

public class DocListQuickFilterConfigDTO : ComparisonOperatorFlagBase, ICloneable<DocListQuickFilterConfigDTO>
{
    public bool Visible { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// ComparisonOperatorFlag is the only base-class member this copy sets, alongside Visible and
    /// Name.
    /// </summary>
    public DocListQuickFilterConfigDTO Clone()
    {
        return new DocListQuickFilterConfigDTO
        {
            ComparisonOperatorFlag = ComparisonOperatorFlag,
            Visible = Visible,
            Name = Name
        };
    }

    /// <summary>
    /// With Visible true and Name "status" the text starts "visible=True, name=status, op="
    /// followed by the Operator value from the base class.
    /// </summary>
    public override string ToString() => $"visible={Visible}, name={Name}, op={Operator}";
}

/// <summary>
/// Appearance fields shared by a visual rule and its rule sets, each omitted from JSON when null.
/// </summary>
public abstract class VisualRuleBase
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string IconImage { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string MarkerImage { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Color { get; set; }
}

public class VisualRuleConfigDTO : VisualRuleBase, ICloneable<VisualRuleConfigDTO>
{
    public IEnumerable<string> TargetNames { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int?> IconSize { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int?> MarkerSize { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<int?> MarkerAnchor { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<VisualRuleSetConfigDTO> Rules { get; set; }

    /// <summary>
    /// Base fields are assigned and each sequence goes through the Clone extension, so Rules is
    /// copied as a new sequence rather than shared.
    /// </summary>
    public VisualRuleConfigDTO Clone()
    {
        return new VisualRuleConfigDTO
        {
            IconImage = IconImage,
            MarkerImage = MarkerImage,
            Color = Color,
            TargetNames = TargetNames?.Clone(),
            IconSize = IconSize?.Clone(),
            MarkerSize = MarkerSize?.Clone(),
            MarkerAnchor = MarkerAnchor?.Clone(),
            Rules = Rules?.Clone()
        };
    }
}

public class VisualRuleSetConfigDTO : VisualRuleBase, ICloneable<VisualRuleSetConfigDTO>
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<VisualRuleFilterConfigDTO> Filters { get; set; }

    public VisualRuleSetConfigDTO Clone()
    {
        return new VisualRuleSetConfigDTO
        {
            IconImage = IconImage,
            MarkerImage = MarkerImage,
            Color = Color,
            Filters = Filters?.Clone()
        };
    }
}

public class VisualRuleFilterConfigDTO : ComparisonOperatorFlagBase, ICloneable<VisualRuleFilterConfigDTO>
{
    public string Value { get; set; }

    public string Name { get; set; }

    public VisualRuleFilterConfigDTO Clone()
    {
        return new VisualRuleFilterConfigDTO
        {
            ComparisonOperatorFlag = ComparisonOperatorFlag,
            Value = Value,
            Name = Name
        };
    }

    /// <summary>
    /// With Name "status" and Value "open" this gives "name=status, op=" then the Operator value,
    /// then ", value=open".
    /// </summary>
    public override string ToString() => $"name={Name}, op={Operator}, value={Value}";
}
