using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.WF.Abstractions.Models
{
    /// <summary>
    /// One hit of the advanced (full-text) workflow search index, see IAdvancedSearchIndex.
    /// The index stores the searchable fields of a workflow instance by
    /// name (IAdvancedSearchIndex.GetSearchFields lists them); every field of the hit other than
    /// the Id is kept in <see cref="Fields"/>.
    /// </summary>
    public class CyroRelWorkflowSearchResult
    {
        public string Id { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
    }
}
