/*
 * Request to create a document at ItemUri from a file uploaded with the tus protocol, with a
 * format id, field values and whether to keep the original file name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    public class CreateNewDocRequestDTO : IItemUri
    {
        public bool KeepOriginalFilename { get; set; }
        public string ItemUri { get; set; }
        /// <summary>
        /// Starts at -1, so a request that omits the format id carries -1 rather than 0.
        /// </summary>
        public int FormatId { get; set; } = -1;
        /// <summary>
        /// Read from and written to JSON under the name fileId, not tusFileId.
        /// </summary>
        [JsonProperty("fileId")]
        public string TusFileId { get; set; }
        public Dictionary<string, object> Values { get; set; }

        public override string ToString() => $"[{nameof(CreateNewDocRequestDTO)}] " +
                                             $"itemUri={ItemUri}, " +
                                             $"formatId={FormatId}, " +
                                             $"tusFileId={TusFileId}, " +
                                             $"values={Values}, " +
                                             $"keepOriginalFilename={KeepOriginalFilename}";
    }
}
