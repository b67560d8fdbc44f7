/*
 * One stored template in one culture: its id, its text, the cultures it exists in and its
 * additional resources.
 */
using System.Collections.Generic;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>A stored template in one culture.</summary>
    public interface IStorageFile
    {
        string Id { get; set; }
        string Culture { get; set; }
        /// <summary>
        /// Data, AvailableCultures and AdditionalResources are nullable, so readers must check
        /// them.
        /// </summary>
        string? Data { get; set; }
        IEnumerable<string>? AvailableCultures { get; set; }
        IDictionary<string, object>? AdditionalResources { get; set; }
    }
}
