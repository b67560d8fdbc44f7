/*
 * Carries document details for a result: name, extension, size, PDF-related booleans, combined
 * permission flags and item status. The custom viewer URL is omitted from the JSON when null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO
{
    [ExcludeFromCodeCoverage]
    [Obsolete("Will be removed in 2023.3")]
    public class DocInfoResultDTO
    {
        public string name {get; set;}
        public string ext {get; set;}
        public long size {get; set;}
        public bool hasPdf {get; set;}
        public bool isPdf {get; set;}
        public bool canPdf {get; set;}
        public bool isFlatAU {get; set;}
        /// <summary>
        /// Holds a bitwise combination of DocResultFlags values rather than a single member.
        /// </summary>
        public DocResultFlags flags {get; set;}
        public ItemStatusesDTO itemStatus { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string customViewerUrl {get; set;}
    }
}
