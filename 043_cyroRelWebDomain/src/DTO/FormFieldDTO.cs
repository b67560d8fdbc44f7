/*
 * Defines field descriptions for forms and the shapes used for embedded grids.
 * FieldDefinitionBaseDTO holds id, names, description and current value;
 * FieldDefinitionWithExtrasBaseDTO adds read-only, required, format and an open extras map;
 * FormFieldDTO adds a maximum. The remaining classes describe embedded grid columns, layout box
 * visibility, a request for one page of an embedded grid and the page returned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    public abstract class FieldDefinitionBaseDTO
    {
        public int Id { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Header { get; set; }
        public string Name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; set; }

        /// <summary>
        /// Typed as object so a field can carry any value; unlike Header and Description it has no
        /// rule to skip nulls.
        /// </summary>
        public object Value { get; set; }

        public override string ToString() =>   $"[{nameof(FieldDefinitionBaseDTO)}] " +
                                               $"{nameof(Id)}={Id}, " +
                                               $"{nameof(Header)}={Header}, " +
                                               $"{nameof(Name)}={Name}";
    }

    public abstract class FieldDefinitionWithExtrasBaseDTO : FieldDefinitionBaseDTO, IFieldDefinitionWithExtras
    {
        /// <summary>
        /// Plain bools, so they read as false when not set.
        /// </summary>
        public bool Ro { get; set; }
        public bool Req { get; set; }
        public string Format { get; set; }
        /// <summary>
        /// Open map for attributes with no fixed property; left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string,object> Extra { get; set; }


        public override string ToString() =>   $"[{nameof(FieldDefinitionWithExtrasBaseDTO) +
                                                  $" ro={Ro}, " +
                                                  $"req={Req}, " +
                                                  $"Format={Format}"}";
    }

    [ExcludeFromCodeCoverage]
    public class FormFieldDTO : FieldDefinitionWithExtrasBaseDTO
    {
        /// <summary>
        /// Reads as 0 when not set.
        /// </summary>
        public int Max { get; set; }

        public override string ToString() => $"[{nameof(FormFieldDTO)}] {nameof(Max)}={Max}";
    }

    [ExcludeFromCodeCoverage]
    public class ExtraAttributesEmbeddedGridColumnDTO
    {
        public string Name { get; set; }
        /// <summary>
        /// Starts as true, so a JSON payload without a visible value keeps the column visible.
        /// </summary>
        public bool Visible { get; set; } = true;
        public int Width { get; set; }

        public override string ToString() => $"[{nameof(ExtraAttributesEmbeddedGridColumnDTO)}] " +
                                             $"name={Name}, " +
                                             $"visible={Visible}, " +
                                             $"width={Width}";
    }

    [ExcludeFromCodeCoverage]
    public class ExtraAttributesLayoutBoxConfigDTO
    {
        public string Name { get; set; }
        /// <summary>
        /// Starts as true, so a box stays visible unless a payload sets it to false.
        /// </summary>
        public bool Visible { get; set; } = true;

        public override string ToString() => $"[{nameof(ExtraAttributesLayoutBoxConfigDTO)}] " +
                                             $"name={Name}, " +
                                             $"visible={Visible}";
    }

    [ExcludeFromCodeCoverage]
    public class ExtraAttributesEmbeddedGridRequestDTO : IItemUri
    {
        /// <summary>
        /// Names one embedded grid of an item and asks for one page of it, with filter text, a sort
        /// column and direction, and a grouping column.
        /// </summary>
        public string ItemUri { get; set; }
        public string Name { get; set; }
        public string Filter { get; set; }
        public int PageNum { get; set; }
        public string SortColumn { get; set; }
        /// <summary>
        /// Sent by name, Ascending or Descending, not as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ListSortDirection SortDirection { get; set; }
        public string GroupByColumn { get; set; }
    }

    [ExcludeFromCodeCoverage]
    public class ExtraAttributesEmbeddedGridDTO
    {
        /// <summary>
        /// Columns and Rows start empty, so filling code can append directly; each row is a list of
        /// cell values.
        /// </summary>
        public IList<ExtraAttributesEmbeddedGridColumnDTO> Columns { get; set; } = new List<ExtraAttributesEmbeddedGridColumnDTO>();
        public IList<List<object>> Rows { get; set; } = new List<List<object>>();
        public int PageSize { get; set; }
        public bool ShowFilter { get; set; }
        /// <summary>
        /// Sort and grouping columns start as empty strings, so they are not null unless set to
        /// null.
        /// </summary>
        public string SortColumn { get; set; } = string.Empty;
        public string GroupByColumn { get; set; } = string.Empty;
        [JsonConverter(typeof(StringEnumConverter))]
        public ListSortDirection SortDirection { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0.
        /// </summary>
        public int SeqIdColumn { get; set; } = -1;

        public override string ToString() => $"[{nameof(ExtraAttributesEmbeddedGridDTO)}] " +
                                             $"{nameof(PageSize)}={PageSize}, " +
                                             $"{nameof(ShowFilter)}={ShowFilter}, " +
                                             $"{nameof(SortColumn)}={SortColumn}, " +
                                             $"{nameof(SortDirection)}={SortDirection}, " +
                                             $"{nameof(SeqIdColumn)}={SeqIdColumn}";
    }
}
