/*
 * One sort instruction for a document list: a field's common name and a direction, written to JSON
 * by name as Ascending or Descending, with a Clone that copies both members.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class DocListSortRequestDTO : ICloneable<DocListSortRequestDTO>
    {
        //-- commonname of display field to sort on
        public string Name { get; set; }

        //-- sort direction ASC or DESC
        [JsonConverter(typeof(StringEnumConverter))]
        public ListSortDirection Direction { get; set; }

        public override string ToString() => $"[{nameof(DocListSortRequestDTO)}] " +
                                             $"name={Name}, " +
                                             $"direction={Direction}";

        /// <summary>
        /// Both members are a string and an enum, so the copy shares nothing mutable with the
        /// original.
        /// </summary>
        public DocListSortRequestDTO Clone() => new DocListSortRequestDTO { Direction = Direction, Name = Name };
    }
}
