/*
 * Result of a document list query shaped as a grid: rows keyed by an int, the total row count, the
 * page size and column definitions. ContentType is left out of the JSON and stays with server
 * code.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class DocsResultDTO : IGridList
    {
        /// <summary>
        /// Starts as an empty dictionary, so code filling the result can add rows without a null
        /// check.
        /// </summary>
        public Dictionary<int, IGridRow> Rows { get; set; } = new Dictionary<int, IGridRow>();
        public int RowCount { get; set; }
        public int PageSize { get; set; }
        public IList<IGridColumn> Cols { get; set; }
        [JsonIgnore] 
        public string ContentType { get; set; }
    }


    /// <summary>
    /// A row is a plain list of cell values, so it serializes as a JSON array.
    /// </summary>
    public class DocRowResultDTO : List<object>, IGridRow
    {
    }

    [ExcludeFromCodeCoverage]
    public class DocColumnResultDTO : IGridColumn, IFieldDefinitionWithExtras
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public string Type { get; set; }
        public bool CanSort { get; set; }
        /// <summary>
        /// IsRequired and Extra are left out of the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsRequired { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, object> Extra { get; set; }

        public override string ToString() =>
            $"[{nameof(DocColumnResultDTO)}] " +
            $"{nameof(Name)}={Name}, " +
            $"{nameof(Caption)}={Caption}, " +
            $"{nameof(Width)}={Width}, " +
            $"{nameof(Type)}={Type}, " +
            $"{nameof(CanSort)}={CanSort}" +
            $"{nameof(IsRequired)}={IsRequired}";
    }
}
