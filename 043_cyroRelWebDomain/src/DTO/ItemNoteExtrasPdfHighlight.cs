/*
 * Extras for a PDF highlight note: a list of shapes plus a fixed type tag that names the kind of
 * extras.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using cyroRel.Web.Domain.Extensions;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO
{
    public class ItemNoteExtrasPdfHighlight : IItemNoteExtras
    {
        /// <summary>
        /// Get-only and fixed to PdfHighlight; written as $type in camel case and required when
        /// reading, so JSON lacking it fails to deserialize.
        /// </summary>
        [JsonProperty("$type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter), true)]
        public ItemNoteType Type { get; } = ItemNoteType.PdfHighlight;

        public IList<IPdfShape> Shapes { get; set; }

        public string GetItemNoteType()
        {
            return Type.ToString();
        }
    }
}
